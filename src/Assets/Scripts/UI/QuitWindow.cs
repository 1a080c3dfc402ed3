/*
 * Quit confirmation. Quitting stops recording first if it is on, then has GameManager leave for
 * SELECTMODE in SOLO mode or SINGLESKIN otherwise. Cancel hides the dialog by zero scale.
 */
using UnityEngine;
using System.Collections;

public class QuitWindow : MonoBehaviour {

	public void Initialize() {
	}

	public void OnQuitButton() {
		if (PlayerData.GetRecordingType () != PlayerData.eRecordingType.Off) {
			StartCoroutine (IEStopRecording ());
		} else {
			if (GameInfomationManager.GameMode == PlayerData.eGameMode.SOLO) {
				SingletonMonoBehaviour<GameManager>.Instance.ChangeScene (SceneChanger.eScene.SELECTMODE);
			} else {
				SingletonMonoBehaviour<GameManager>.Instance.ChangeScene (SceneChanger.eScene.SINGLESKIN);			
			}
		}
	}

	private IEnumerator IEStopRecording() {
		if (PlayerData.GetRecordingType () == PlayerData.eRecordingType.FullOn) {
			Everyplay.FaceCamStopSession ();
			// In FullOn mode, one frame passes between ending the face-cam session and stopping
			// the recording.
			yield return null;
		}
		Everyplay.StopRecording ();

		if (GameInfomationManager.GameMode == PlayerData.eGameMode.SOLO) {
			SingletonMonoBehaviour<GameManager>.Instance.ChangeScene (SceneChanger.eScene.SELECTMODE);
		} else {
			SingletonMonoBehaviour<GameManager>.Instance.ChangeScene (SceneChanger.eScene.SINGLESKIN);			
		}
	}

	public void OnCancelButton() {
		transform.localScale = Vector3.zero;
	}
}
