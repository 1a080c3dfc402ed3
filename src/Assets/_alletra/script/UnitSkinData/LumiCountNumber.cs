/*
 * Shows the current and maximum Lumi counts from AchievementManager as current/max, e.g. 12/50, in
 * this object's Text; Awake caches the Text before Start writes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LumiCountNumber : MonoBehaviour {
    Text lumiNumberText;

    void Awake()
    {
        lumiNumberText = GetComponent<Text>();
    }

	// Use this for initialization
	void Start () {
        StatisticsDataAccess statDbAccess = GameInfomationManager.GetStatisticsDataAccess();
        lumiNumberText.text = string.Format("{0}/{1}", AchievementManager.GetCurrentLumiCount(), AchievementManager.GetMaxLumiCount());
	}
}
