/*
 * Tracks which achievements the player has earned and seen, and works out the rewards tied to
 * them. The achievement and reward tables come from asset bundles, and the per-achievement flags
 * come from a local file. Either CheckAchievement overload compares current game statistics with
 * each unearned condition. SetAchieve sets the local flag, unlocks the matching cloud achievement
 * and adds the id to a list of achievements earned in the current run. Other callers then read
 * that list to show results or hand out rewards through DistributeReward, and SaveState writes the
 * flags to disk and then to cloud storage.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

// 実績機能を管理するクラス
public static class AchievementManager
{
	[System.Serializable]
	public class AchievementState
	{
		private int		version;
		/// <summary>
		/// Keyed by achievement id. An id with no entry counts as neither achieved nor confirmed,
		/// so the table only needs entries for achievements that have been touched.
		/// </summary>
		public	Dictionary<int/*achievement_id*/, State>	tbl;
		
		public AchievementState()
		{
			tbl = new Dictionary<int, State>();
		}
		
		[System.Serializable]
		public class State
		{
			public	bool	isAchieved;
			public	bool	isConfirmed;
			
			public State()
			{
				isAchieved	= false;
				isConfirmed	= false;
			}
		}
	}

	// 実績テーブル
	private static	AchievementMaster				master;
	// 報酬テーブル
	private static	RewardMaster					rewardMaster;
	// ローカルのステータスデータ
	private static	AchievementState				state;

	/// <summary>
	/// Must run before any query or check, since nearly every method dereferences master or
	/// rewardMaster. Every path returns true, even when a table is null. A null achievement table
	/// only skips loading the reward table.
	/// </summary>
	public static bool InitializeAssetBundle()
	{
		// 実績データのロード
		master	= AssetBundleResouces.GetAchievementMaster();
		if( null == master ){ return true; }

		rewardMaster	= AssetBundleResouces.GetRewardMaster();
		if( null == rewardMaster ){ return true; }
		return true;
	}
	
	/// <summary>
	/// Must run before any method that reads state. Otherwise the static state table is still null
	/// and those lookups throw.
	/// </summary>
	public static bool InitializeLocalData()
	{
		// ローカルのステータスデータの読み込み
		LoadState();
		return true;
	}

	// 端末のファイル、クラウドのデータを保存
	public static void SaveState()
	{
		// FileSaver fills this with the serialized text it wrote, and the same text becomes the
		// cloud copy, so local and cloud data match.
		string	rawText;
		// 端末に保存
		// 実績情報の保存パスは実績状態を反映させるので、すべてのユーザで同じパスを利用する
		if( FileSaver.Save<AchievementState>( Global.AchievementStatePath, state, out rawText ) ){
			// クラウドに保存する文字列を登録
			Trollpants.CloudOnce.CloudVariables.AchievementState	= rawText;
	        // クラウドに保存を要求
			SingletonMonoBehaviour<AlletraCloud>.Instance.SaveToClousStorage();
		}
	}

	// 端末内のファイルからロード
	private static void LoadState()
	{
		// A missing or unreadable file yields null. In that case a fresh empty table is used, so
		// every achievement starts as unachieved and unconfirmed.
		state = FileSaver.Load<AchievementState>( Global.AchievementStatePath );
		if( null == state ){
			state = new AchievementState();
		}
	}

	// 達成の、ID配列を初期化する。
	private	static void ResetUpdateList()
	{
		// Called only at the start of the CheckAchievement(bool, int) pass. The parameterless pass
		// adds to whatever the list already holds.
		lastAchivedIdList.Clear();
	}

	
	
	// 未達成の実績のみを取得する
	public static List<AchievementMaster.AchievementConditionTable> GetNoAchievedAchievement()
	{
		// The result is not in master order. It lists conditions that have a state entry but are
		// not achieved first, then conditions with no state entry at all, each group in master
		// order. GetNextChallengeIdList sorts this list with a stable OrderBy, so ties keep this
		// grouping.
		List<AchievementMaster.AchievementConditionTable>	tbl	= new List<AchievementMaster.AchievementConditionTable>();
		// ロード済みのデータ
		tbl.AddRange( master.GetConditionList().Where( c => ( state.tbl.ContainsKey( c.AchievementId ) && state.tbl[ c.AchievementId ].isAchieved == false ) ).ToList() );
		// 未ロードのデータ
		tbl.AddRange( master.GetConditionList().Where( c => ( state.tbl.ContainsKey( c.AchievementId ) == false ) ).ToList() );
		return tbl;
	}

	/// <summary>
	/// Same two-group ordering as the overload without a category, limited to conditions whose
	/// Category equals the argument. Every CheckAchievement* helper starts from this list, so an
	/// achievement that is already earned is never evaluated again.
	/// </summary>
	public static List<AchievementMaster.AchievementConditionTable> GetNoAchievedAchievement( AchievementMaster.eCategory category )
	{
		List<AchievementMaster.AchievementConditionTable>	tbl	= new List<AchievementMaster.AchievementConditionTable>();
		// ロード済みのデータ
		tbl.AddRange( master.GetConditionList().Where( c => ( state.tbl.ContainsKey( c.AchievementId ) && state.tbl[ c.AchievementId ].isAchieved == false && c.Category == category ) ).ToList() );
		// 未ロードのデータ
		tbl.AddRange( master.GetConditionList().Where( c => ( state.tbl.ContainsKey( c.AchievementId ) == false && c.Category == category ) ).ToList() );
		return tbl;
	}
	
	// 達成した実績のみを取得する
	public static List<AchievementMaster.AchievementConditionTable> GetAchievedAchievement()
	{
		// An achievement counts here only if it has a state entry with isAchieved set. Ids with no
		// entry are left out.
		List<AchievementMaster.AchievementConditionTable>	achievementList	= master.GetConditionList();
		return achievementList.Where( c => ( state.tbl.ContainsKey( c.AchievementId ) && true == state.tbl[ c.AchievementId ].isAchieved ) ).ToList();
	}
	
	// 実績を確認済みでない実績を取得
	public static List<AchievementMaster.AchievementConditionTable> GetNoConfirmedAchievement()
	{
		List<AchievementMaster.AchievementConditionTable>	achievementList	= master.GetConditionList();
		// Returns achievements that are earned but whose isConfirmed flag is still false.
		// SetConfirm clears them from this list one id at a time.
		return achievementList.Where( c => ( state.tbl.ContainsKey( c.AchievementId ) && IsAchieved( c.AchievementId ) && false == state.tbl[ c.AchievementId ].isConfirmed ) ).ToList();
	}

	// ルミ上限値
	public static int GetMaxLumiCount()
	{
		// Sums the Param of every Lumi reward over every condition, earned or not. For example,
		// two conditions granting Lumi 50 and Lumi 100 plus an Avatar reward give 150.
		List<AchievementMaster.AchievementConditionTable>	achievementList = master.GetConditionList();
		return achievementList.SelectMany( c => rewardMaster.GetRewardListByIdList( c.RewardIdList ) )
								.Where( c => c.Type == RewardMaster.eRewardType.Lumi )
								.Sum( r => r.Param );
	}

	// 現在のルミ獲得量
	public static int GetCurrentLumiCount()
	{
		// Same sum as GetMaxLumiCount, but only over earned achievements, so it ranges from 0 up
		// to that maximum.
		List<AchievementMaster.AchievementConditionTable>	achievementList = GetAchievedAchievement();
		return achievementList.SelectMany( c => rewardMaster.GetRewardListByIdList( c.RewardIdList ) )
								.Where( c => c.Type == RewardMaster.eRewardType.Lumi )
								.Sum( r => r.Param );
	}
	
	// 今回獲得したルミの量
	public static int GetLastGameLumiCount()
	{
		// Distinct means an id recorded more than once in this run adds its Lumi only once. For
		// example, ids [7, 7] with a Lumi 30 reward return 30.
		return lastAchivedIdList.Distinct().SelectMany( c => rewardMaster.GetRewardListByIdList( master.GetCondition( c ).RewardIdList ) )
								.Where( c => c.Type == RewardMaster.eRewardType.Lumi ).Sum( r => r.Param );
	}

	// 今回開いたアバターの数
	public static int GetLastGameAvatarCount()
	{
		// Counts Avatar reward entries rather than summing their Param. An achievement granting
		// two avatars adds 2.
		return lastAchivedIdList.Distinct().SelectMany( c => rewardMaster.GetRewardListByIdList( master.GetCondition( c ).RewardIdList ) )
								.Where( c => c.Type == RewardMaster.eRewardType.Avatar ).Count();
	}
	
	// 今回開いたスキンの数
	public static int GetLastGameSkinCount()
	{
		// Counts Skin reward entries for the distinct ids earned in this run, in the same way as
		// the avatar count.
		return lastAchivedIdList.Distinct().SelectMany( c => rewardMaster.GetRewardListByIdList( master.GetCondition( c ).RewardIdList ) )
								.Where( c => c.Type == RewardMaster.eRewardType.Skin ).Count();
	}

    // ソートされた全実績IDを返す
    public static List<int> GetSortedAllAchievement()
    {
        List<AchievementMaster.AchievementConditionTable> achievementList = master.GetConditionList();
        // Ids come back in ascending ViewOrder. Conditions with equal ViewOrder keep their
        // master-list order.
        return achievementList.OrderBy(c => c.ViewOrder).Select(c => c.AchievementId).ToList();
    }

	
	// 実績を達成させる
	public static void SetAchieve( int achievementId )
	{
		if(state.tbl.ContainsKey(achievementId) == false ){
			// Creates the entry on first achievement, so SetAchieve works for ids that were never
			// loaded from the file.
			state.tbl[ achievementId ] = new AchievementState.State();
		}
		// Only memory changes here. The CheckAchievement passes call SaveState once after all
		// checks to persist it.
		state.tbl[ achievementId ].isAchieved = true;

		// 今回の達成リストに登録
		lastAchivedIdList.Add( achievementId );

		// クラウドの実績達成
		System.Type	cloudType	= typeof( Trollpants.CloudOnce.Achievements );
		// The cloud achievement is found by property name. For example, id 12 looks up a public
		// static property named AchievementId_12, ignoring case.
		System.Reflection.PropertyInfo	info  =  cloudType.GetProperty( "AchievementId_" + achievementId, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.IgnoreCase );
		// With no matching property, the local flag and run list are still updated and only the
		// cloud unlock is skipped.
		if( null != info ){
			SingletonMonoBehaviour<AlletraCloud>.Instance.UnlockAchievement( info.GetValue( cloudType, null ) as Trollpants.CloudOnce.Internal.UnifiedAchievement );
		}

	}

	// 実績を確認済みにする
	public static void SetConfirm( int achievementId )
	{
		// An id with no state entry is ignored, so only achievements that have been recorded can
		// be confirmed.
		if(state.tbl.ContainsKey(achievementId) == false ){ return; }
		state.tbl[ achievementId ].isConfirmed = true;
		// Unlike SetAchieve, confirming saves right away, both locally and to the cloud.
		SaveState();
	}
	
	// 指定したIDの実績が達成しているか
	public static bool IsAchieved( int achievementId )
	{
		// Short-circuits on the missing key, so an unknown id returns false instead of throwing.
		return state.tbl.ContainsKey(achievementId) && state.tbl[ achievementId ].isAchieved;
	}
	
	// 指定したIDの実績が確認をしているか
	public static bool IsConfirmed( int achievementId )
	{
		return state.tbl.ContainsKey(achievementId) && state.tbl[ achievementId ].isConfirmed;
	}
	
	// アイコンの名前を返す
	public static string GetIconName( int achievementId )
	{
		// Find returns null when no condition has this id, which is mapped to an empty string
		// below. GetTitle and GetDescription use the same lookup.
		AchievementMaster.AchievementConditionTable	condition	= master.GetConditionList().Find( c => { return c.AchievementId == achievementId; } );
		if( null == condition ) { return string.Empty; }
		return condition.IconFileName;
	}
	
	// 指定した実績のタイトル
	public static string GetTitle( int achievementId )
	{
		AchievementMaster.AchievementConditionTable	condition	= master.GetConditionList().Find( c => { return c.AchievementId == achievementId; } );
		if( null == condition ) { return string.Empty; }
		return condition.Title;
	}
	
	// 指定した実績の説明文
	public static string GetDescription( int achievementId )
	{
		AchievementMaster.AchievementConditionTable	condition	= master.GetConditionList().Find( c => { return c.AchievementId == achievementId; } );
		if( null == condition ) { return string.Empty; }
		return condition.Description;
	}
	
	// 指定した実績で獲得した報酬
	public static List<RewardMaster.Reward> GetRewardList( int achievementId )
	{
		AchievementMaster.AchievementConditionTable	condition	= master.GetConditionList().Find( c => { return c.AchievementId == achievementId; } );
		// Returns null rather than an empty list for an unknown id. Callers need a null check
		// before using the result.
		if( null == condition ) { return null; }
		// Each reward id is resolved through the reward table, and the results are sorted by the
		// numeric value of their reward type.
		return condition.RewardIdList
						.Select( c => rewardMaster.GetReward( c ) )
						.OrderBy( c => c.Type ).ToList();
	}

	public static string GetAchievementDescByRewardParamAndType( int param, RewardMaster.eRewardType type )
	{
		// Matches the first reward with both this type and this Param. For example, an Avatar
		// reward with Param 5 is found by (5, Avatar).
		RewardMaster.Reward	reward	= rewardMaster.RewardList.FirstOrDefault( r => { return ( r.Type == type ) && ( r.Param == param ); } );
		// Returns null if no reward matches. It also returns null if no achievement grants the
		// matched reward, through FirstOrDefault below.
		if( null == reward ){ return null; }
		// Gives the description of the first achievement in master order that grants this reward.
		return master.GetConditionList().Where( a => a.RewardIdList.Contains( reward.Id ) ).Select( a => a.Description ).FirstOrDefault();
	}

	public static int GetGameModeLumi( int packageId, PlayerData.eGameMode mode, PlayerData.eGameLevel level, int skinId )
	{

		List<List<int>>	rewardRank;
		// SOLO results are filtered by package, mode and level. Every other mode is filtered only
		// by skin and mode, so packageId and level are ignored there and skinId is ignored for
		// SOLO.
		if( mode == PlayerData.eGameMode.SOLO ){
			rewardRank	= GetAchievedAchievement().Where( a => ( ( a.PackageId == packageId ) &&
			                                                    ( a.Mode == mode ) && ( a.Level == level )  ) ).Select( a => a.RewardIdList ).ToList();
		}else {
			rewardRank	= GetAchievedAchievement().Where( a => ( ( a.SkinId == skinId ) &&
			                                                    ( a.Mode == mode ) ) ).Select( a => a.RewardIdList ).ToList();
		}
		
		// Only earned achievements count, and only their Lumi rewards are summed.
		return rewardRank.SelectMany( r => rewardMaster.GetRewardListByIdList( r ) )
						.Where( r => r.Type == RewardMaster.eRewardType.Lumi )
			// それぞれのランクの報酬
			.Sum( r => r.Param );
	}

	
	// GameModeの実績データがあるすべてのPackageが獲得出来るルミの量を算出
	public static int GetTotalPackageLumi( int packageId )
	{
		// Counts every SOLO, mode-bound condition for the package whether or not it is earned,
		// which gives the most Lumi the package can yield.
		List<List<int>>	list	=master.GetConditionList().Where( c => ( c.PackageId == packageId ) && ( true == c.UseMode ) && ( PlayerData.eGameMode.SOLO == c.Mode ) )
			.Select( c => c.RewardIdList ).ToList();
		
		return list.SelectMany( r => rewardMaster.GetRewardListByIdList( r ) )
				.Where( r => r.Type == RewardMaster.eRewardType.Lumi )
				.Sum( r => r.Param );
	}
	
	// 次回のチャレンジIDを指定個数返す
	public static List<int> GetNextChallengeIdList()
	{
		// Takes at most 10 ids, smallest PriorityNext first. Fewer come back when fewer
		// achievements remain.
		return GetNoAchievedAchievement().OrderBy( a => a.PriorityNext ).Take( 10 ).Select( a => a.AchievementId ).ToList();
	}

	public static bool IsSkinIdInReward( int skinId )
	{
		List<RewardMaster.Reward>	rewardList	= rewardMaster.RewardList;
		// Checks every Skin reward in the reward table, not just earned ones, so it reports
		// whether a skin can be obtained through an achievement at all.
		return rewardList.Where( r => r.Type == RewardMaster.eRewardType.Skin ).Select( r => r.Param ).Contains( skinId );
	}
	
	// 総プレイ時間
	private static void CheckAchievementPlayTime( System.TimeSpan span )
	{
		foreach( AchievementMaster.AchievementConditionTable condition in GetNoAchievedAchievement( AchievementMaster.eCategory.総プレイ時間 ) ){
			// 達成?
			if( System.TimeSpan.FromSeconds( condition.Value ) <= span ){
				SetAchieve( condition.AchievementId );
				continue;
			}
		}
	}

	// 累計獲得スコア
	private static void CheckAchievementScore( long sumScore )
	{
		List<AchievementMaster.AchievementConditionTable>	achievementList = GetNoAchievedAchievement( AchievementMaster.eCategory.累計獲得スコア );
		// Only counts conditions that are not tied to a level, mode or package (PackageId 0 or
		// below). Bound score conditions belong to the mode-specific checks.
		foreach( AchievementMaster.AchievementConditionTable condition in achievementList.Where( c => ( c.UseLevel == false && c.UseMode == false && c.PackageId <= 0 ) ) ){
			if( condition.Value <= sumScore ){
				SetAchieve( condition.AchievementId );
				continue;
			}
		}
	}

	// 獲得スコア(チャレンジモード)
	private static void CheckAchievementChallengeModeScore( int packageId, PlayerData.eGameMode mode, PlayerData.eGameLevel level, int score ) 
	{
		// 条件が違う場合は何もしない
		if( false == ( ( mode == PlayerData.eGameMode.SOLO ) ) ){ return; }
		
		List<AchievementMaster.AchievementConditionTable>   achievementList = GetNoAchievedAchievement( AchievementMaster.eCategory.獲得スコア );
		// A condition must use both level and mode and match each of them, and its package must
		// match exactly. Score conditions without these bindings never match here.
		foreach( AchievementMaster.AchievementConditionTable condition in achievementList.Where( c => ( ( c.UseLevel && c.Level == level ) &&
		                                                                                    ( c.UseMode && c.Mode == mode ) &&
		                                                                                    ( c.PackageId == packageId ) ) ) ){
			if( condition.Value <= score ){
				SetAchieve( condition.AchievementId );
				continue;
			}
		}
	}

	// 獲得スコア(一枚絵モード)
	private static void CheckAchievementSingleSkinModeScore( int skinId, PlayerData.eGameMode mode, int score )
	{
		// 条件が違う場合は何もしない
		if( false == ( ( mode == PlayerData.eGameMode.SINGLE_SKIN ) ) ){ return; }

		List<AchievementMaster.AchievementConditionTable>   achievementList = GetNoAchievedAchievement( AchievementMaster.eCategory.獲得スコア );
		// Matches mode-bound conditions for this exact skin. Level and package are not checked.
		foreach( AchievementMaster.AchievementConditionTable condition in achievementList.Where( c => ( ( c.UseMode && c.Mode == mode ) && ( c.SkinId == skinId ) ) ) ){
			if( condition.Value <= score ){
				SetAchieve( condition.AchievementId );
				continue;
			}
		}
	}

	// Lumi
	private static void CheckAchievementLumi( int lumiNum )
	{
		foreach( AchievementMaster.AchievementConditionTable condition in GetNoAchievedAchievement( AchievementMaster.eCategory.Lumi獲得数 ) ){
			// 達成？
			if( condition.Value <= lumiNum ){
				SetAchieve( condition.AchievementId );
				continue;
			}
		}
	}

	// 総プレイ回数
	private static void CheckAchievementPlayNum( PlayerData.eGameMode mode, int playNum )
	{
		// ツマミモードと、1枚絵モード意外は何もしない
		if( false == ( ( mode == PlayerData.eGameMode.SOLO ) || ( mode == PlayerData.eGameMode.SINGLE_SKIN ) ) ){ return; }

		// playNum is the play count for the current mode only, so SOLO and SINGLE_SKIN thresholds
		// are compared against separate counters.
		foreach( AchievementMaster.AchievementConditionTable condition in GetNoAchievedAchievement( AchievementMaster.eCategory.総プレイ回数 )
		                    .Where( c => ( ( c.Mode == mode ) && c.UseMode ) ) ){
			// 達成？
			if( condition.Value <= playNum ){
				SetAchieve( condition.AchievementId );
				continue;
			}
		}
	}

	// アバタ獲得数
	public static void CheckAchievementAvatarNum()
	{
		// Compares the number of avatars owned against every unearned avatar-count threshold, so
		// several thresholds can be met at once.
		int avatarNum = AvatarManager.HasAvatarNum();
		foreach( AchievementMaster.AchievementConditionTable condition in GetNoAchievedAchievement( AchievementMaster.eCategory.アバタ獲得数 ) ){
			// 達成?
			if( condition.Value <= avatarNum ){
				SetAchieve( condition.AchievementId );
				continue;
			}
		}
	}

	// アバタレベル
	private static void CheckAchievementAvatarLevel( int avatarId )
	{
		PlayerData.AvatarStatus	status	= PlayerData.GetAvatarStatus( avatarId );
		// An avatar with no status counts as level 0, so only conditions with a Value of 0 or less
		// can be met for it.
		int	avatarLevel	= ( status == null ) ? 0 : status.Level;
		foreach( AchievementMaster.AchievementConditionTable condition in GetNoAchievedAchievement( AchievementMaster.eCategory.アバタレベル )
		                                                                       .Where( c => ( c.AvatarId == avatarId ) ) ){
			// 達成？
			if( condition.Value <= avatarLevel ){
				SetAchieve( condition.AchievementId );
				continue;
			}
		}
	}
	
	// 消したsquare累計数
	private static void CheckAchievementSquareNum( long squareNum )
	{
		foreach( AchievementMaster.AchievementConditionTable condition in GetNoAchievedAchievement( AchievementMaster.eCategory.消したsquare累計数 ) ){
			// 達成？
			if( condition.Value <= squareNum ){
				SetAchieve( condition.AchievementId );
				continue;
			}
		}
	}

	// 獲得出来たスコア(タイムライン:１回)
	private static void CheckAchievementTimeLineScore( int timeLineScore )
	{
		foreach( AchievementMaster.AchievementConditionTable condition in GetNoAchievedAchievement( AchievementMaster.eCategory.タイムライン1回で獲得したスコア ) ){
			// 達成？
			if( condition.Value <= timeLineScore ){
				SetAchieve( condition.AchievementId );
				continue;
			}
		}
	}

	// 流れたブロックの数=消したブロックの数(タイムライン:１回)
	private static void CheckAchievementTimeLineBlockNum( long timeLineBlockNum )
	{
		foreach( AchievementMaster.AchievementConditionTable condition in GetNoAchievedAchievement( AchievementMaster.eCategory.タイムライン1回で消したブロック数 ) ){
			// 達成？
			if( condition.Value <= timeLineBlockNum ){
				SetAchieve( condition.AchievementId );
				continue;
			}
		}
	}

	// 全消し ON/OFF 累計
	private static void CheckAchievementAllClearTimes( long num )
	{
		foreach( AchievementMaster.AchievementConditionTable condition in GetNoAchievedAchievement( AchievementMaster.eCategory.全消しした累計回数 ) ){
			// 達成？
			if( condition.Value <= num ){
				SetAchieve( condition.AchievementId );
				continue;
			}
		}
	}

	// 単色消し ON/OFF 累計
	private static void CheckAchievementUniColorClearTimes( long num )
	{
		foreach( AchievementMaster.AchievementConditionTable condition in GetNoAchievedAchievement( AchievementMaster.eCategory.単色消しした累計回数 ) ){
			// 達成？
			if( condition.Value <= num ){
				SetAchieve( condition.AchievementId );
				continue;
			}
		}
	}
	
	// スキル発動 累計回数
	private static void CheckAchievementSkillUseTimes( long num )
	{
		foreach( AchievementMaster.AchievementConditionTable condition in GetNoAchievedAchievement( AchievementMaster.eCategory.スキル発動の累計回数 ) ){
			// 達成？
			if( condition.Value <= num ){
				SetAchieve( condition.AchievementId );
				continue;
			}
		}
	}
	
	// レベルクリア
	private static void CheckAchievementLevelClear( bool isGameClear, int packageId, PlayerData.eGameMode mode, PlayerData.eGameLevel level )
	{
		// 条件が違う場合は何もしない
		if( false == ( isGameClear && ( mode == PlayerData.eGameMode.SOLO ) ) ){ return; }

		// Find stops at the first match, so one clear earns at most one level-clear achievement.
		AchievementMaster.AchievementConditionTable	condition	= GetNoAchievedAchievement( AchievementMaster.eCategory.レベルクリア ).Find( c => ( ( c.UseLevel && c.Level == level ) &&
		                                                                                                                 ( c.UseMode && c.Mode == mode ) &&
		                                                                                                                 ( c.PackageId == packageId ) ) );
		if( null != condition ){
			SetAchieve( condition.AchievementId );
		}

		// もしクリアしたレベルがアンロックしたレベルの次のレベルであればアンロックしたレベルを更新
		if( PackageStateManager.GetUnLockLevel( packageId ) == level ){ PackageStateManager.UnLockLevel( packageId ); }
	}

	// スキンクリア
	private static void CheckAchievementSkinClear( int packageId, PlayerData.eGameMode mode, PlayerData.eGameLevel level )
	{
		// 現在の状態で挑戦可能なSkinのリストを取得
		int	clearableSkinNum	= GameInfomationManager.GetStatisticsDataAccess()
			.BestClearSkinNo( packageId, mode, level, -1 );
		// BestClearSkinNo is treated as a count of the package's skins, taken from the start of
		// this list. For example, a count of 3 with 5 skins makes the first 3 skin ids clearable.
		List<int>	skinIdList	= PackageManager.GetPackageAllSkinId( packageId );
		List<int>	clearableSkinIdList	= new List<int>();
		// Clamps the count so indexing cannot go past the list. A count of zero or less leaves the
		// list empty and earns nothing.
		if( clearableSkinNum >= skinIdList.Count ){
			clearableSkinNum	= skinIdList.Count;
		}
		for( int i = 0 ; i < clearableSkinNum ; i++ ){
			clearableSkinIdList.Add( skinIdList[ i ] );
		}

		// 報酬対象になっているすべての実績で、チェックを行う
		List<AchievementMaster.AchievementConditionTable>   achievementList = GetNoAchievedAchievement( AchievementMaster.eCategory.スキンクリア );
		// Every unearned skin-clear achievement is compared with the clearable skins of this
		// package, matched by skin id alone.
		for( int i = 0 ; i < achievementList.Count ; i++ ){
			for( int j = 0 ; j < clearableSkinIdList.Count ; j++ ){
				// スキンの登録対象が含まれていれば、達成を登録
				if( achievementList[ i ].SkinId == clearableSkinIdList[ j ] ){
					SetAchieve( achievementList[ i ].AchievementId );
				}
			}
		}
	}

	// 今回のゲーム結果を引数で受け取るバージョン
	public static void CheckAchievement( bool gameClear, int score )
	{
		// Clears the run list first, so after this pass it holds only what this result earned.
		ResetUpdateList();

		// スコア系
		CheckAchievementChallengeModeScore( GameInfomationManager.PackageId, GameInfomationManager.GameMode, GameInfomationManager.GameLevel, score );
		// Each score check returns early unless the game mode fits it, so at most one of these two
		// does anything for a given game.
		CheckAchievementSingleSkinModeScore( GameInfomationManager.SkinId, GameInfomationManager.GameMode, score );

		// レベルのスキンクリア
		CheckAchievementLevelClear( gameClear, GameInfomationManager.PackageId, GameInfomationManager.GameMode, GameInfomationManager.GameLevel );

		// 保存処理
		SaveState();
	}

	// 現在獲得状態の全データを使用する引数なしバージョン
	public static void CheckAchievement()
	{
		// Unlike the overload with arguments, this pass does not reset the run list. Achievements
		// earned here are added to those from the last reset.
		StatisticsDataAccess    statisticsData  = GameInfomationManager.GetStatisticsDataAccess();

		CheckAchievementPlayTime( statisticsData.GetPlayTimeSpanAll() );			// プレイ時間
		CheckAchievementScore( statisticsData.GetSumScoreAll() );					// 総獲得数
		CheckAchievementLumi( statisticsData.GetAllLumi() );						// 総ルミ獲得数
		CheckAchievementPlayNum( GameInfomationManager.GameMode, statisticsData.GetPlayTimes( GameInfomationManager.GameMode ) );	// 総挑戦回数
		CheckAchievementAvatarLevel( PlayerData.GetSelectAvatarId() );						// アバター特定レベル
		CheckAchievementSquareNum( statisticsData.GetClearSquare() );				// 総消したsquare
		CheckAchievementTimeLineScore( statisticsData.GetOneWaveMaxScore() );
		CheckAchievementTimeLineBlockNum( statisticsData.GetClearSquareMax() );
		CheckAchievementAllClearTimes( statisticsData.GetAllClearBounusCount() );
		CheckAchievementUniColorClearTimes( statisticsData.GetUniColorBounusCount() );
		CheckAchievementSkillUseTimes( statisticsData.GetUseSkillCount() );
		
		// Packageのスキンクリア
		CheckAchievementSkinClear( GameInfomationManager.PackageId, GameInfomationManager.GameMode, GameInfomationManager.GameLevel );

		// 保存処理
		SaveState();
	}
	
	// 報酬を付与する
	public static void DistributeReward()
	{
		// Walks the run list as stored, without the Distinct the GetLastGame counts apply. Each
		// entry must resolve to a condition and each reward id to a reward, because both are
		// dereferenced.
		for( int i = 0; i < lastAchivedIdList.Count; i++ )
		{
			AchievementMaster.AchievementConditionTable condition = master.GetCondition( lastAchivedIdList[ i ] );
			for( int j = 0; j < condition.RewardIdList.Count; j++ )
			{
				RewardMaster.Reward	reward			= rewardMaster.GetReward( condition.RewardIdList[ j ] );
				switch( reward.Type )
				{
				case RewardMaster.eRewardType.Lumi:
					// Lumi獲得処理はDate.csで行う
					continue;
				case RewardMaster.eRewardType.Avatar:
					AvatarMaster.Avatar	avatar	= AvatarManager.GetAvatar( reward.Param );
					// The avatar is registered at its minimum level. Param is used as the avatar
					// id.
					PlayerData.RegisterAvatar( avatar.AvatarId, avatar.MinLevel, 0, true );
					continue;
				case RewardMaster.eRewardType.Skin:
					// For skin rewards, Param is the skin id to unlock.
					SkinManager.SetUnlocked( reward.Param );
					continue;
				}
			}
		}
	}

	// 今回の達成条件を返す
	public static List<AchievementMaster.AchievementConditionTable> GetLastAchivedIdList()
	{
		List<AchievementMaster.AchievementConditionTable>	cond	= new List<AchievementMaster.AchievementConditionTable>();
		// Conditions come back in the order they were earned during the run, one per list entry,
		// with no deduplication.
		for( int i = 0 ; i < lastAchivedIdList.Count; i++ ){
			cond.Add( master.GetCondition( lastAchivedIdList[ i ] ) );
		}
		return cond;
	}
	
	// 指定したIDの報酬を返す
	public static RewardMaster.Reward GetReward( int rewardId )
	{
		return rewardMaster.GetReward( rewardId );
	}

	// 当該回にて達成した実績IDリスト
	static private List<int> lastAchivedIdList	= new List<int>();
}
