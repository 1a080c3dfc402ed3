/*
 * On Start, writes the round count stored for the endless level of the current package, mode and
 * skin into roundNumberText.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoundCount: MonoBehaviour
{
	[SerializeField] private Text roundNumberText;

	void Start ()
	{
		SetRoundNumber();
	}

	private void SetRoundNumber()
	{
		int count = GameInfomationManager.GetStatisticsDataAccess().GetRoundNum(GameInfomationManager.PackageId, GameInfomationManager.GameMode,PlayerData.eGameLevel.ENDLESS,GameInfomationManager.SkinId);
		roundNumberText.text = count.ToString();
	}
}
