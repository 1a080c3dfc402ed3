/*
 * Fetches the upcoming achievement IDs on Awake and shows one description with the scrolling
 * animation on. When the list is empty, it hides the title, shows the localized completion text
 * and turns the animation off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NextChallenge : MonoBehaviour {
	[SerializeField]
	private Text           challengeText;
	[SerializeField]
	private Text           challengeTitleText;
	[SerializeField]
	private RectTransform  challengeRect;
	[SerializeField]
	private RectTransform  challengeMaskRect;
	[SerializeField]
	private Animator       animator;
	/// <summary>
	/// Index of the next achievement to show; it wraps back to 0 after the last entry.
	/// </summary>
	private int            idx;
	
	private List<int> achievementIdList = new List<int>();

	private void Awake() {
		SetAchievementIdList();
	}

	public void SetAchievementIdList() {
		achievementIdList = AchievementManager.GetNextChallengeIdList();

		if (achievementIdList.Count > 0) {
			SetAchievement();
		} else {
			challengeTitleText.gameObject.SetActive(false);
			challengeText.text = LocalizeManager.Text("HOME_CHALLENGE_COMPLETE");
			animator.SetBool("Move", false);
		}
	}

	private void SetAchievement() {
		int achievementId = achievementIdList[idx];
		SetText(AchievementManager.GetDescription(achievementId));
		idx++;
		// With three IDs, idx goes 0, 1, 2 and then back to 0.
		if(idx >= achievementIdList.Count) {
			idx = 0;
		}
	}
	
	private void SetText(string challengeText) {
		this.challengeText.text = (challengeText);
		// Text wider than the mask widens the scrolling rect to the text width; shorter text makes
		// the rect match the mask size.
		if(this.challengeText.preferredWidth >= challengeMaskRect.sizeDelta.x) {
			challengeRect.sizeDelta = new Vector2(this.challengeText.preferredWidth, challengeRect.sizeDelta.y);
		} else {
			challengeRect.sizeDelta = challengeMaskRect.sizeDelta;
		}
		animator.SetBool("Move", true);
	}
}
