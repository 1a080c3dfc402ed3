/*
 * Option popup shown and hidden by scaling. Opening pauses recording when it is on. Closing
 * returns to InGame and resumes recording. Quit opens the quit window.
 */
using UnityEngine;

public class OptionWindow : MonoBehaviour {

	[SerializeField]
	private QuitWindow quitWindow;

	public void Initialize() {
		if (PlayerData.GetRecordingType () != PlayerData.eRecordingType.Off) {
			Everyplay.PauseRecording ();
		}
	}

	public void OnCloseButton() {
		GameStateManager.ChangeGameState (GameStateManager.eState.InGame);
		transform.localScale = Vector3.zero;
		if (PlayerData.GetRecordingType () != PlayerData.eRecordingType.Off) {
			Everyplay.ResumeRecording ();
		}
	}

	public void OnQuitButton() {
		quitWindow.transform.localScale = new Vector3 (1, 1, 1);
		quitWindow.Initialize ();
	}
}
