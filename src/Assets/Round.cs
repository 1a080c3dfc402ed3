/*
 * Displays the round number. On Start, it hides the object when the mode is not SINGLE_SKIN and
 * the level is not ENDLESS, so either setting keeps it visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class Round : MonoBehaviour {

    [SerializeField]
    private Text RoundNumText;

    // Use this for initialization
    void Start() {
        if (GameInfomationManager.GameMode != PlayerData.eGameMode.SINGLE_SKIN && GameInfomationManager.GameLevel != PlayerData.eGameLevel.ENDLESS) {
            gameObject.SetActive(false);
        }
        // The text is still set even when the object was just hidden.
        SetRoundNum(GameInfomationManager.RoundNum);
    }

    public void SetRoundNum(int roundNum) {
        RoundNumText.text = roundNum.ToString();
    }
}
