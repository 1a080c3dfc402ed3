/*
 * Shows a package's lumi progress as "current/total", such as "12/40", taking the total from
 * achievements and the current count from statistics.
 */
using UnityEngine;
using UnityEngine.UI;

public class PackageLumiCount : MonoBehaviour {

	[SerializeField]
	private Text lumiText;

    public void SetLumiNumByPackageId(int packageId) {
		int totalLumi = AchievementManager.GetTotalPackageLumi(packageId);
		int currentLumi = GameInfomationManager.GetStatisticsDataAccess().GetPackageLumi(packageId);
		lumiText.text = string.Format("{0}/{1}", currentLumi, totalLumi);
	}

}
