/*
 * Holds the record of one play: AddNewSkin appends a ScoreDetail for each skin reached, the game
 * fills its fields, and the getters fold the list into totals, maxima and a merged skill tally
 * that ScoreStatistics.Update reads. Reset reuses the object for a new play and empties the list,
 * so AddNewSkin must run again before anything writes into a detail. Score sums are capped at
 * GameInfomationManager.maxScore, and play time subtracts the accumulated pause from the
 * wall-clock span.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// １ゲームごとのスコア
/// </summary>
[Serializable]
public class OneGameScore
{
	/// <summary>
	/// Per-skin tallies. Each point field has a matching counter of how many times that bonus was
	/// earned, and ToString prints them as point/count pairs.
	/// </summary>
	[Serializable]
	public class ScoreDetail
	{
		public int basicScore;
		public int basicBounus;
		public int swipeFall;
		public int allCrearBounus;
		public int uniColorBounus;

		public int basicBounusCounter;
		public int swipeFallCounter;
		public int allClearBounusCounter;
		public int uniColorBounusCounter;

		public int clearSquare;
		public int clearMaxSquareOnOneWave;
		/// <summary>
		/// Maps a skill key to its number of uses on this skin; GetUseSkillCount merges these maps
		/// across all skins.
		/// </summary>
		public Dictionary<int, int> useSkillCount;

		public int oneWaveMaxScore;
		public int maxComboCount;

		public ScoreDetail()
		{
			basicScore = 0;
			basicBounus= 0;
			swipeFall= 0;
			allCrearBounus= 0;
			uniColorBounus= 0;

			basicBounusCounter = 0;
			swipeFallCounter = 0;
			allClearBounusCounter = 0;
			uniColorBounusCounter = 0;

			clearSquare = 0;
			clearMaxSquareOnOneWave = 0;
			useSkillCount = new Dictionary<int, int>();

			oneWaveMaxScore = 0;
			maxComboCount = 0;
		}

		public int GetScoreEachSkin()
		{
			var s= basicScore+ basicBounus+ swipeFall+ allCrearBounus+ uniColorBounus;
			// The five point fields are summed and capped at maxScore. A negative sum, as after
			// int overflow, also returns maxScore instead of a negative value.
			return (s >= GameInfomationManager.maxScore || s < 0) ? GameInfomationManager.maxScore : s;
		}

		public override string ToString()
		{
			var sb = new StringBuilder();
			sb.Append("{skillCount:");
			foreach (var c in useSkillCount)
			{
				sb.AppendFormat(" {0}/{1}", c.Key, c.Value);
			}
			sb.Append("}");
			return string.Format("ScoreDetail score:{0} bounus:{1}/{2} swaipeFall:{3}/{4} allClear:{5}/{6} uniColor:{7}/{8} square:{9} maxSquareWave:{10} skillCount:{11}",
				basicScore,
				basicBounus, basicBounusCounter,
				swipeFall, swipeFallCounter,
				allCrearBounus, allClearBounusCounter,
				uniColorBounus, uniColorBounusCounter,
				clearSquare,
				clearMaxSquareOnOneWave,
				sb.ToString()
				);
		}
	};

	public DateTime playStart;
	public DateTime playEnd;
	public TimeSpan pauseTime = TimeSpan.Zero;

	public List<ScoreDetail> scoreDetailEachSkin = new List<ScoreDetail>();

	public int lumiScore;
	public bool gameClear;
	public int lumiInGame;
	public int lumiOther;
	public int roundNum;

	public int sequence= -1;
	public int PackageId { get; set; }
	public int SkinId { get; set; }
	public PlayerData.eGameMode GameMode { get; set; }
	public PlayerData.eGameLevel GameLevel { get; set; }

	/// <summary>
	/// Clears the per-play values for reuse under a new sequence number. PackageId, SkinId,
	/// GameMode and GameLevel keep their old values.
	/// </summary>
	public void Reset(int seq)
	{
		this.sequence= seq;
		lumiInGame= lumiOther= lumiScore= 0;
		gameClear= false;
		playStart= playEnd= DateTime.MinValue;
		pauseTime= TimeSpan.Zero;
		scoreDetailEachSkin = new List<ScoreDetail>();
		roundNum= 0;
	}

	public int GetScore()
	{
		var r= scoreDetailEachSkin.Sum(c => c.GetScoreEachSkin());
		// Each entry is already capped by GetScoreEachSkin, and the total is capped again here.
		return r>= GameInfomationManager.maxScore ? GameInfomationManager.maxScore : r;
	}

	public TimeSpan GetPlayTimeSpan()
	{
		// Pause time moves the start forward. A start of 10:00, an end of 10:05 and 1 minute
		// paused give 4 minutes. After Reset both ends are MinValue, so the span is zero.
		return playEnd - (playStart + pauseTime);
	}

	public void AddNewSkin()
	{
		scoreDetailEachSkin.Add(new ScoreDetail());
	}

	public int GetSquare()
	{
		return scoreDetailEachSkin.Sum(c => c.clearSquare);
	}

	public int GetOneWaveMaxScore()
	{
		// Max over an empty list throws, so AddNewSkin must have been called at least once;
		// GetComboCountMax has the same need.
		return scoreDetailEachSkin.Max(c=> c.oneWaveMaxScore);
	}

	public long GetAllClearBounusCount()
	{
		return scoreDetailEachSkin.Sum(c => c.allClearBounusCounter);
	}

	public long GetUniClearBounusCount()
	{
		return scoreDetailEachSkin.Sum(c => c.uniColorBounusCounter);
	}

	public Dictionary<int, int> GetUseSkillCount()
	{
		var result = new Dictionary<int, int>();
		// Counts are added per key across skins, so {1:2} and {1:3, 4:1} give {1:5, 4:1}.
		foreach (var c in scoreDetailEachSkin.Select(c => c.useSkillCount))
		{
			foreach (var pair in c)
			{
				if (!result.ContainsKey(pair.Key))
				{
					result[pair.Key] = 0;
				}
				result[pair.Key] += pair.Value;

			}
		}
		return result;
	}

	public int GetComboCountMax()
	{
		return scoreDetailEachSkin.Max(c => c.maxComboCount);
	}

	public override string ToString()
	{
		var sb= new StringBuilder();
		sb.Append("{List:");
		foreach (var c in scoreDetailEachSkin)
		{
			sb.Append(c.ToString());
			sb.Append(" ");
		}
		sb.Append("}");
		return string.Format("seq:{0} info:{1} start:{2} end:{3} score:{4}",
			sequence,
			string.Empty,
			playStart.ToString(),
			playEnd.ToString(),
			sb.ToString());
	}

	public static string ListToString(List<OneGameScore> list)
	{
		var sb= new StringBuilder();
		sb.Append("{");
		foreach (var c in list)
		{
			sb.Append(c.ToString());
			sb.Append(" ");
		}
		sb.Append("}");
		return sb.ToString();
	}
}
