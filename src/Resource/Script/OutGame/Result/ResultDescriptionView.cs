/*
 * Fills the result screen's labels from GameInfomationManager when the screen starts. Start first
 * caches the last game's package, mode, level and skin, which the high-score and lumi lookups use.
 * It hooks ResultSkin into SlideStoper before SetClearSkinNum starts the slider animation, so each
 * animation event can change the skin image. ENDLESS games skip the skin background and the clear
 * slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultDescriptionView : MonoBehaviour
{
	// 遊んでいたパッケージID
	private int packageId;
	// 遊んでいたモード
	private PlayerData.eGameMode gameMode;
	// 遊んでいたレベル
	private PlayerData.eGameLevel gameLevel;
	// 獲得したスキン最大ID
	private int skinId;

	//-------------------------------------------------------------------------
	//	Prefabパラメタ
	//-------------------------------------------------------------------------

	[SerializeField]
	private Text
		percentNumberText;

	[SerializeField]
	private Text
		roundNumberText;

	[SerializeField]
	private Text
		playTimeText;

	[SerializeField]
	private Text
		scoreText;

	[SerializeField]
	private Text
		highScoreText;

	[SerializeField]
	private LumiCountStoper
		lumiCounter;

	[SerializeField]
	private SlideStoper
		slideStoper;

	[SerializeField]
	private ResultSkin
		resultSkin;

	//-------------------------------------------------------------------------
	//	メンバー関数
	//-------------------------------------------------------------------------

	private void Start ()
	{
		// This must run first, because the later setters read the cached fields.
		SetLastGameInfo ();
		SetSkinNum ();
		SetResultSkin ();
		SetClearSkinNum ();
		SetPercentNumber ();
		SetRoundNumber ();
		SetPlayTime ();
		SetScore ();
		SetHighScore ();
		SetLumi ();
	}

	/// <summary>
	/// 最後に遊んだモード取得
	/// </summary>
	public void SetLastGameInfo ()
	{
		packageId = GameInfomationManager.PackageId;
		gameMode = GameInfomationManager.GameMode;
		gameLevel = GameInfomationManager.GameLevel;
		skinId = GameInfomationManager.SkinId;
	}

	/// <summary>
	/// 植えつけられた割合のセット
	/// </summary>
	public void SetPercentNumber ()
	{
		percentNumberText.text = GameInfomationManager.CurrentClearRate ().ToString ();
	}

	/// <summary>
	/// プレイしたラウンド数のセット
	/// </summary>
	public void SetRoundNumber ()
	{
		roundNumberText.text = GameInfomationManager.RoundNum.ToString ();
	}

	/// <summary>
	/// プレイ時間のセット
	/// </summary>
	public void SetPlayTime ()
	{
		// The TimeSpan text is cut to its first 8 characters, so 00:12:34.5670000 becomes
		// 00:12:34. A span of a day or more starts with the day count instead.
		playTimeText.text = GameInfomationManager.GetPlayTimeSpan ().ToString ().Substring (0, 8);
	}

	/// <summary>
	/// リザルトスコアのセット
	/// </summary>
	public void SetScore ()
	{
		scoreText.text = GameInfomationManager.GetScore ().ToString ();
	}

	/// <summary>
	/// ハイスコアのセット
	/// </summary>
	public void SetHighScore ()
	{
		highScoreText.text = GameInfomationManager.GetStatisticsDataAccess ().GetHiscore (packageId, gameMode, gameLevel, skinId).ToString ();
	}

	/// <summary>
	/// ルミ数のセット
	/// </summary>
	public void SetLumi ()
	{
		int lumi = GameInfomationManager.GetStatisticsDataAccess ().GetLumiGameMode (packageId, gameMode, gameLevel, skinId);
		// LumiCountStoper caps this at 5 and stops its star animation after that many animation
		// events.
		lumiCounter.SetStopLoc (lumi);
	}

	/// <summary>
	/// 獲得したスキン数のセット
	/// </summary>
	public void SetSkinNum ()
	{
		if (GameInfomationManager.GameLevel == PlayerData.eGameLevel.ENDLESS) {
			return;
		}
		int num = GameInfomationManager.GetSkinCount (packageId, gameLevel);
		slideStoper.DisplaySkinObject (num);

	}

	public void SetClearSkinNum ()
	{
		if (GameInfomationManager.GameLevel == PlayerData.eGameLevel.ENDLESS) {
			return;
		}
		int num = GameInfomationManager.CurrentClearSkinNum ();
		slideStoper.SetClearSkinNum (num);
	}

	public void SetResultSkin ()
	{
		resultSkin.SetSpriteList (packageId, gameLevel);
		// Each slider animation event passes its count to SetImage, which switches to that skin's
		// sprite and ignores counts past the list.
		slideStoper.AddSyncEvent (resultSkin.SetImage);
	}


}
