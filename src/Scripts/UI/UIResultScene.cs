/*
 * Drives the result screen. Awake maps each level to its label object. Start shows the recording
 * switch unless recording is off, shows only the current level's label (with the skin name in
 * single-skin mode), picks the endless or solo-challenge panel, sets the package cover and logo,
 * hides the avatar level-up object and sets up sound. Update starts the result BGM once the player
 * reports it stopped. The public handlers for touch, recording, SNS and entry or exit staging are
 * entry points called from outside.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;

/** リザルトシーンのUI */
public class UIResultScene : MonoBehaviour , IUIScene
{
	[SerializeField] private FadeCanvas fadeCanvas;
	/** かんたん 表示All-OFFオブジェクト */
	[SerializeField] private GameObject gameLevelEasy;
	/** ふつう 表示All-OFFオブジェクト */
	[SerializeField] private GameObject gameLevelNormal;
	/** むずかしい 表示All-OFFオブジェクト */
	[SerializeField] private GameObject gameLevelHard;
	/** エンドレス 表示All-OFFオブジェクト */
	[SerializeField] private GameObject gameLevelEndless;
	/** ソロチャレンジ時のみ表示するオブジェクト */
	[SerializeField] private GameObject soloCharengeObject;
	/** エンドレス時のみ表示するオブジェクト */
	[SerializeField] private GameObject endlessObject;
	/** 共通 背景 */
	[SerializeField] private Image backImage;
	/** 共通 ロゴ */
	[SerializeField] private Image logoImage;
	/** 上昇アバター フレームアニメーション */
	[SerializeField] private ResultAvatarLevelUp avatarLevelUp;
	/** EveryPlay 保存／投稿 切り替えオブジェクト */
	[SerializeField] private GameObject recordingObject;
	/// <summary>
	/// Set once the BGM player is seen stopped, so the result cue is started only once.
	/// </summary>
	private bool isBgmReady = false;

	/** レベルに紐づいたゲームオブジェクト オートセット */
	private IDictionary<PlayerData.eGameLevel , GameObject> dicLevelToGameObject;

	/// <summary>
	/// Building the map in Awake makes it ready before Start uses it in VisibleLevelText.
	/// </summary>
	void Awake()
	{
		// レベルに紐づいたゲームオブジェクト オートセット
		dicLevelToGameObject = new Dictionary<PlayerData.eGameLevel , GameObject>()
		{
			{PlayerData.eGameLevel.EASY , gameLevelEasy}
			,
			{PlayerData.eGameLevel.NORMAL , gameLevelNormal}
			,
			{PlayerData.eGameLevel.HARD , gameLevelHard}
			,
			{PlayerData.eGameLevel.ENDLESS , gameLevelEndless}
		};
	}

	void Start ()
	{
		// 録画スイッチ ON / OFF
		recordingObject.SetActive( PlayerData.GetRecordingType() != PlayerData.eRecordingType.Off );
		// 該当レベル以外のテキストを消す
		VisibleLevelText( GameInfomationManager.GameLevel );
		// ゲームスタイル別オブジェクトの表示 ON / OFF
		VisibleModeObject( GameInfomationManager.GameLevel );
		// 選択中パッケージの背景とロゴを表示
		VisiblePckageInfo( GameInfomationManager.PackageId );
		// 初期化時の演出が発生しないよう ステート対応後OFF
		avatarLevelUp.gameObject.SetActive( false );
		// SE 選択中レベルに無い残骸シーンのSE停止
		PlaySoundManager.OutGameSetCue();
		// 初期ロードでのボリューム設定
		PlaySoundManager.SetVolum();
	}

	// 選択中パッケージの背景とロゴを表示
	private void VisiblePckageInfo( int packageId )
	{
		// 背景画像 セット
		this.backImage.sprite = AssetBundlePackageResouces.GetPreLoadResources(packageId).CoverImage;
		// ロゴ画像セット
		SetLogoImage(packageId);
	}

	private void SetLogoImage(int packageId)
	{
		this.logoImage.sprite = AssetBundlePackageResouces.GetPreLoadResources(packageId).LogoImage;
	}

	/** 表示切り替え */
	private void VisibleLevelText( PlayerData.eGameLevel level )
	{
		// ALL-OFF
		foreach ( KeyValuePair<PlayerData.eGameLevel, GameObject> p in dicLevelToGameObject )
		{
			p.Value.SetActive( false );
		}

		// The dictionary indexer throws KeyNotFoundException for a level other than the four
		// mapped ones.
		dicLevelToGameObject[level].SetActive( true );

		// ソロチャの場合だけスキン名を出す
		if ( GameInfomationManager.GameMode == PlayerData.eGameMode.SINGLE_SKIN )
		{
			// The first Text found under the level label receives the skin's display name.
			Text screenText = dicLevelToGameObject[level].GetComponentInChildren<Text>();
			screenText.text = SkinManager.GetSkin(GameInfomationManager.SkinId).DisplayName;

		}
	}

	/** ゲームスタイル別オブジェクトの表示 ON / OFF */
	private void VisibleModeObject( PlayerData.eGameLevel level )
	{
		soloCharengeObject.SetActive( false );
		endlessObject.SetActive( false );

		// Every level other than ENDLESS is treated as solo challenge.
		if ( level == PlayerData.eGameLevel.ENDLESS )
		{
			// エンドレス
			endlessObject.SetActive( true );
		}
		else
		{
			// ソロチャ
			soloCharengeObject.SetActive( true );
		}
	}

	/** タッチ時のイベント */
	public void OnTouch()
	{
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);

		// Each touch reactivates the level-up object and calls Init again, restarting its effect.
		avatarLevelUp.gameObject.SetActive( true );

		avatarLevelUp.Init();
	}

	public void OnStopRecording()
	{
		if(PlayerData.GetRecordingType() != PlayerData.eRecordingType.Off)
		{
			StartCoroutine(IERecording());
		}
	}

	/// <summary>
	/// With FullOn the face camera session is stopped and one frame passes before recording stops;
	/// another frame passes before the last recording is played. Sound stays paused while the
	/// viewer is open until CloseEveryplay resumes it.
	/// </summary>
	private IEnumerator IERecording()
	{
		if(PlayerData.GetRecordingType() == PlayerData.eRecordingType.FullOn)
		{
			Everyplay.FaceCamStopSession();
			yield return null;
		}

		Everyplay.StopRecording();
		yield return null;
		Everyplay.PlayLastRecording();
		TotalAnalytics.CustomEvent("UT_Client_EveryPlay" , "feed" , true , TotalAnalytics.eType.All);// UT計測
		PlaySoundManager.Pause();
		// The handler removes itself when the viewer closes, so one subscription resumes sound
		// once.
		Everyplay.WasClosed += CloseEveryplay;
	}
	private void CloseEveryplay()
	{
		PlaySoundManager.Resume();
		Everyplay.WasClosed -= CloseEveryplay;
	}

	public void OnEntryScreenStaging()
	{
		// EntryのFadeStart
		fadeCanvas.StartFadeIn();
	}
	public void OnExitScreenStaging()
	{
		StartCoroutine( ExitStaging() );
	}
	/// <summary>
	/// The fade time is read before the fade starts and waited out in full; only then is this scene
	/// removed by the name from its AddSceneTool and the barrier hidden.
	/// </summary>
	private IEnumerator ExitStaging()
	{
		// フェード時間取得
		float t = fadeCanvas.FadeOutSec;
		// フェード開始
		fadeCanvas.StartFadeOut();
		// 指定されたフェード時間分待つ
		yield return new WaitForSeconds(t);

		// オブジェクトの削除
		OutGameScene.DeleteSceneBySceneName( gameObject.GetComponent<AddSceneTool>().GetSceneName() );
		OutGameScene.HideBarrier();
	}

	/** BGMの読み込み後に再開する */
	void Update() {

		/** BGMの読み込み後に再開する */
		if (!isBgmReady)
		{
			// The result cue starts only after the player reports Stop, i.e. once any earlier BGM
			// has stopped.
			if (PlaySoundManager.GetBgmStatus() == CriAtomExPlayer.Status.Stop)
			{
				isBgmReady = true;

				PlaySoundManager.PlayBgmByCueId(BgmType.eBgmType.Result);
			}
		}
	}

	public void OnSNSClick(int type){

		SocialManager.Instance.OnClickFeedImage(type);

		// The int from the UI is cast to SocialManager.Type; Facebook logs SNS_1, Twitter SNS_2
		// and any other value SNS_3.
		switch( (SocialManager.Type)type){
			case SocialManager.Type.Facebook:
				TotalAnalytics.CustomEvent("UT_Client_SNS" , "sns" , "SNS_1"  , TotalAnalytics.eType.All);
				break;
			case SocialManager.Type.Twitter:
				TotalAnalytics.CustomEvent("UT_Client_SNS" , "sns" , "SNS_2"  , TotalAnalytics.eType.All);
				break;
			default:
				TotalAnalytics.CustomEvent("UT_Client_SNS" , "sns" , "SNS_3"  , TotalAnalytics.eType.All);
				break;
			}
	}
	
}
