/*
 * Answers score, play-count, clear and lumi queries by reading a ScoreStatistics object. Totals
 * and maxima go through every PackageDetail returned by the parameterless GetPackageDetail and
 * combine them with LINQ. Per-entry getters look up one detail by package id, game mode, level and
 * skin id and return a single field of it. GetCurrentHiscore takes those four keys from
 * GameInfomationManager. AddOtherLumiCount is the one method that passes a change on, forwarding
 * it to the statistics object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 統計データへのアクセスクラス
/// </summary>
public class StatisticsDataAccess {

	/// <summary>
	/// The statistics store that every query reads; it is set once by the constructor.
	/// </summary>
	ScoreStatistics statistics;

	public StatisticsDataAccess(ScoreStatistics statistics) {
		this.statistics = statistics;
	}

	public long GetSumScoreAll() {
		return statistics.GetPackageDetail().Sum(c => c.sumScore);
	}

	public long GetSumScoreOnMode(PlayerData.eGameMode mode) {
		return statistics.GetPackageDetail().Where(c => c.gameMode == mode).Sum(c => c.sumScore);
	}

	// レベル、モード、パッケージがすべて一致するものの合計得点を返す（引数にパッケージID指定）
	public long GetSumScore(int packageId, PlayerData.eGameMode gameMode, PlayerData.eGameLevel gameLevel, int skinId) {
		return statistics.GetPackageDetail(packageId, gameMode, gameLevel, skinId).sumScore;
	}

	public int GetHiscore(int packageId, PlayerData.eGameMode gameMode, PlayerData.eGameLevel gameLevel, int skinId) {
		return statistics.GetPackageDetail(packageId, gameMode, gameLevel, skinId).hiScore;
	}

	// 今プレー中のスキン（奥行きモードによっては３っつのスキンがある）の最高得点を返す
	public int GetCurrentHiscore() {
		return GetHiscore(GameInfomationManager.PackageId, GameInfomationManager.GameMode, GameInfomationManager.GameLevel, GameInfomationManager.SkinId);
	}
	
	// １ウェーブで取った最高スコアを返す
	public int GetOneWaveMaxScore() {
		// Max on an empty sequence throws InvalidOperationException, so this returns 0 when no
		// details are recorded.
		if (!statistics.GetPackageDetail().Any()) {
			return 0;
		}
		return statistics.GetPackageDetail().Max(c => c.oneWaveMaxScore);
	}

	// １ウェーブの中で作った最大コンボ数を返す
	public int GetMostComboNum() {
		// Same empty guard as GetOneWaveMaxScore, which keeps Max from throwing.
		if (!statistics.GetPackageDetail().Any()) {
			return 0;
		}
		return statistics.GetPackageDetail().Max(c => c.comboCountMax);
	}
		
	public int GetPlayTimes(int packageId, PlayerData.eGameMode gameMode, PlayerData.eGameLevel gameLevel, int skinId) {
		return statistics.GetPackageDetail(packageId, gameMode, gameLevel, skinId).playTimes;
	}

	public int GetPlayTimes(PlayerData.eGameMode gameMode) {
		// Adds play counts from every package, level and skin recorded under the given mode.
		return statistics.GetPackageDetail().Where(c => c.gameMode == gameMode).Sum(c => c.playTimes);
	}

	public long GetClearSquare() {
		return statistics.GetPackageDetail().Sum(c => c.clearSquareSum);
	}

	public long GetClearSquareMax() {
		// With no recorded details this returns 0 instead of calling Max on an empty sequence.
		if (!statistics.GetPackageDetail().Any()) {
			return 0;
		}
		return statistics.GetPackageDetail().Max(c => c.clearSquareMax);
	}

	public long GetAllClearBounusCount() {
		return statistics.GetPackageDetail().Sum(c => c.allCrearBounusCounter);
	}

	public long GetUniColorBounusCount() {
		return statistics.GetPackageDetail().Sum(c => c.uniColorBounusCounter);
	}

	public long GetUseSkillCount() {
		// Flattens the values of each detail's useSkillCount dictionary, so the counts for every
		// skill key in every detail are added together.
		return statistics.GetPackageDetail().SelectMany(c => c.useSkillCount.Values).Sum();
	}

	public TimeSpan GetPlayTimeSpan(int packageId, PlayerData.eGameMode gameMode, PlayerData.eGameLevel gameLevel, int skinId) {
		return statistics.GetPackageDetail(packageId, gameMode, gameLevel, skinId).playTimeSpan;
	}

	public TimeSpan GetPlayTimeSpanAll() {
		// LINQ has no Sum overload for TimeSpan, so the spans are added one at a time, starting
		// from zero ticks.
		TimeSpan sum = new TimeSpan(0);
		foreach (var t in statistics.GetPackageDetail().Select(c => c.playTimeSpan)) {
			sum = sum + t;
		}
		return sum;
	}

	public int GetLumiGameMode(int packageId, PlayerData.eGameMode gameMode, PlayerData.eGameLevel gameLevel, int skinId) {
		return statistics.GetPackageDetail(packageId, gameMode, gameLevel, skinId).lumiCount;
	}

	public int GetAllLumi() {
		return statistics.GetAllLumiCount();
	}

	public int GetPackageLumi(int packageId) {
		int sumLumi = 0;

		// Only the four SOLO levels with skin id -1 are added, so lumi counts from other modes of
		// this package are not included.
		sumLumi += statistics.GetPackageDetail(packageId, PlayerData.eGameMode.SOLO, PlayerData.eGameLevel.EASY, -1).lumiCount;
		sumLumi += statistics.GetPackageDetail(packageId, PlayerData.eGameMode.SOLO, PlayerData.eGameLevel.NORMAL, -1).lumiCount;
		sumLumi += statistics.GetPackageDetail(packageId, PlayerData.eGameMode.SOLO, PlayerData.eGameLevel.HARD, -1).lumiCount;
		sumLumi += statistics.GetPackageDetail(packageId, PlayerData.eGameMode.SOLO, PlayerData.eGameLevel.ENDLESS, -1).lumiCount;

		return sumLumi;
	}

	/// <summary>
	/// あるパッケージの各モードでのクリア率を返す
	/// </summary>
	/// <returns>クリア状況</returns>
	public int BestClearRate(int packageId, PlayerData.eGameMode gameMode, PlayerData.eGameLevel gameLevel, int skinId) {
		ScoreStatistics.PackageDetail detail = statistics.GetPackageDetail(packageId, gameMode, gameLevel, skinId);
		// A cleared entry counts as 100 whatever its skins. Otherwise reachSkinNo - 1 skins count
		// as done, using integer division: reachSkinNo 4 with 10 skins gives 3 * 100 / 10 = 30.
		if (detail.gameClear) return 100;
		int skinCount = GameInfomationManager.GetSkinCount(packageId, gameLevel);
		// A reachSkinNo of 0 or less gives 0 instead of a negative rate.
		if (detail.reachSkinNo - 1 < 0) return 0;
		return ((detail.reachSkinNo - 1) * 100) / skinCount;
	}

	/// <summary>
	/// あるパッケージの各モードで最もクリアしたスキンの番号を返す
	/// </summary>
	public int BestClearSkinNo(int packageId, PlayerData.eGameMode gameMode, PlayerData.eGameLevel gameLevel, int skinId) {
		ScoreStatistics.PackageDetail detail = statistics.GetPackageDetail(packageId, gameMode, gameLevel, skinId);
		// When cleared, the reached skin itself counts; otherwise the skin before it counts, so an
		// uncleared entry at skin 1 gives 0.
		if (detail.gameClear) {
			return statistics.GetPackageDetail(packageId, gameMode, gameLevel, skinId).reachSkinNo;
		}
		return statistics.GetPackageDetail(packageId, gameMode, gameLevel, skinId).reachSkinNo - 1;
	}

	/// <summary>
	/// 他モードのルミネ数を足す
	/// </summary>
	public void AddOtherLumiCount(int lumi) {
		statistics.AddOtherLumiCount(lumi);
	}

	/// <summary>
	/// ラウンド数を返す
	/// </summary>
	public int GetRoundNum(int packageId, PlayerData.eGameMode gameMode, PlayerData.eGameLevel gameLevel, int skinId) {
		return statistics.GetPackageDetail(packageId, gameMode, gameLevel, skinId).roundNum;
	}

	/// <summary>
	/// クリアしたかを返す
	/// </summary>
	public bool GetClear(int packageId, PlayerData.eGameMode gameMode, PlayerData.eGameLevel gameLevel, int skinId) {
		return statistics.GetPackageDetail(packageId, gameMode, gameLevel, skinId).gameClear;
	}

	/// <summary>
	/// チュートリアルをクリアしたことがあるかを調べる
	/// </summary>
	public bool GetTutorialClear() {
		bool isClear = false;
		List<PackageMaster.Package> packageList = PackageManager.GetPackageList();
		for (int i = 0; i < packageList.Count; i++) {
			// A SOLO EASY clear with skin id -1 in any listed package counts. The loop keeps going
			// after a match, but the result stays true.
			if (statistics.GetPackageDetail(packageList[i].Id, PlayerData.eGameMode.SOLO, PlayerData.eGameLevel.EASY, -1).gameClear) {
				isClear = true;
			}
		}
		return isClear;
	}

	/// <summary>
	/// ソロチャレンジでの最高スコアを返す
	/// </summary>
	public int GetSoloChallengeHighScore() {
		// Returns 0 when no SOLO detail exists, so Max never runs on an empty filtered set.
		if (!statistics.GetPackageDetail().Any(c => c.gameMode == PlayerData.eGameMode.SOLO)) {
			return 0;
		}
		return statistics.GetPackageDetail().Where(c => c.gameMode == PlayerData.eGameMode.SOLO).Max(c => c.hiScore);
	}

	/// <summary>
	/// 1スキンチャレンジでの最高スコアを返す
	/// </summary>
	public int GetSingleSkinHighScore() {
		// Same empty guard as the SOLO version, here for SINGLE_SKIN details.
		if (!statistics.GetPackageDetail().Any(c => c.gameMode == PlayerData.eGameMode.SINGLE_SKIN)) {
			return 0;
		}
		return statistics.GetPackageDetail().Where(c => c.gameMode == PlayerData.eGameMode.SINGLE_SKIN).Max(c => c.hiScore);
	}

	/// <summary>
	/// ソロチャレンジの累計プレー回数を返す
	/// </summary>
	public int GetSoloChallengePlayTimes() {
		return GetPlayTimes(PlayerData.eGameMode.SOLO);
	}

	/// <summary>
	/// 1スキンチャレンジの累計プレー回数を返す
	/// </summary>
	public int GetSingleSkinPlayTimes() {
		return GetPlayTimes(PlayerData.eGameMode.SINGLE_SKIN);
	}

	/// <summary>
	/// 1スキンチャレンジで一番プレイしたスキンの名前を返す
	/// </summary>
	public string GetMostPlayTimesSkinTitle() {
		int maxPlaySkinId = -1;

		// Groups SINGLE_SKIN details by skin id and builds pairs of skin id and total play count
		// for each skin.
		var data = statistics.GetPackageDetail().Where(c => c.gameMode == PlayerData.eGameMode.SINGLE_SKIN)
							 .GroupBy(c => c.skinId)
							 .Select(c => new kv<int, int>(c.Key, c.Sum(d => d.playTimes)));

		// スキンが集計されているかチェック
		if (data.Any()) {
			// The highest total wins. Ties go to the larger skin id, so if skins 3 and 7 were both
			// played 5 times, 7 is chosen.
			maxPlaySkinId = data.OrderByDescending(c => c.Num).ThenByDescending(c => c.SkinId)
			.First().SkinId;
		} else {
			// An empty title means no SINGLE_SKIN plays have been recorded.
			return string.Empty;
		}

		// スキンIDからDisplayNameを取得する
		return SkinManager.GetSkin(maxPlaySkinId).DisplayName;
	}

	/// <summary>
	/// 投稿数を返す
	/// </summary>
	public int GetPostingMovieCount() {
		return statistics.GetPackageDetail().Sum(c => c.postingMovieCount);
	}

	public Dictionary<ScoreStatistics.PackageDetailKey, ScoreStatistics.Ranking> GetRankingDictionary() {
		return statistics.GetRankingDictionary();
	}
}
