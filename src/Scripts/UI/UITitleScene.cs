/*
 * Title screen. A tap shows the barrier, plays a greeting sound and moves to HOME for a registered
 * player, or to WELCOME otherwise. Entry fades the screen in behind the barrier. Exit fades it
 * out, deletes the scene and hides the barrier.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// タイトル画面　タップで未登録ならウェルカム（名前登録）、登録済みならホームへ
/// </summary>
public class UITitleScene : MonoBehaviour, IUIScene
{
	[SerializeField] private FadeCanvas fadeCanvas;

	/// <summary>
	/// 画面タップ
	/// </summary>
	public void OnTap()
	{
		// The barrier goes up first, so a second tap cannot start another change.
		OutGameScene.ShowBarrier();

		if (PlayerData.IsPlayerRegistered()) {
			PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.WelComeBack);
			SceneChanger.ChangeScene(SceneChanger.eScene.HOME);
		} else {
			PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.WelCome);
			SceneChanger.ChangeScene(SceneChanger.eScene.WELCOME);
		}
	}

	public void OnEntryScreenStaging()
	{
		// 起動処理（GlobalInitializer）の完了でバリアが外れるまでタップを受けない
		OutGameScene.ShowBarrier();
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
