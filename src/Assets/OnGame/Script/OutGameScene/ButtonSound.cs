/*
 * Plays the positive out-game sound effect each time the Button on the same GameObject is clicked,
 * by adding a listener in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSound : MonoBehaviour {

    // Use this for initialization
    void Start () {
        Button btn = GetComponent<Button>();
        btn.onClick.AddListener(OnTapPositiveSE);
	}

    public void OnTapPositiveSE()
    {
        PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
    }
}
