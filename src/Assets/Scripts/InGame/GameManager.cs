/*
 * Sets up the in-game scene and drives skin changes, clear and exit. Awake caps the frame rate and
 * runs Initialize, which resets the clear flag and starts the game info, UI and grid. It then has
 * GameSkinManager choose the current skin: single-skin mode sets block parameters by detail id,
 * other modes by skin id. InitializeBySkinId passes that one skin id to the player block,
 * background, sound, block creator, enemy data, avatars and skin text. ChangeSkin advances the
 * skin during play, GameClear moves the state to End, and ChangeScene tears down sound, the block
 * pool, the Game scene and in-game atlases after a delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameManager : SingletonMonoBehaviour<GameManager> 
{
	private bool gameClearFlag;
	public bool GameClearFlag { get; private set; }

	[SerializeField]
	private BackGround backGround;
	[SerializeField]
	private Grid grid;
	[SerializeField]
	private TimeLine timeline;
	[SerializeField]
	private CreateBlock createBlock;
	[SerializeField]
	private PlayerBlock playerBlock;
	[SerializeField]
	private GameEnemyData enemyData;
	[SerializeField]
	private GameAvatarManager gameAvatarManager;
	[SerializeField]
	private SkinInfo skinInfo;
	[SerializeField]
	private Round round;
	[SerializeField]
	private Spectrum spectrum;
	[SerializeField]
	private Button pauseButton;

	void Awake() 
	{
		// フレームレートの管理
		Application.targetFrameRate = 30;
		// Running setup in Awake means every component is initialized before the first Update.
		Initialize();
	}

	void Initialize() 
	{
		GameClearFlag = false;
		spectrum.Initialize();

		GameInfomationManager.StartGame ();
		// Assigned in both branches of the mode check below before InitializeBySkinId reads it.
		int skinId;
		GameInfomationManager.StartOrNextSkin ();

		SingletonMonoBehaviour<UiManager>.Instance.Initialize ();
		grid.Initialize();

		if (GameInfomationManager.GameMode == PlayerData.eGameMode.SINGLE_SKIN) {			
			SingletonMonoBehaviour<GameSkinManager>.Instance.SingleSkinInitialize();
			skinId = SingletonMonoBehaviour<GameSkinManager>.Instance.CurrentSkinId;
			int skinDetailId = SingletonMonoBehaviour<GameSkinManager>.Instance.CurrentSkinDetailId;
			playerBlock.SetSkinParamByDetailId(skinDetailId);
		} else {
			SingletonMonoBehaviour<GameSkinManager>.Instance.Initialize();
			skinId = SingletonMonoBehaviour<GameSkinManager>.Instance.CurrentSkinId;
			playerBlock.SetSkinParamBySkinId(skinId);
		}
		// Runs after the skin manager has picked its current skin, so the block sprites match
		// skinId.
		SingletonMonoBehaviour<GameSkinManager>.Instance.SetSkinBlockSprite();
		InitializeBySkinId (skinId);
	}

	/// <summary>
	/// Every call here receives the same skin id except the timeline, which is only reset to its
	/// start.
	/// </summary>
	private void InitializeBySkinId(int skinId) {
		playerBlock.Initialize(skinId);
		backGround.Initialize (skinId);
		PlaySoundManager.InitializeInGame(skinId);
		timeline.Initialize ();
		createBlock.Initialize (skinId);
		enemyData.Initialize (skinId);
		gameAvatarManager.Initialize (skinId);
		skinInfo.SetTextBySkinId (skinId);
	}



    /// <summary>
    /// スキンのチェンジ
    /// </summary>
	public void ChangeSkin() {

		// NextSkin must run first, because skinId is read back from CurrentSkinId right after.
		SingletonMonoBehaviour<GameSkinManager>.Instance.NextSkin ();
		SingletonMonoBehaviour<GameSkinManager>.Instance.SetSkinBlockSprite ();
		int skinId = SingletonMonoBehaviour<GameSkinManager>.Instance.CurrentSkinId;
		// SOLO swaps the whole presentation (music, background, blocks, enemy, avatar, text) to
		// the new skin.
		if (GameInfomationManager.GameMode == PlayerData.eGameMode.SOLO) {
			GameInfomationManager.StartOrNextSkin ();
			SingletonMonoBehaviour<OneGameInfo>.Instance.ResetFallSquareNum ();
			PlaySoundManager.SetSkinMusic (skinId);
			backGround.Initialize(skinId);
			createBlock.SetSkin(skinId);
			playerBlock.SetLoadedBlockSkin();
			playerBlock.SetSkinParamBySkinId(skinId);
			//めんどくさいからロードし直し
			enemyData.Initialize(skinId);
			gameAvatarManager.Initialize(skinId);
			skinInfo.SetTextBySkinId(skinId);
		} else {
			// Other modes only count a new round and update block parameters; background and music
			// are left as they are.
			GameInfomationManager.IncrementRoundNum ();
			playerBlock.SetSkinParamByDetailId (SingletonMonoBehaviour<GameSkinManager>.Instance.CurrentSkinDetailId);
		}
		if (GameInfomationManager.GameLevel == PlayerData.eGameLevel.ENDLESS) {
			// In non-SOLO modes this shows the round number incremented just above.
			round.SetRoundNum (GameInfomationManager.RoundNum);
		}
		// These steps run in both modes: enemy skin data, per-skin square count, timeline reset,
		// then BGM restart.
		enemyData.SetSkinData (skinId);
		SingletonMonoBehaviour<OneGameInfo>.Instance.ResetOneSkinSquare ();
		timeline.Reset ();
		PlaySoundManager.PlayBgm ();
    }


    /// <summary>
    /// スキンチェンジのトランジション演出
    /// </summary>
	public void TransitionSkin() 
	{
		backGround.PlayTransition();
	}

    /// <summary>
    /// ポーズ中のトランジション演出
    /// </summary>
    /// <param name="isPause">If set to <c>true</c> is pause.</param>
	public void PauseTransition(bool isPause) 
	{
		backGround.PauseTransition(isPause);
	}

	public void ActivePauseButton() {
		pauseButton.interactable = true;
	}

	/// <summary>
	/// ゲームクリア
	/// </summary>
	public void GameClear() {
		// Set before the state change, so the flag is already true while the change to End runs.
		GameClearFlag = true;
		GameStateManager.ChangeGameState(GameStateManager.eState.End);
	}

	public void ChangeScene(SceneChanger.eScene eScene, float waitTime = 0) {
		StartCoroutine (WaitChangeScene(eScene, waitTime));
	}

	/// <summary>
	/// Teardown order after the wait: sound resumed if paused, then BGM stopped and events reset,
	/// pooled blocks cleared, the target scene loaded, the Game scene deleted, and in-game atlases
	/// dropped (false, where GameStarter passes true).
	/// </summary>
	private IEnumerator WaitChangeScene(SceneChanger.eScene eScene, float waitTime) {
		yield return new WaitForSeconds(waitTime);
		if (PlaySoundManager.IsPaused ()) {
			PlaySoundManager.Resume ();
		}
		PlaySoundManager.StopBgm ();
		PlaySoundManager.ResetEvent ();
		BlockPool.ResetBlockPool ();
		SceneChanger.ChangeScene (eScene);
		OutGameScene.DeleteSceneBySceneName ("Game");
		AtlasCache.DeleteAtlasInGameOrOutGame (false);

	}
}
