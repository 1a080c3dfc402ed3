/*
 * Starts a game from the out-game screens in two phases. Each static StartGame overload stores the
 * chosen mode (and, for the solo challenge, the level), covers the screen with the barrier, plays
 * the start sound, stops BGM, resets sound events, clears the atlas cache and removes the Android
 * back-button action. It then runs a coroutine on the singleton instance. The coroutine shows a
 * loading popup, waits for the package assets to be instantiated, switches to the Game scene and
 * waits for BGM to stop. Only then does it remove the barrier and popup and set the BeforeStart
 * state.
 */
using UnityEngine;
using System.Collections;

public class GameStarter : SingletonMonoBehaviour<GameStarter> 
{
	public static void StartGame(PlayerData.eGameMode mode, PlayerData.eGameLevel level) {
		GameInfomationManager.GameLevel = level;
		GameInfomationManager.GameMode = mode;
		OutGameScene.ShowBarrier ();
		PlaySoundManager.PlayOutGameSe (SeType.eOutGameId.PlayStart);
		PlaySoundManager.StopBgm ();
		PlaySoundManager.ResetEvent ();
		AtlasCache.DeleteAtlasInGameOrOutGame (true);
		AndroidBackButton.SetBackButtonAction(null);
		// Coroutines need a MonoBehaviour, so the static method runs this one on the singleton
		// instance, which must already exist.
		SingletonMonoBehaviour<GameStarter>.Instance.StartCoroutine (SingletonMonoBehaviour<GameStarter>.Instance.IELoadSoloChallengeData ());
	}

	IEnumerator IELoadSoloChallengeData() {
		PopupMenuLoader.LoadPopupMenu (PopupMenuLoader.ePopupType.Load);
		// Yielding the nested coroutine holds the scene change until every package asset is
		// instantiated for this package and level.
		yield return StartCoroutine (SingletonMonoBehaviour<AssetBundlePackageResouces>.Instance.IEInstantiatePackageASync (GameInfomationManager.PackageId, GameInfomationManager.GameLevel));
		SceneChanger.ChangeScene (SceneChanger.eScene.Game);
		yield return null;
		// Waits one frame after the scene change, then until the BGM stopped above reports Stop,
		// before uncovering the screen.
		yield return new WaitUntil (() => PlaySoundManager.GetBgmStatus () == CriAtomExPlayer.Status.Stop);
		OutGameScene.HideBarrier ();
		PopupMenuLoader.CloseTopMenu ();
		// The state moves to BeforeStart last, only after the loading UI has been closed.
		GameStateManager.ChangeGameState (GameStateManager.eState.BeforeStart);
	}

	/// <summary>
	/// This overload leaves GameLevel at whatever value it already held.
	/// </summary>
	public static void StartGame(PlayerData.eGameMode mode) {
		GameInfomationManager.GameMode = mode;
		OutGameScene.ShowBarrier ();
		PlaySoundManager.PlayOutGameSe (SeType.eOutGameId.PlayStart);
		PlaySoundManager.StopBgm ();
		PlaySoundManager.ResetEvent ();
		AtlasCache.DeleteAtlasInGameOrOutGame (true);
		AndroidBackButton.SetBackButtonAction(null);
		SingletonMonoBehaviour<GameStarter>.Instance.StartCoroutine (SingletonMonoBehaviour<GameStarter>.Instance.IELoadSingleModeData ());
	}

	IEnumerator IELoadSingleModeData() {
		PopupMenuLoader.LoadPopupMenu (PopupMenuLoader.ePopupType.Load);
		// Single mode loads by SkinId alone, with no level argument.
		yield return StartCoroutine (SingletonMonoBehaviour<AssetBundlePackageResouces>.Instance.IEInstantiatePackageASync (GameInfomationManager.SkinId));
		SceneChanger.ChangeScene (SceneChanger.eScene.Game);
		yield return null;
		yield return new WaitUntil (() => PlaySoundManager.GetBgmStatus () == CriAtomExPlayer.Status.Stop);
		OutGameScene.HideBarrier ();
		PopupMenuLoader.CloseTopMenu ();
		GameStateManager.ChangeGameState (GameStateManager.eState.BeforeStart);
	}
}
