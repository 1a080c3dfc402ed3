/*
 * Welcome screen for a new player, playing the menu BGM. The register button shows a localized
 * error for an empty name. Otherwise it registers the player under the typed name and moves to
 * HOME behind the barrier. Entry and exit hooks fade the screen in, or fade it out, delete the
 * scene and hide the barrier.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ウェルカム画面　名前を入力してプレイヤー登録し、ホームへ
/// </summary>
public class UIWelcomeScene : MonoBehaviour, IUIScene
{
	[SerializeField] private FadeCanvas fadeCanvas;
	[SerializeField] private InputField nameInputArea;

	void Start()
	{
		PlaySoundManager.PlayBgmByCueId(BgmType.eBgmType.Menu);
	}

	/// <summary>
	/// 登録ボタン
	/// </summary>
	public void OnRegisterButton()
	{
		string name = nameInputArea.text;

		// Only empty text is refused; a name made only of spaces passes.
		if (string.IsNullOrEmpty(name)) {
			PopupMenuLoader.LoadDialogPopup(LocalizeManager.Text("ERROR_NO_NAME_TITLE"), LocalizeManager.Text("ERROR_NO_NAME_DESCRIPTION"), null);
			return;
		}

		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Ok);

		// 登録（最初のアバターももらえる）
		PlayerData.RegisterPlayer(name);

		// Registration finishes before the barrier goes up and the change to HOME starts.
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
