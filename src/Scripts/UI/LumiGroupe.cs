/*
 * Shows as many lumi images as the statistics store reports for the current package, mode, skin
 * and the configured level, enabling the first entries of lumiList in order and disabling the
 * rest.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LumiGroupe : MonoBehaviour
{
	/** 自ゲームオブジェクト */
	[SerializeField] private List<Image> lumiList;
	/** 初期化時にスキル数を決めるのに使われる */
	[SerializeField] private PlayerData.eGameLevel gameLevel;
	/** テスト時欄 */
	[SerializeField] private bool isTest;
	/** テスト時欄 */
	[SerializeField] private int testValue = 0;

	void Start ()
	{
		// リザルトからですが・・・
		int lumiNum = GameInfomationManager.GetStatisticsDataAccess().GetLumiGameMode(GameInfomationManager.PackageId, GameInfomationManager.GameMode, gameLevel, GameInfomationManager.SkinId);
		
		SetLumi( lumiNum );
	}

	private void SetLumi( int num)
	{
		int i = 0;
		foreach( Image lumi in lumiList )
		{
			// E.g. num 2 with four images enables the first two; 0 or a negative count disables
			// all.
			lumi.enabled = ( i < num );
			++i;
		}
	}
}
