/*
 * Sends one custom event holding a single key and value. Send always posts it to Unity Analytics,
 * and for eType.All it also calls MetapsAnalyticsScript.TrackEvent. The overloads differ only in
 * the type of the value, which is boxed to object.
 */
using System.Collections.Generic;

/// <summary>
/// 分析イベントの送信窓口
/// Unity: Unity Analytics にのみ送信
/// All  : 全ての分析サービス（Unity Analytics と Metaps）に送信
/// </summary>
public static class TotalAnalytics
{
	public enum eType
	{
		Unity,	//Unity Analytics のみ
		All,	//全ての分析サービス
	}

	public static void CustomEvent(string eventName, string key, string value, eType type)
	{
		Send(eventName, key, value, type);
	}

	public static void CustomEvent(string eventName, string key, int value, eType type)
	{
		Send(eventName, key, value, type);
	}

	public static void CustomEvent(string eventName, string key, bool value, eType type)
	{
		Send(eventName, key, value, type);
	}

	//各サービスへ送信
	private static void Send(string eventName, string key, object value, eType type)
	{
		var eventData = new Dictionary<string, object>();
		eventData.Add(key, value);
		UnityEngine.Analytics.Analytics.CustomEvent(eventName, eventData);

		if(type == eType.All){
			// Metaps gets the value as a string: 3 becomes "3", true becomes "True" and null
			// becomes empty.
			MetapsAnalyticsScript.TrackEvent(eventName, key, value == null ? string.Empty : value.ToString());
		}
	}
}
