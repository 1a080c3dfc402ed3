/*
 * Builds a share post from the last played result and hands the chosen network's share URL to
 * Application.OpenURL. OnClickFeedImage casts a button's int to Type, then joins CreateText
 * (title, score and hashtag) and OfficialUrl into that network's share address. Escape
 * percent-encodes each part first. PlayTitle and OfficialUrl return an empty string when master
 * data is missing, and CreateText then drops the title.
 */
using System;
using UnityEngine;

/// <summary>
/// SNSへの投稿（スコアをSNSの投稿画面に渡す）
/// </summary>
public class SocialManager : SingletonMonoBehaviour<SocialManager>
{
	/// <summary>
	/// 投稿先のSNS（計測イベントSNS_1～SNS_3の順）
	/// </summary>
	public enum Type
	{
		/// <summary>
		/// Order matters: OnClickFeedImage casts the button's int to this enum, so 0 is Facebook, 1
		/// is Twitter and 2 is Line.
		/// </summary>
		Facebook,
		Twitter,
		Line,
	}

	/// <summary>
	/// 投稿文のハッシュタグ
	/// </summary>
	private const string hashTag = "#LUMINES";

	/// <summary>
	/// SNSボタンタップ：選んだSNSの投稿画面を開く
	/// </summary>
	/// <param name="type">投稿先（Typeの値）</param>
	public void OnClickFeedImage(int type)
	{
		string text = CreateText();
		string url = OfficialUrl();
		string shareUrl = null;

		// An int outside 0 to 2 reaches default, which logs a warning and opens nothing.
		switch ((Type)type) {
		case Type.Facebook:
			// Facebook takes the URL as u and the text as quote; an empty URL still leaves an
			// empty u= parameter.
			shareUrl = "https://www.facebook.com/sharer/sharer.php?u=" + Escape(url) + "&quote=" + Escape(text);
			break;
		case Type.Twitter:
			shareUrl = "https://twitter.com/intent/tweet?text=" + Escape(text);
			// The url parameter is added only when an official URL exists.
			if (!string.IsNullOrEmpty(url)) {
				shareUrl += "&url=" + Escape(url);
			}
			break;
		case Type.Line:
			// LINE takes one text value, so the URL follows the text after a space and both are
			// escaped together.
			shareUrl = "https://line.me/R/msg/text/?" + Escape(string.IsNullOrEmpty(url) ? text : text + " " + url);
			break;
		default:
			Debug.LogWarning("SocialManager: 投稿先がありません " + type);
			return;
		}

		Application.OpenURL(shareUrl);
	}

	/// <summary>
	/// 投稿文：最後に遊んだゲームのパッケージ（1スキンチャレンジはスキン）の名前とスコア
	/// </summary>
	private string CreateText()
	{
		int score = GameInfomationManager.GetScore();
		// A game not played yet, or a score of 0 or less, gives the hashtag alone.
		if (!GameInfomationManager.IsPlayed() || score <= 0) {
			return hashTag;
		}

		string title = PlayTitle();
		if (string.IsNullOrEmpty(title)) {
			return string.Format("SCORE {0} {1}", score, hashTag);
		}
		// Example: title "Foo" and score 1200 give "Foo SCORE 1200 #LUMINES".
		return string.Format("{0} SCORE {1} {2}", title, score, hashTag);
	}

	/// <summary>
	/// 遊んだパッケージ・スキンの表示名（マスタが無ければ空）
	/// </summary>
	private string PlayTitle()
	{
		// A lookup that throws, such as DisplayName read on a null skin, is caught below and gives
		// an empty title, so the post still opens.
		try {
			if (GameInfomationManager.GameMode == PlayerData.eGameMode.SINGLE_SKIN) {
				return SkinManager.GetSkin(GameInfomationManager.SkinId).DisplayName;
			}
			var package = PackageManager.GetPackage(GameInfomationManager.PackageId);
			return package != null ? package.DisplayName : string.Empty;
		} catch (Exception) {
			return string.Empty;
		}
	}

	/// <summary>
	/// 投稿に付ける公式サイトのURL（マスタが無ければ空）
	/// </summary>
	private string OfficialUrl()
	{
		var master = AssetBundleResouces.GetWebPageMaster();
		return master != null && master.urlOfficial != null ? master.urlOfficial : string.Empty;
	}

	private static string Escape(string s)
	{
		// Null becomes empty because Uri.EscapeDataString throws on null.
		return Uri.EscapeDataString(s ?? string.Empty);
	}
}
