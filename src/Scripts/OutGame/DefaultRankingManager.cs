/*
 * Loads the default ranking master once from `AssetBundleResouces`, or again on first use while
 * the static field is null, and filters its rows by game mode. SOLO rows must match package ID,
 * level and mode. SINGLE_SKIN rows must match skin ID and mode at any level. Any other mode
 * returns null instead of a list.
 */
using UnityEngine;
using System.Collections.Generic;

public class DefaultRankingManager
{
	//スクリプトマスターデータ情報
	[SerializeField]
	static DefaultRankingMaster		defaultRankingMaster;

	//コンストラクター
	public DefaultRankingManager()
	{
		//何もしない
	}

	//標準ランキングマスターの初期化
	public static bool Initialize()
	{
		//ランキングマスターの取得
		defaultRankingMaster = AssetBundleResouces.GetDefaultRankingMaster();

		//初期化の設定
		return ( null != defaultRankingMaster );
	}
	
	//標準ランキングデータのみを返す
	public static List<DefaultRankingMaster.DefultRankingData> GetDefaultRankingData(int id, PlayerData.eGameMode gameMode, PlayerData.eGameLevel gameLevel)
	{
		//標準ランキングマスターの取得
		if(null == defaultRankingMaster)
			Initialize		();

		//モードごとにデータの取得
		switch( gameMode )
		{
			case PlayerData.eGameMode.SOLO :	//ステージモード
				 return defaultRankingMaster.DefultRankingDataList.FindAll( x => ( ( x.PackageId == id ) && ( x.GameLevel == gameLevel ) && ( x.GameMode == gameMode ) ) );
			case PlayerData.eGameMode.SINGLE_SKIN :
				 return defaultRankingMaster.DefultRankingDataList.FindAll( x => ( ( x.SkinId == id ) && ( x.GameMode == gameMode ) ) );
		}
		return null;
		
	}
}
