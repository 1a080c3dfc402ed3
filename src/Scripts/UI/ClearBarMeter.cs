/*
 * Shows the best clear rate for one game level and lights one bar per cleared skin, up to the skin
 * count of the package and level. Awake turns every bar off and caches the skin count. Start then
 * reads the best rate and the best cleared skin number from the statistics store, writes the rate
 * as text and redraws the bars with that number.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


/** ソロチャ時のゲージ出し分け・クリア率表示 */
public class ClearBarMeter : MonoBehaviour
{
	[SerializeField] private bool isTest;
	[SerializeField] private int testValue = 0;
	[SerializeField]private PlayerData.eGameLevel gameLevel;
	/** クリア率val */
	[SerializeField] private Text clearRateText;
	/** 棒に埋める周りのlight1 */
	[SerializeField] private List<GameObject> light1;
	/** 棒に埋める中身のlight2 */
	[SerializeField] private List<GameObject> light2;
	/** 映る棒グラフ自体 */
	[SerializeField] private List<GameObject> lightBackGround;

	private int skinNum;

	void Awake()
	{
		// 初期化でRed-OFF
		SetBar( 0 );	//ここでは0をセット
		skinNum = GameInfomationManager.GetSkinCount(GameInfomationManager.PackageId, gameLevel);
	}

	void Start ()
	{
		int rate = GameInfomationManager.GetStatisticsDataAccess().BestClearRate(GameInfomationManager.PackageId, GameInfomationManager.GameMode, gameLevel, GameInfomationManager.SkinId);
		int skinNo = GameInfomationManager.GetStatisticsDataAccess().BestClearSkinNo(GameInfomationManager.PackageId, GameInfomationManager.GameMode, gameLevel, GameInfomationManager.SkinId);

		clearRateText.text = rate.ToString();
		SetBar(skinNo);
	}



	private void SetBar( int clearSkinNum)
	{
		// 初期化時はALL OFF
		foreach ( GameObject light in light1 )
		{
			light.SetActive( false );
		}
		foreach ( GameObject light in light2 )
		{
			light.SetActive( false );
		}

		// The visible bar count is the smaller of light1.Count and skinNum; e.g. 5 lights and 3
		// skins show 3 backgrounds and hide the rest.
		int num = light1.Count;
		if(num > skinNum)
		{
			num = skinNum;
		}

		//スキン数を超える分の背景を消す
		for(int i = 0; i < lightBackGround.Count; i++){
			lightBackGround[i].SetActive(i < num);
		}

		// Lit bars are capped at the visible count, so clearSkinNum 7 with 3 visible bars lights
		// 3, and 0 or a negative value lights none; light2 is indexed in step with light1.
		int loopNum = clearSkinNum;
		if(loopNum >= num){
			loopNum = num;
		}
		// ON
		for ( int i = 0; i < loopNum; i++ )
		{
			light1[i].SetActive( true );
			light2[i].SetActive( true );
		}
	}
}
