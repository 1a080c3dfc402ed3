/*
 * A ScriptableObject holding default ranking rows. It is filled row by row through `ImportCsv`
 * and, after Unity deserializes it, fills each row's `Timespan` by parsing its `Time` string.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class DefaultRankingMaster : ScriptableObject,ISerializationCallbackReceiver {
	
	[SerializeField]
	private List<DefultRankingData> defultRankingDataList = new List<DefultRankingData>();
	
	public List<DefultRankingData> DefultRankingDataList {
		get {
			return defultRankingDataList;
		}
	}
	
	public void ImportCsv (DefultRankingData data) {
		// Appends without checking for duplicates; a row imported twice appears twice in every
		// query.
		defultRankingDataList.Add( data);
	}

	//TimeSpanの変換用関数
	public void OnBeforeSerialize()
	{
	}
	
	public void OnAfterDeserialize()
	{
		foreach (DefultRankingData data in DefultRankingDataList)
			{
				// `Timespan` is not rebuilt from a serialized value, so it is recomputed here
				// after each load. For example, "00:01:23.456" becomes 1 minute 23.456 seconds,
				// and a malformed string makes `TimeSpan.Parse` throw.
				data.Timespan = TimeSpan.Parse(data.Time);
			}
	}

	
	//リザルトの構造体
	[Serializable]
	public class DefultRankingData {
		public int									PackageId;			//盤面ID
		public PlayerData.eGameMode					GameMode;			//プレイモード、SOLO（ステージ）、MULTI
		public PlayerData.eGameLevel				GameLevel;			//難易度、EASY、NORMAL、HARD
		public int									Score;				// スコアポイント（小数点以下はなし）
		public int									Clear;				// クリア数
		public int									Round;				// 最終ラウンド（ステージ）数
		public string								Time;				// 所要時間: 文字列"hh:mm:ss.ddd"
		/// <summary>
		/// Not set by the constructor; it stays zero until `OnAfterDeserialize` parses `Time`.
		/// </summary>
		public TimeSpan								Timespan;
		public string								PlayerName;			// プレイヤー名
		public int									AvatarId;			// アバターのID(0スタート)
		/// <summary>
		/// Used as the filter key for SINGLE_SKIN rankings, where `PackageId` and `GameLevel` are
		/// ignored.
		/// </summary>
		public int									SkinId;
		
		public DefultRankingData(int _PackageId, PlayerData.eGameMode _GameMode, PlayerData.eGameLevel _GameLevel
		                         ,int _Score, int _Clear, int _Round, string _Time, string _PlayerName, int _AvatarId,int _SkindId)
		{
			PackageId = _PackageId;
			GameMode = _GameMode;
			GameLevel = _GameLevel;
			Score = _Score;
			Clear = _Clear;
			Round = _Round;
			Time = _Time;
			PlayerName = _PlayerName;
			AvatarId = _AvatarId;
			SkinId = _SkindId;
		}
	}
}
