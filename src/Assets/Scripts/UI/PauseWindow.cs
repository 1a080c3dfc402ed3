/*
 * Pause popup. Initialize fills the SOLO-only clear rate, per-skin clear bars and level label,
 * then the high score for every mode. Close returns to InGame, Option hands over to the option
 * window, and Quit opens the quit dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PauseWindow : MonoBehaviour {

	[SerializeField]
	private Text modeText;

	[SerializeField]
	private Text pauseClearBarText;

	[SerializeField]
	private Text hightScoreNumText;

	[SerializeField]
	private OptionWindow optionWindow;

	[SerializeField]
	private QuitWindow quitWindow;

	[SerializeField]
	private List<PauseClearBar> pauseClearBarList = new List<PauseClearBar>();

	public void Initialize() {
		if (GameInfomationManager.GameMode == PlayerData.eGameMode.SOLO) {

			SetPauseClearBarList (GameInfomationManager.CurrentClearRate ());
			switch (GameInfomationManager.GameLevel) {
			case PlayerData.eGameLevel.EASY:
				modeText.text = "EASY";
				break;
			case PlayerData.eGameLevel.NORMAL:
				modeText.text = "NORMAL";
				break;
			case PlayerData.eGameLevel.HARD:
				modeText.text = "HARD";
				break;
			case PlayerData.eGameLevel.ENDLESS:
				modeText.text = "ENDLESS";
				break;
			}
		}
		// The custom format pads to nine digits with group separators: 1234567 becomes
		// "001,234,567".
		hightScoreNumText.text = string.Format ("{0:000,000,000}", GameInfomationManager.GetStatisticsDataAccess ().GetCurrentHiscore ());
	}

	/// <summary>
	/// Only the first skinCount bars are shown. Those below ClearNum are cleared, the one at
	/// ClearNum is next, and later ones are not reached. For example, with 3 skins and ClearNum 1,
	/// bars read clear, next, not, and any extra bars are hidden.
	/// </summary>
	private void SetPauseClearBarList (int rate) {
		pauseClearBarText.text = rate.ToString ();
		int skinCount = GameInfomationManager.GetSkinCount (GameInfomationManager.PackageId, GameInfomationManager.GameLevel);
		for (int i = 0; i < pauseClearBarList.Count; i++) {
			if (i < skinCount) {
				pauseClearBarList [i].gameObject.SetActive (true);
				if (SingletonMonoBehaviour<GameSkinManager>.Instance.ClearNum > i) {
					pauseClearBarList [i].Clear ();
				} else if (SingletonMonoBehaviour<GameSkinManager>.Instance.ClearNum == i) {
					pauseClearBarList [i].NextClear ();
				} else {
					pauseClearBarList [i].NotClear ();
				}
			} else {
				pauseClearBarList [i].gameObject.SetActive (false);
			}
		}
	}

	public void OnCloseButton() {
		GameStateManager.ChangeGameState (GameStateManager.eState.InGame);
		transform.localScale= Vector3.zero;
	}

	public void OnQuitButton() {
		quitWindow.transform.localScale = new Vector3 (1, 1, 1);
		quitWindow.Initialize ();
	}

	public void OnOptionButton() {
		// The pause window hides itself before the option window opens.
		transform.localScale = Vector3.zero;
		optionWindow.transform.localScale = new Vector3 (1, 1, 1);
		optionWindow.Initialize ();
	}
}
