/*
 * Counts a score label up in about ten steps, 0.3 s apart. Awake reads either the current score or
 * the high score, as ScoreKind selects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// スコアのカウンター
/// </summary>
public class ScoreCounter : MonoBehaviour
{

	/// <summary>
	/// テストで呼ぶときだけ、インスペクター上で弄る
	/// </summary>
	[SerializeField]
	eScoreKind
		ScoreKind;

	[SerializeField]
	bool
		isTest;

	[SerializeField]
	int
		scoreForTest;

	private enum eScoreKind
	{
		Score,
		HiScore
	}

	private Text scoreText;

	private int score;

	private IList<int> countList = new List<int> ();

	void Awake ()
	{
		scoreText = GetComponent<Text> ();
	
		switch (ScoreKind) {
		case eScoreKind.Score:
			score = GameInfomationManager.GetScore ();
			break;
		case eScoreKind.HiScore:
			score = GameInfomationManager.GetStatisticsDataAccess ().GetCurrentHiscore ();
			break;
		}
	}

	private void Start ()
	{
		// The step is a tenth of the score, at least 1, and values are clamped to the score.
		// Example: 1234 gives 123, 246 and so on up to 1230, then 1234 is added after the loop. A
		// score of 5 gives 1 to 5, with 5 listed twice.
		int unitScore = score / 10;
		if (unitScore == 0) {
			unitScore = 1;
		}
		int calcScore = Mathf.Min (unitScore, score);
		for (int i = 0; i < 10; i++) {

			countList.Add (calcScore);
			if (calcScore >= score) {
				break;
			}
			calcScore += unitScore;
			// 最後に表示するスコアを超過していたら、表示を最後のスコアに変更
			if (calcScore > score) {
				calcScore = score;
			}
		}
		countList.Add (score);

		//アニメーション開始
		StartCoroutine (CoCountUpScore ());
	}

	private IEnumerator CoCountUpScore ()
	{
		//スコアまで数字が進むようにする
		foreach (var c in countList) {
			DisplayScore (c);
			yield return new WaitForSeconds (0.3f);
		}
	}

	private void DisplayScore (int s)
	{
		// Adds a group separator for the current culture, so 1234 shows as 1,234.
		scoreText.text = string.Format ("{0:#,0}", s);
	}
}
