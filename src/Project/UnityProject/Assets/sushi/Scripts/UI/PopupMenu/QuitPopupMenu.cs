/*
 * Confirmation popup. Set fills in the message and a localized label and stores an optional
 * callback. OnTitle runs the callback, restarts through GlobalInitializer and closes every popup.
 * OnCancel closes only the top popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// システム確認
/// </summary>
public class QuitPopupMenu : MonoBehaviour {

	[SerializeField]
	private Text text;

	[SerializeField]
	private Text text2;

	private System.Action callback;

	public void Set(string text, System.Action callback = null){
		this.text.text = text;
		text2.text = LocalizeManager.Text("QUIT_TITLE_BACK");
		this.callback = callback;
	}

	public void OnTitle()
	{
		if(callback != null)
		{
			callback();
		}

		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);

		// シーンタイトルをするので最上位のポップアップを閉じる
		// それ以外のポップアップは強制的に最後に閉じる。
		GlobalInitializer.ReStart();
		PopupMenuLoader.CloseMenuesAll();
	}

	/// <summary>
	/// Assumes this popup is on top of the stack, since CloseTopMenu pops whatever is topmost.
	/// </summary>
	public void OnCancel(){
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Negative);
		PopupMenuLoader.CloseTopMenu();
	}
}
