/*
 * Keeps lifetime statistics and top-five rankings per package, mode, level and, in single-skin
 * mode, skin; they are persisted through FileSaver and pushed to cloud storage. Update takes a
 * finished OneGameScore and folds it into that key's PackageDetail as sums, counts and maxima. It
 * then inserts the game into the matching Ranking, may send a lumi milestone analytics event, and
 * saves. All state lives in one Statistics object that Refresh loads from disk; Update and
 * AddOtherLumiCount load it first if it is null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

[Serializable]
public class ScoreStatistics
{
	/// <summary>
	/// Dictionary key for both tables. skinId takes part in equality and hashing only in
	/// SINGLE_SKIN mode, so in any other mode every skin shares one entry.
	/// </summary>
	[Serializable]
	public class PackageDetailKey: IEquatable<PackageDetailKey>
	{
		private int packageId;
		private PlayerData.eGameMode gameMode;
		private PlayerData.eGameLevel gameLevel;
		private int skinId;

		private PackageDetailKey(int packageId, PlayerData.eGameMode gameMode, PlayerData.eGameLevel gameLevel, int skinId)
		{
			this.packageId = packageId;
			this.gameMode = gameMode;
			this.gameLevel = gameLevel;
			this.skinId = skinId;
		}

		public static PackageDetailKey CreateKey(OneGameScore score)
		{
			return new PackageDetailKey(score.PackageId, score.GameMode, score.GameLevel, score.SkinId);
		}

		public static PackageDetailKey CreateKey(int packageId, PlayerData.eGameMode gameMode, PlayerData.eGameLevel gameLevel, int skinId)
		{
			return new PackageDetailKey(packageId, gameMode, gameLevel, skinId);
		}

		public override int GetHashCode()
		{
			// The hash is a weighted sum. For example, package 2, mode value 1 and level value 3
			// give 200000 + 10000 + 3000 = 213000, plus the skin id in SINGLE_SKIN mode.
			// GetRankingDictionary sorts keys by this value.
			return (packageId*100000) + (((int)gameMode)*10000) + (((int)gameLevel)*1000) + (gameMode == PlayerData.eGameMode.SINGLE_SKIN ? skinId : 0);
		}

		public bool Equals(PackageDetailKey other)
		{
			// The skin id is ignored unless this key is SINGLE_SKIN, matching GetHashCode so that
			// equal keys hash alike.
			return packageId == other.packageId && gameMode == other.gameMode && gameLevel == other.gameLevel
					&& (gameMode != PlayerData.eGameMode.SINGLE_SKIN || skinId == other.skinId);
		}
		public override string ToString()
		{
			return string.Format("PackageDetailKey: packageId:{0} mode:{1} level:{2} skinId:{3}",
				packageId, gameMode, gameLevel, skinId);
		}
	};

	[Serializable]
	public class PackageDetail
	{
		public int packageId;
		public PlayerData.eGameMode gameMode;
		public PlayerData.eGameLevel gameLevel;
		public int skinId;

		public bool gameClear= false;

		public int hiScore;		// ハイスコア
		public long sumScore;	// 通算スコア
		public int playTimes;	// プレイ回数
		public TimeSpan playTimeSpan;	// 累計プレイ時間

		public int lumiCount;	// 累計ルミ取得数
		public int reachSkinNo;	// 最終到達ステージ番号(単スキンの場合、番号が無いのでクリアかどうかで代用)

		public long clearSquareSum;	// 累計クリアマス数
		public int clearSquareMax;		// 最大クリアマス数
				
		public int oneWaveMaxScore;		// 最高獲得ウェーブポイント数

		public long allCrearBounusCounter;	// オールクリアボーナス獲得数
		public long uniColorBounusCounter;	// ユニカラーボーナス獲得数
		public Dictionary<int, int> useSkillCount;	// スキル使用数

		public int comboCountMax;				// 1ファール中の最大ヒットコンボ数

		public int postingMovieCount;		// YouTubeに送った回数
		public int roundNum;				// クリアしたステージのサイクル

		public PackageDetail(int packageId, PlayerData.eGameMode gameMode, PlayerData.eGameLevel gameLevel, int skinId)
		{
			this.packageId = packageId;
			this.gameMode = gameMode;
			this.gameLevel = gameLevel;
			this.skinId = skinId;

			sumScore = 0;
			hiScore = 0;
			playTimes = 0;
			playTimeSpan = TimeSpan.Zero;
			lumiCount = 0;
			gameClear = false;
			clearSquareSum = 0;
			clearSquareMax = 0;
			oneWaveMaxScore = 0;
			allCrearBounusCounter = 0;
			uniColorBounusCounter = 0;
			useSkillCount = new Dictionary<int, int>();
			comboCountMax = 0;
			postingMovieCount = 0;
			roundNum = 0;
		}

		public override string ToString()
		{
			return string.Format("PackageDetail HiScore:{0} playTimes:{1} playSpan:{2} lumi:{3}",
				hiScore, playTimes, playTimeSpan, lumiCount);
		}
	}

	[Serializable]
	public class Ranking
	{
		[Serializable]
		public class RankingData
		{
			public int score;
			public int clear;
			public int round;
			public TimeSpan time;
			public int avatarId;
			public string name;
			public int lastSkinId;

			public RankingData(int score, int clear, int round, TimeSpan time, int avatarId, string name, int lastSkinId)
			{
				this.score = score;
				this.clear = clear;
				this.round = round;
				this.time = time;
				this.avatarId = avatarId;
				this.name = name;
				this.lastSkinId = lastSkinId;
			}
		};

		public int packageId;
		public PlayerData.eGameMode gameMode;
		public PlayerData.eGameLevel gameLevel;
		public int skinId;

		public List<RankingData> dataList = new List<RankingData>();

		private readonly int maxNumList= 5;

		public Ranking(int packageId, PlayerData.eGameMode gameMode, PlayerData.eGameLevel gameLevel, int skinId)
		{
			this.packageId = packageId;
			this.gameMode = gameMode;
			this.gameLevel = gameLevel;
			this.skinId = skinId;
		}

		/// <summary>
		/// Keeps dataList sorted by descending score with at most maxNumList entries. The new entry
		/// goes before the first lower score, or at the end if the list is short. With [900, 700,
		/// 500, 300, 100], a 600 lands at index 2 and 100 is dropped, while a 50 finds no slot and
		/// nothing changes. An equal score is placed after the existing ones.
		/// </summary>
		public void Update(int score, int clear, int round, TimeSpan time, int avatarid, string name, int lastSkinId)
		{
			for (int i = 0; i < maxNumList; i++)
			{
				if (dataList.Count <= i)
				{
					dataList.Add(new RankingData(score, clear, round, time, avatarid, name, lastSkinId));
					break;
				}
				else if (dataList[i].score < score)
				{
					dataList.Insert(i, new RankingData(score, clear, round, time, avatarid, name, lastSkinId));
					break;
				}
			}
			// At most one entry was inserted, so removing one entry from the tail restores the
			// limit.
			if (dataList.Count > maxNumList)
			{
				dataList.RemoveAt(dataList.Count- 1);
			}
		}
	};

	[Serializable]
	public class Statistics
	{
		public Dictionary<PackageDetailKey, PackageDetail> statisticsDictionary = new Dictionary<PackageDetailKey, PackageDetail>();
		/// <summary>
		/// Uses the same key as the statistics table, but a new Ranking records the skin currently
		/// shown by GameSkinManager rather than the score's skin.
		/// </summary>
		public Dictionary<PackageDetailKey, Ranking> rankingDictionaly = new Dictionary<PackageDetailKey, Ranking>();
		/// <summary>
		/// Lumi earned outside play, added by AddOtherLumiCount and included in GetAllLumiCount.
		/// </summary>
		public int otherLumiCount;
	};

	private Statistics statistics = new Statistics();

	public ScoreStatistics()
	{
	}

	/// <summary>
	/// Creates and stores an empty detail if the key is new, so a lookup alone adds an entry. That
	/// entry is not written to disk until the next Save.
	/// </summary>
	public PackageDetail GetPackageDetail(int packageId, PlayerData.eGameMode gameMode, PlayerData.eGameLevel gameLevel, int skinId)
	{
		var key = PackageDetailKey.CreateKey(packageId, gameMode, gameLevel, skinId);

		if (!statistics.statisticsDictionary.ContainsKey(key))
		{
			statistics.statisticsDictionary.Add(key, new PackageDetail(packageId, gameMode, gameLevel, skinId));
		}

		return statistics.statisticsDictionary[key];
	}

	public List<PackageDetail> GetPackageDetail()
	{
		// Returns a new list, but it holds the stored PackageDetail objects, so changes to them
		// alter the statistics.
		return new List<PackageDetail>(statistics.statisticsDictionary.Values);
	}

	public int GetAllLumiCount()
	{
		int lumi = 0;
		foreach (var d in statistics.statisticsDictionary)
		{
			lumi += d.Value.lumiCount;
		}
		lumi += statistics.otherLumiCount;

		return lumi;
	}

	public Dictionary<PackageDetailKey, Ranking> GetRankingDictionary()
	{
		var list = new List<KeyValuePair<PackageDetailKey, Ranking>>(statistics.rankingDictionaly);
		// Builds the result in ascending key-hash order.
		list.Sort((x, y) => x.Key.GetHashCode() - y.Key.GetHashCode());
		return list.ToDictionary(x => x.Key, x => x.Value);
	}

	/// <summary>
	/// Returns Save's result, so false means the file write failed, not that the score was
	/// rejected.
	/// </summary>
	public bool Update(OneGameScore lastScore)
	{
		// check statistics
		if (statistics == null)
		{
			Refresh();
		}

		// add score
		var key= PackageDetailKey.CreateKey(lastScore);
		PackageDetail package;
		// A new package is stored in the dictionary only at the end, after all its fields are
		// filled.
		if (!statistics.statisticsDictionary.ContainsKey(key))
		{
			package= new PackageDetail(
				lastScore.PackageId,
				lastScore.GameMode,
				lastScore.GameLevel,
				lastScore.SkinId);
				
		}
		else
		{
			package= statistics.statisticsDictionary[key];
		}
				
		package.sumScore += lastScore.GetScore();

		if (package.hiScore < lastScore.GetScore())
		{
			package.hiScore = lastScore.GetScore();
		}

		package.playTimes++;
		package.playTimeSpan += lastScore.GetPlayTimeSpan();
		// Lumi keeps the best single game rather than a sum.
		if (package.lumiCount < lastScore.lumiInGame)
		{
			package.lumiCount = lastScore.lumiInGame;
		}

		if (lastScore.gameClear)
		{
			package.gameClear = true;
		}

		// One detail is appended per skin reached, so the count is the furthest skin number.
		int reachSkinNo= lastScore.scoreDetailEachSkin.Count;
		if (package.reachSkinNo < reachSkinNo)
		{
			package.reachSkinNo = reachSkinNo;
		}

		package.clearSquareSum += lastScore.GetSquare();
		if (package.clearSquareMax < lastScore.GetSquare())
		{
			package.clearSquareMax = lastScore.GetSquare();
		}

		if (package.oneWaveMaxScore < lastScore.GetOneWaveMaxScore())
		{
			package.oneWaveMaxScore = lastScore.GetOneWaveMaxScore();
		}

		package.allCrearBounusCounter += lastScore.GetAllClearBounusCount();
		package.uniColorBounusCounter += lastScore.GetUniClearBounusCount();

		foreach (var c in lastScore.GetUseSkillCount())
		{
			if (!package.useSkillCount.ContainsKey(c.Key))
			{
				package.useSkillCount[c.Key] = 0;
			}
			package.useSkillCount[c.Key] += c.Value;
		}


		if (package.comboCountMax < lastScore.GetComboCountMax())
		{
			package.comboCountMax = lastScore.GetComboCountMax();
		}

		// Counts the game as posted whenever recording is on at the time of the update.
		if (PlayerData.GetRecordingType() != PlayerData.eRecordingType.Off)
		{
			package.postingMovieCount++;
		}

		if (package.roundNum < lastScore.roundNum)
		{
			package.roundNum = lastScore.roundNum;
		}

		statistics.statisticsDictionary[key] = package;

		// rank
		Ranking ranking;
		if (!statistics.rankingDictionaly.ContainsKey(key))
		{
			ranking= new Ranking(
				lastScore.PackageId,
				lastScore.GameMode,
				lastScore.GameLevel,
				GameSkinManager.Instance.CurrentSkinId);
		}
		else
		{
			ranking= statistics.rankingDictionaly[key];
		}

		// Clear is a percentage of the package's skins at the current level: 3 cleared of 4 gives
		// 75, and the integer cast drops any fraction.
		ranking.Update(
			lastScore.GetScore(),
			(int)(((float)GameSkinManager.Instance.ClearNum / (float)PackageManager.GetPackageSkinIdListByLevel(GameInfomationManager.PackageId, GameInfomationManager.GameLevel).Count) * 100f),
			lastScore.roundNum,
			lastScore.GetPlayTimeSpan(),
			PlayerData.GetSelectAvatarId(),
			PlayerData.GetPlayerName(),
			GameSkinManager.Instance.CurrentSkinId
			);

		statistics.rankingDictionaly[key]= ranking;

		// lumi TOTAL calc
		int lumiTotal= 0;
		// Totals the stored best-lumi values, including the one just updated. Subtracting this
		// game's lumi below gives the baseline for the milestone check.
		foreach (var d in statistics.statisticsDictionary)
		{
			lumiTotal += d.Value.lumiCount;
		}
		lumiTotal -= lastScore.lumiInGame;

		// Fires when this game's lumi carries the total past a multiple of ten. A total of 31 with
		// 9 this game gives a baseline of 22; 2 + 9 = 11, so the event reports Lumi_30. A total of
		// 27 with 5 this game gives 22; 2 + 5 = 7, so no event is sent.
		if (((lumiTotal % 10) + lastScore.lumiInGame) >= 10)
		{
			lumiTotal += lastScore.lumiInGame;
			var mod= lumiTotal % 10;
			lumiTotal -= mod;

			TotalAnalytics.CustomEvent("UT_Own_Lumi", "lumi", "Lumi_" + lumiTotal, TotalAnalytics.eType.Unity);
		}

		// save
		return Save();
	}

	private bool Save()
	{
		if (statistics == null)
		{
			return false;
		}

		string resultString = null;
		// Returns false without writing when nothing is loaded. On a successful write, the
		// serialized string is copied to the cloud variable and a cloud save is requested.
		if (FileSaver.Save(Global.statisticsDataPath, statistics, out resultString))
		{
			Trollpants.CloudOnce.CloudVariables.GameStatistics= resultString;
			SingletonMonoBehaviour<AlletraCloud>.Instance.SaveToClousStorage();

			return true;
		}

		return false;
	}


	public bool Refresh()
	{
		try
		{
			// If Load throws, the finally block still leaves a non-null object (the previous one,
			// or an empty one if there was none), and the exception then reaches the caller.
			statistics = FileSaver.Load<Statistics>(Global.statisticsDataPath);
		}
		finally
		{
			if (statistics == null)
			{
				statistics = new Statistics();
			}
		}

		return true;
	}

	public void AddOtherLumiCount(int lumi)
	{
		if (statistics == null)
		{
			Refresh();
		}
		// Saved at once; Save's result is not checked here.
		statistics.otherLumiCount += lumi;

		Save();
	}

	public override string ToString()
	{
		var sb= new StringBuilder();
		sb.Append("{ScoreStatistics:");
		sb.Append(DictionaryToString(statistics.statisticsDictionary));
		sb.AppendFormat("otherLumiCount:{0}", statistics.otherLumiCount);
		sb.Append("}");
		return sb.ToString();
	}

	public static string DictionaryToString(Dictionary<PackageDetailKey, PackageDetail> dic)
	{
		var sb= new StringBuilder();
		foreach (var c in dic)
		{
			// dic.Count is repeated in the text of every entry.
			sb.AppendFormat("count:{0} {1}/{2}", dic.Count, c.Key.ToString(), c.Value.ToString());
		}
		return sb.ToString();
	}
}
