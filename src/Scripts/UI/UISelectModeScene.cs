/*
 * Mode selection screen for the current package. Start sets the logo, unlocks play buttons up to
 * the package's unlocked level, and scrolls to the newly unlocked level once or else to the last
 * played one. OnLevelButton saves the level, starts a SOLO game, then fades this screen and the
 * shared menu out together before deleting the scene. The entry and exit hooks fade the screen in,
 * or fade it out, delete the scene and hide the barrier.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// モード選択画面　選択中パッケージのレベル（EASY・NORMAL・HARD・ENDLESS）を選んでソロチャレンジを始める
/// </summary>
public class UISelectModeScene : MonoBehaviour, IUIScene
{
	[SerializeField] private FadeCanvas fadeCanvas;
	[SerializeField] private Mobcast.Coffee.UI.ScrollSnap selector;
	[SerializeField] private Image logoImage;
	/** レベル順（EASY・NORMAL・HARD・ENDLESS）のプレイボタン */
	[SerializeField] private List<Button> levelButtonList;
	/** レベル順のロック表示 */
	[SerializeField] private List<GameObject> lockObjectList;

	void Start()
	{
		PlaySoundManager.SetOutGameSe();

		int packageId = GameInfomationManager.PackageId;
		logoImage.sprite = AssetBundlePackageResouces.GetPreLoadResources(packageId).LogoImage;

		// アンロックされたレベルまで遊べる
		var unLockLevel = PackageStateManager.GetUnLockLevel(packageId);
		for (int i = 0; i < levelButtonList.Count; i++) {
			// Button i stands for level value i + 1, and lockObjectList needs at least as many
			// entries as levelButtonList. Example: unlocked level 2 enables indices 0 and 1 and
			// locks 2 and 3.
			bool isUnLock = (PlayerData.eGameLevel)(i + 1) <= unLockLevel;
			levelButtonList[i].interactable = isUnLock;
			lockObjectList[i].SetActive(!isUnLock);
		}

		// アンロック直後は新しいレベルを、それ以外は最後に遊んだレベルを表示する
		var level = PackageStateManager.GetLastPlayGameLevel(packageId);
		// The effect is marked done here, so the jump to the new level happens on the first visit
		// only.
		if (!PackageStateManager.IsDoneUnlockEffect(packageId)) {
			level = unLockLevel;
			PackageStateManager.DoneUnlockEffect(packageId);
		}
		// Subtracting one turns the level value back into a selector page, the inverse of the
		// mapping above.
		selector.snapIndex = (int)level - 1;

		// The Android back key now calls OnBackButton.
		AndroidBackButton.SetBackButtonAction(OnBackButton);
	}

	/// <summary>
	/// レベルのプレイボタン
	/// </summary>
	/// <param name="level">PlayerData.eGameLevelの値</param>
	public void OnLevelButton(int level)
	{
		var gameLevel = (PlayerData.eGameLevel)level;
		PackageStateManager.SetLastPlayGameLevel(GameInfomationManager.PackageId, gameLevel);
		GameStarter.StartGame(PlayerData.eGameMode.SOLO, gameLevel);
		// The menu fade uses the same seconds as the screen fade.
		StartCoroutine(IECloseScene());
	}

	IEnumerator IECloseScene()
	{
		var t = fadeCanvas.FadeOutSec;
		fadeCanvas.StartFadeOut();
		CommonMenuScene.SetActiveEffect(false, t);

		// The scene is deleted once the fade time has passed; unlike ExitStaging, this path does
		// not hide the barrier.
		yield return new WaitForSeconds(t);

		OutGameScene.DeleteSceneBySceneName(gameObject.GetComponent<AddSceneTool>().GetSceneName());
	}

	/// <summary>
	/// 戻るボタン（ホームへ）
	/// </summary>
	public void OnBackButton()
	{
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Negative);
		OutGameScene.ShowBarrier();
		SceneChanger.ChangeScene(SceneChanger.eScene.HOME);
	}

	public void OnEntryScreenStaging()
	{
		fadeCanvas.StartFadeIn();
	}

	public void OnExitScreenStaging()
	{
		StartCoroutine(ExitStaging());
	}

	IEnumerator ExitStaging()
	{
		var t = fadeCanvas.FadeOutSec;
		fadeCanvas.StartFadeOut();

		yield return new WaitForSeconds(t);

		OutGameScene.DeleteSceneBySceneName(gameObject.GetComponent<AddSceneTool>().GetSceneName());
		OutGameScene.HideBarrier();
	}
}
