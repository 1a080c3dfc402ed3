/*
 * Holds the score state of the game in progress in static fields, turns gameplay events into
 * points, and then records the finished game. A game runs StartGame, then StartOrNextSkin before
 * any scoring call, because each score method writes to the entry at currentSkinIdx. During play
 * it uses AddScore, AddSwipeFall and the bonus methods, with PauseGame/ResumeGame around pauses,
 * and it finishes with EndGame. EndGame stores the game in a history file capped at twenty
 * entries, updates the shared statistics, submits leaderboard scores and sends analytics events.
 * Consecutive bonus clears are tracked across AddScore calls to pick a combo multiplier.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using Trollpants.CloudOnce;
using Trollpants.CloudOnce.Internal;
using UnityEngine;

public static class GameInfomationManager
{
    /// <summary>
    /// ゲーム中の情報
    /// </summary>
    static OneGameScore oneGameScore = new OneGameScore();
    /// <summary>
    /// Set by PauseGame and read by ResumeGame, which adds the time elapsed since it to the game's
    /// pause total.
    /// </summary>
    static DateTime pauseStart;
    /// <summary>
    /// -1 means no skin has started; StartOrNextSkin advances it and GetCurrentScoreDetail indexes
    /// the per-skin list with it.
    /// </summary>
    static int currentSkinIdx = -1;
    static ScoreStatistics statistics = new ScoreStatistics();

    static ScoreParameter scoreParameter = new ScoreParameter();
    static bool existUnLock = false;

    static int roundNum = 1;		// 現ラウンド数

    public static int maxScore = 999999999;	// スコアの最大値
    public static int maxRound = 99;			// ラウンド数の最大値
    /// <summary>
    /// Number of AddScore calls in a row that earned a bonus; reset to 0 by StartGame and by any
    /// call clearing fewer than three squares.
    /// </summary>
    static int countContinuousBonus = 0;

    static Bonus.Type currentBonusType = Bonus.Type.None;
    static Bonus.Combo currentComboType = Bonus.Combo.None;

    /// <summary>
    /// Created lazily by GetStatisticsDataAccess around the shared statistics object.
    /// </summary>
    static StatisticsDataAccess statisticsDataAccessObject = null;

    static void CreateNewGame()
    {
        // GetSeq hands out a new, ever-increasing sequence number kept in PlayerPrefs;
        // MargeAndSave later keeps the newest games by it.
        oneGameScore.Reset(GetSeq());
        RefreshStatistics();
        currentSkinIdx = -1;
        // Scoring parameters depend on the selected avatar and on the total Lumi read from the
        // statistics refreshed on the line above.
        scoreParameter.InitializeParameter(PlayerData.GetSelectAvatarId(), GetStatisticsDataAccess().GetAllLumi());
        roundNum = 1;
    }
    /// <summary>
    /// 保存情報初期化
    /// </summary>
    /// <returns><c>true</c>, if intialize was successed, <c>false</c> otherwise.</returns>
    public static bool Intialize()
    {
        return RefreshStatistics();
    }

    /// <summary>
    /// 廃止。旧仕様用のダミー。
    /// </summary>
    /// <returns></returns>
    public static bool IsDurty(){
        return false;
    }

    /// <summary>
    /// ゲームスタート
    /// </summary>
    public static void StartGame()
    {
        CreateNewGame();
        // CreateNewGame leaves the combo streak alone, so it is cleared here.
        countContinuousBonus = 0;
        // IsPlayed only checks that this key exists; the stored value is never read.
        PlayerPrefs.SetInt (Global.PLAYERPREFS_KEY_PLAYED_GAME, 1);
    }

    /// <summary>
    /// 計測タイマー開始
    /// </summary>
    public static void StartTimer() {
        oneGameScore.playStart = DateTime.Now;
    }

    /// <summary>
    /// ゲーム終了
    /// </summary>
    public static void EndGame(bool gameClear = false)
    {
        // A playEnd above MinValue means this score was already ended; returning early keeps a
        // repeated EndGame call from saving, submitting or sending analytics twice.
        if (oneGameScore.playEnd > DateTime.MinValue)
        {
            return;
        }
			
        oneGameScore.playEnd = DateTime.Now;

        oneGameScore.gameClear = gameClear;
        // The round reached is copied into the score here because roundNum lives outside
        // oneGameScore.
        oneGameScore.roundNum = roundNum;

        AchievementManager.CheckAchievement(oneGameScore.gameClear, oneGameScore.GetScore());
        oneGameScore.lumiInGame = AchievementManager.GetGameModeLumi(oneGameScore.PackageId, oneGameScore.GameMode, oneGameScore.GameLevel, oneGameScore.SkinId);

        // Order here: achievements are checked with this game's result and Lumi is read, then the
        // game is appended to history and statistics are updated, and only after that come
        // leaderboards, the second achievement check and reward distribution.
        MargeAndSave(oneGameScore);

        UpdateStatistics(oneGameScore);
        
        var alletraCloud = AlletraCloud.Instance;
        // Leaderboards are skipped when the cloud service is not initialized. SOLO uses a
        // per-package board named from the id, e.g. package 3 gives PackHighScore_3; SINGLE_SKIN
        // uses one fixed board; other modes submit nothing.
        if(alletraCloud.IsInitialized) {
            switch (oneGameScore.GameMode)
            {
                case PlayerData.eGameMode.SOLO:
                    Trollpants.CloudOnce.Internal.UnifiedLeaderboard leaderBoard = alletraCloud.GetLeaderBoard("PackHighScore_"+oneGameScore.PackageId);
                    alletraCloud.SubmitLeaderBoards(leaderBoard.ID, oneGameScore.GetScore());
                    break;
                case PlayerData.eGameMode.SINGLE_SKIN:
                    alletraCloud.SubmitLeaderBoards(Leaderboards.SingleSkinHighScore , oneGameScore.GetScore());
                    break;
            }
        }
        AchievementManager.CheckAchievement ();
        AchievementManager.DistributeReward ();

        String prefixEvent;

        if(oneGameScore.GameMode == PlayerData.eGameMode.SOLO){
            // Enums concatenate by name, so package 3 at HARD gives events such as
            // UT_Game_Challenge_3_HARD_Clear; time is sent as whole seconds.
            prefixEvent="UT_Game_Challenge_"+oneGameScore.PackageId+"_"+oneGameScore.GameLevel;
            TotalAnalytics.CustomEvent(prefixEvent + "_Clear","clear",gameClear, TotalAnalytics.eType.Unity);
            TotalAnalytics.CustomEvent(prefixEvent + "_Score","score",oneGameScore.GetScore(), TotalAnalytics.eType.Unity);
            TotalAnalytics.CustomEvent(prefixEvent + "_Time","time",(int)GetPlayTimeSpan().TotalSeconds, TotalAnalytics.eType.Unity);
        }else if(oneGameScore.GameMode == PlayerData.eGameMode.SINGLE_SKIN){
            prefixEvent="UT_Game_Single_"+oneGameScore.SkinId;
            TotalAnalytics.CustomEvent(prefixEvent + "_Clear","clear",gameClear, TotalAnalytics.eType.Unity);
            TotalAnalytics.CustomEvent(prefixEvent + "_Score","score",oneGameScore.GetScore(), TotalAnalytics.eType.Unity);
            TotalAnalytics.CustomEvent(prefixEvent + "_Time","time",(int)GetPlayTimeSpan().TotalSeconds, TotalAnalytics.eType.Unity);
        }
        // Avatar usage is sent for every mode, including modes without a challenge or single-skin
        // event.
        TotalAnalytics.CustomEvent("UT_Game_UseAvatar","avatar","Avatar_"+PlayerData.GetSelectAvatarId(), TotalAnalytics.eType.Unity);
    }

    /// <summary>
    /// ゲームポーズ
    /// </summary>
    public static void PauseGame() {
        pauseStart = DateTime.Now;
    }
    /// <summary>
    /// ゲーム再開
    /// </summary>
    public static void ResumeGame() {
        oneGameScore.pauseTime += DateTime.Now - pauseStart;
    }

    /// <summary>
    /// 次のスキンへ
    /// </summary>
    public static void StartOrNextSkin() {
        // Adds a per-skin score entry and moves currentSkinIdx in step with it, so later score
        // calls credit the new skin.
        oneGameScore.AddNewSkin();
        currentSkinIdx++;
    }

    /// <summary>
    /// パッケージIDセット
    /// </summary>
    public static int PackageId {
        set
        {
            oneGameScore.PackageId = value;
        }
        get
        {
            return oneGameScore.PackageId;
        }
    }
    /// <summary>
    /// スキンIDセット
    /// </summary>
    public static int SkinId {
        set
        {
            oneGameScore.SkinId = value;
        }
        get
        {
            return oneGameScore.SkinId;
        }
    }

    /// <summary>
    /// ゲームモード
    /// </summary>
    public static PlayerData.eGameMode GameMode {
        set
        {
            oneGameScore.GameMode = value;
        }
        get
        {
            return oneGameScore.GameMode;
        }
    }

    /// <summary>
    /// ゲームレベル
    /// </summary>
    public static PlayerData.eGameLevel GameLevel {
        set
        {
            oneGameScore.GameLevel = value;
        }
        get
        {
            return oneGameScore.GameLevel;
        }
    }

    /// <summary>
    /// クリアフラグ
    /// </summary>
    public static bool GameClear{
        set
        {
            oneGameScore.gameClear = value;
        }
        get
        {
            return oneGameScore.gameClear;
        }
    }

    /// <summary>
    /// ラウンド数
    /// </summary>
    public static int RoundNum
    {
        // The setter accepts any value; only IncrementRoundNum holds the count at maxRound.
        set
        {
            roundNum = value;
        }
        get
        {
            return roundNum ;
        }
    }
    public static bool IsPlayed( ) {
        return PlayerPrefs.HasKey (Global.PLAYERPREFS_KEY_PLAYED_GAME);
    }
    ///<summary>
    ///スコア追加
    /// square = 四角を作ったブロックの数
    /// halfsquare = 通常得点の半分の得点
    ///</summary>
    public static int AddScore(int square, int halfsquare = 0)
    {
        // Base points are squares times the basic point plus half-squares times the half-square
        // point; only square feeds the bonus calculation, clearSquare and the per-wave maximum.
        int squarescore = square * scoreParameter.GetBasicPoint();
        int halfsquarepoint = halfsquare * scoreParameter.GetHalfSquarePoint();

        int bounuspoint = CalcBounusAndCombo(square);

        int totalget = squarescore + halfsquarepoint + bounuspoint;

        // basicScore and basicBounus are each capped at maxScore, but the returned totalget is not
        // capped.
        GetCurrentScoreDetail().basicScore += squarescore + halfsquarepoint;

        if (GetCurrentScoreDetail().basicScore >= maxScore)
        {
            GetCurrentScoreDetail().basicScore = maxScore;
        }

        if (bounuspoint > 0)
        {
            GetCurrentScoreDetail().basicBounus += bounuspoint;

            if (GetCurrentScoreDetail().basicBounus >= maxScore)
            {
                GetCurrentScoreDetail().basicBounus = maxScore;
            }

            GetCurrentScoreDetail().basicBounusCounter++;
        }

        // Tracks the largest total earned by a single AddScore call on this skin.
        if (GetCurrentScoreDetail().oneWaveMaxScore < totalget)
        {
            GetCurrentScoreDetail().oneWaveMaxScore = totalget;
        }
		
        GetCurrentScoreDetail().clearSquare += square;

        AddSquareClearNumONOneWave(square);

        return totalget;
    }

    /// <summary>
    /// ラウンド数を1進める
    /// </summary>
    public static void IncrementRoundNum()
    {
        // Stops at maxRound (99); further calls leave roundNum unchanged.
        if (roundNum < maxRound)
        {
            roundNum++;
        }
    }

    public static Bonus.Type GetCurrentBonusType()
    {
        return currentBonusType;
    }

    public static Bonus.Combo GetCurrentComboType()
    {
        return currentComboType;
    }

    /// <summary>
    /// Picks the bonus tier from the squares cleared in one call (3 Bonus, 4 SuperBonus, 5 or more
    /// UltraBonus) and the combo tier from the streak of consecutive bonus calls (2 Double, 3
    /// Triple, 4 or more Quadruple). Calls clearing 3, 4, 2 and 5 squares give streaks of 1, 2, 0
    /// and 1, so the combos are None, Double, None, None. maxComboCount keeps the longest streak.
    /// </summary>
    static int CalcBounusAndCombo(int squareNum)
    {
        currentBonusType = Bonus.Type.None;
        if (squareNum >= 5)
        {
            currentBonusType = Bonus.Type.UltraBonus;
        }
        else if (squareNum >= 4)
        {
            currentBonusType = Bonus.Type.SuperBonus;
        }
        else if (squareNum >= 3)
        {
            currentBonusType = Bonus.Type.Bonus;
        }
			

        if (currentBonusType == Bonus.Type.None)
        {
            countContinuousBonus = 0;
        }
        else
        {
            countContinuousBonus++;

            if (GetCurrentScoreDetail().maxComboCount < countContinuousBonus)
            {
                GetCurrentScoreDetail().maxComboCount = countContinuousBonus;
            }
        }
			
        if (countContinuousBonus >= 4)
        {
            currentComboType = Bonus.Combo.QuadrupleBonus;
        }
        else if (countContinuousBonus >= 3)
        {
            currentComboType = Bonus.Combo.TripleBonus;
        }
        else if (countContinuousBonus >= 2)
        {
            currentComboType = Bonus.Combo.DoubleBonus;
        }
        else
        {
            currentComboType = Bonus.Combo.None;
        }
			       
        // Both tiers are used as integer multipliers, so the result depends on their numeric enum
        // values; with basic point p, 4 squares give 4 × p × (int)SuperBonus × (int)combo.
        return squareNum * scoreParameter.GetBasicPoint() * (int)currentBonusType * (int)currentComboType;
    }

    /// <summary>
    /// スワイプの隙間の数だけスコア加算
    /// </summary>
    /// <param name="gridNum">Grid number.</param>
    public static int AddSwipeFall(int gridNum)
    {
        int getPoint =  gridNum * scoreParameter.GetSwipeFallPoint();
        GetCurrentScoreDetail().swipeFall += getPoint;

        // Points are added even for 0 grids, which adds nothing, but the counter only counts calls
        // with at least one grid.
        if (gridNum > 0)
        {
            GetCurrentScoreDetail().swipeFallCounter++;
        }

        return getPoint;
    }

    /// <summary>
    /// オールクリアボーナスのスコア加算
    /// </summary>
    public static int AddAllCrearBounus()
    {
        int getPoint = scoreParameter.GetAllClearBonusPoint();
        GetCurrentScoreDetail().allCrearBounus += getPoint;
        GetCurrentScoreDetail().allClearBounusCounter++;

        return getPoint;
    }

    /// <summary>
    /// ユニカラーボーナスのスコア加算
    /// </summary>
    public static int AddUniColorBounus()
    {
        int getPoint = scoreParameter.GetUniColorBounusPoint ();
        GetCurrentScoreDetail().uniColorBounus += getPoint;
        GetCurrentScoreDetail().uniColorBounusCounter++;

        return getPoint;
    }

    /// <summary>
    /// ゲーム中に使用したスキルのIDとその回数を記録しておく
    /// </summary>
    /// <param name="skillId">使用したスキルのID</param>
    public static void CountUpUsedSkill(int skillId){
        var useSkillCount = GetCurrentScoreDetail().useSkillCount;

        // useSkillCount is updated in place: the first use of a skill adds it with 1, and later
        // uses increment it.
        if( useSkillCount.ContainsKey(skillId) ){
            useSkillCount[skillId]++;
        }else{
            useSkillCount.Add(skillId, 1);
        }
    }

    static void AddSquareClearNumONOneWave(int squareNum)
    {
        int clearMaxSquare = GetCurrentScoreDetail().clearMaxSquareOnOneWave;
        if (clearMaxSquare < squareNum)
        {
            GetCurrentScoreDetail().clearMaxSquareOnOneWave = squareNum;
        }
    }

    static OneGameScore.ScoreDetail GetCurrentScoreDetail()
    {
        // Before the first StartOrNextSkin, currentSkinIdx is -1, which is out of range for this
        // index.
        return oneGameScore.scoreDetailEachSkin[currentSkinIdx];
    }

    public static int GetScore() {
        return oneGameScore.GetScore ();
    }
    public static TimeSpan GetPlayTimeSpan() {
        return oneGameScore.GetPlayTimeSpan();
    }


    static int GetSeq()
    {
        // The first game ever gets 1; the counter persists across sessions in PlayerPrefs.
        int seq = PlayerPrefs.GetInt("GameSeq", 0);
        seq++;
        PlayerPrefs.SetInt("GameSeq", seq);

        return seq;
    }

    public static int CurrentClearRate()
    {
        if (oneGameScore.gameClear)
        {
            return 100;
        }
        else
        {
            // Every skin entry except the one in progress counts as cleared, e.g. 3 entries out of
            // 5 skins gives 2 × 100 / 5 = 40; integer division truncates, so 2 of 3 gives 66.
            int clearSkinNum = oneGameScore.scoreDetailEachSkin.Count - 1;
            int skinNum = GetSkinCount(PackageId, GameLevel);
            return (clearSkinNum * 100) / skinNum;
        }
    }

    public static int GetSkinCount(int packageId, PlayerData.eGameLevel gameLevel)
    {
        PackageMaster.Package package = PackageManager.GetPackage(packageId);

        switch (gameLevel)
        {
            case PlayerData.eGameLevel.EASY:
                return package.EasySkinIdList.Count;
            case PlayerData.eGameLevel.NORMAL:
                return package.NormalSkinIdList.Count;
            case PlayerData.eGameLevel.HARD:
                return package.HardSkinIdList.Count;
        }
        // Levels not listed above fall back to the hard list.
        return package.HardSkinIdList.Count;
    }

    public static int CurrentClearSkinNum()
    {
        int skinNum = GetSkinCount(PackageId, GameLevel);

		// Counts the same way as CurrentClearRate: all entries but the one in progress, or the
		// full skin count once the game is cleared.
		if(!oneGameScore.gameClear){			
            return oneGameScore.scoreDetailEachSkin.Count - 1;
        }else{
        	return skinNum;
		}
    }

    public static int GetCurrentLumiCount()
    {
        return oneGameScore.lumiInGame;
    }

    static IList<OneGameScore> Load()
    {
        return FileSaver.Load<List<OneGameScore>>(Global.GameLogPath);
    }

    static bool Save(List<OneGameScore> scoreList)
    {
        String data = null;

        // On a successful write, the serialized text returned by FileSaver is mirrored into
        // CloudVariables.GameHistory and pushed to cloud storage; on failure neither happens.
        if (FileSaver.Save(Global.GameLogPath, scoreList, out data))
        {
            CloudVariables.GameHistory = data;
            AlletraCloud.Instance.SaveToClousStorage();
            return true;
        }
        return false;
    }

    static bool MargeAndSave(OneGameScore score)
    {
        IList<OneGameScore> _list;
        // Without a history file the list starts empty.
        if (System.IO.File.Exists(Global.GameLogPath))
        {
            _list = Load();
        }
        else
        {
            _list = new List<OneGameScore>();
        }

        _list.Add(score);

        // Keeps the 20 entries with the highest sequence numbers, which are the latest games; with
        // 20 stored plus the new one, the lowest sequence is dropped.
        List<OneGameScore> _newList = _list.Select(c => c).OrderByDescending(c => c.sequence).Take(20).ToList();
        string data = null;
        // Mirrors to the cloud the same way Save does.
        if (FileSaver.Save(Global.GameLogPath, _newList, out data))
        {
            CloudVariables.GameHistory = data;
            AlletraCloud.Instance.SaveToClousStorage();
            return true;
        }
        return false;
    }

    public static StatisticsDataAccess GetStatisticsDataAccess()
    {
        if (statisticsDataAccessObject == null)
        {
            statisticsDataAccessObject = new StatisticsDataAccess(statistics);
		}
		return statisticsDataAccessObject;
    }

    static bool UpdateStatistics(OneGameScore lastScore)
    {
        return statistics.Update( lastScore );
    }

    static bool RefreshStatistics()
    {
        return statistics.Refresh();
    }

    /// <summary>
    /// A static method hiding the inherited ToString; output reads GameInfomationManager: skinIdx:0
    /// followed by the score and statistics strings.
    /// </summary>
    public new static string ToString()
    {
        string sScore = oneGameScore != null ? oneGameScore.ToString() : "null";
        string sStat = statistics != null ? statistics.ToString() : "null";
        return string.Format("GameInfomationManager: skinIdx:{0} {1} {2}", currentSkinIdx, sScore, sStat);
    }
}
