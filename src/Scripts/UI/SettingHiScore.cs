/*
 * Writes the high score for the configured level and the current package, mode and skin into the
 * Text on this object, using "#,0" so the current culture's digit grouping is applied, e.g.
 * 1,234,567 where commas group digits.
 */
using UnityEngine;
using UnityEngine.UI;


public class SettingHiScore : MonoBehaviour
{
	[SerializeField] private bool isTest;
	[SerializeField] private int testValue = 0;
	[SerializeField] private PlayerData.eGameLevel gameLevel;
	private Text hiScoreText;

	void Awake()
	{
		hiScoreText = GetComponent<Text>();
	}
	
	void Start ()
	{
		int maxScore = GameInfomationManager.GetStatisticsDataAccess().GetHiscore(GameInfomationManager.PackageId, GameInfomationManager.GameMode, gameLevel, GameInfomationManager.SkinId);

		hiScoreText.text = string.Format("{0:#,0}", maxScore);
	}
}
