/*
 * Opens the option window in the Wait state, both on tap and when the application is paused.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour {

	[SerializeField]
	private OptionWindow optionWindow;

	public void OnOptionButton() {
		GameStateManager.ChangeGameState (GameStateManager.eState.Wait);
		optionWindow.transform.localScale = new Vector3 (1, 1, 1);
		optionWindow.Initialize ();
	}

	public void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
			OnOptionButton ();
		}
	}
}
