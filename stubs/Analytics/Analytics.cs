// Stand-in for Unity Analytics (UnityEngine.Analytics): the service is not rebuilt; custom events are
// recorded (Analytics.SentEvents) and printed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	public static class Analytics
	{
		/// <summary>Every custom event sent: its name and its data.</summary>
		public static readonly List<KeyValuePair<string, IDictionary<string, object>>> SentEvents = new List<KeyValuePair<string, IDictionary<string, object>>>();

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			var copy = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
			SentEvents.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, copy));
			Console.WriteLine("[Analytics] " + customEventName + " " + string.Join(", ", copy.Select(kv => kv.Key + "=" + kv.Value)));
			return AnalyticsResult.Ok;
		}
	}
}
