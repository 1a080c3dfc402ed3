/*
 * Project-specific CloudOnce identifiers: cloud-saved variables, leaderboards and achievements,
 * each created once in a static initializer with a string key. The variable properties read and
 * write the wrapped Value directly, so callers never handle the Cloud* objects themselves. The
 * string variables default to empty and the update time to DateTime.MinValue. Each leaderboard and
 * achievement property name equals its ID string.
 */
using System;
using Trollpants.CloudOnce.CloudPrefs;
using Trollpants.CloudOnce.Internal;

// CloudOnce がプロジェクト用に生成するクラス（クラウド変数、リーダーボード、実績のID）
// AlletraCloud / AchievementManager は Leaderboards と Achievements のプロパティを名前でリフレクション検索する
// 盤面や実績が増えたら、下のプロパティを一行ずつ追加する（盤面ID: 1, 2 / 実績ID: 1..8）
namespace Trollpants.CloudOnce
{
	/// <summary>
	/// クラウド変数（クラウドセーブの対象）
	/// </summary>
	public static class CloudVariables
	{
		/// <summary>
		/// The first argument is the key a value is saved under. Renaming it would leave data saved
		/// under the old key unread.
		/// </summary>
		static readonly CloudString playerData			= new CloudString("PlayerData", string.Empty);
		static readonly CloudString gameHistory			= new CloudString("GameHistory", string.Empty);
		static readonly CloudString gameStatistics		= new CloudString("GameStatistics", string.Empty);
		static readonly CloudString packageState		= new CloudString("PackageState", string.Empty);
		static readonly CloudString downloadVersion		= new CloudString("DownloadVersion", string.Empty);
		static readonly CloudString purchasedPackage	= new CloudString("PurchasedPackage", string.Empty);
		static readonly CloudString achievementState	= new CloudString("AchievementState", string.Empty);
		static readonly CloudString skinState			= new CloudString("SkinState", string.Empty);
		static readonly CloudString playerSettings		= new CloudString("PlayerSettings", string.Empty);
		/// <summary>
		/// DateTime.MinValue is the default and is earlier than any real time, so any recorded
		/// update compares as later.
		/// </summary>
		static readonly CloudDateTime updateDateTime	= new CloudDateTime("UpdateDateTime", DateTime.MinValue);

		/// <summary>
		/// Each property is a pass-through. Reading returns its wrapper's Value, and assigning sets
		/// that Value.
		/// </summary>
		public static string PlayerData			{ get { return playerData.Value; }			set { playerData.Value = value; } }
		public static string GameHistory		{ get { return gameHistory.Value; }			set { gameHistory.Value = value; } }
		public static string GameStatistics		{ get { return gameStatistics.Value; }		set { gameStatistics.Value = value; } }
		public static string PackageState		{ get { return packageState.Value; }		set { packageState.Value = value; } }
		public static string DownloadVersion	{ get { return downloadVersion.Value; }		set { downloadVersion.Value = value; } }
		public static string PurchasedPackage	{ get { return purchasedPackage.Value; }	set { purchasedPackage.Value = value; } }
		public static string AchievementState	{ get { return achievementState.Value; }	set { achievementState.Value = value; } }
		public static string SkinState			{ get { return skinState.Value; }			set { skinState.Value = value; } }
		public static string PlayerSettings		{ get { return playerSettings.Value; }		set { playerSettings.Value = value; } }
		public static DateTime UpdateDateTime	{ get { return updateDateTime.Value; }		set { updateDateTime.Value = value; } }
	}

	/// <summary>
	/// リーダーボード（盤面別ハイスコアは "PackHighScore_" + 盤面ID）
	/// </summary>
	public static class Leaderboards
	{
		/// <summary>
		/// The property name and ID string must both be "PackHighScore_" followed by the package
		/// ID. A third package needs PackHighScore_3 with the string "PackHighScore_3".
		/// </summary>
		public static UnifiedLeaderboard PackHighScore_1		{ get; } = new UnifiedLeaderboard("PackHighScore_1");
		public static UnifiedLeaderboard PackHighScore_2		{ get; } = new UnifiedLeaderboard("PackHighScore_2");
		/// <summary>
		/// This is a single board, not one per ID, so it falls outside the "PackHighScore_" naming.
		/// </summary>
		public static UnifiedLeaderboard SingleSkinHighScore	{ get; } = new UnifiedLeaderboard("SingleSkinHighScore");
	}

	/// <summary>
	/// 実績（"AchievementId_" + 実績ID）
	/// </summary>
	public static class Achievements
	{
		/// <summary>
		/// A get-only property is initialized once, when the class is first used. Achievement 5 is
		/// "AchievementId_" + 5 = AchievementId_5.
		/// </summary>
		public static UnifiedAchievement AchievementId_1	{ get; } = new UnifiedAchievement("AchievementId_1");
		public static UnifiedAchievement AchievementId_2	{ get; } = new UnifiedAchievement("AchievementId_2");
		public static UnifiedAchievement AchievementId_3	{ get; } = new UnifiedAchievement("AchievementId_3");
		public static UnifiedAchievement AchievementId_4	{ get; } = new UnifiedAchievement("AchievementId_4");
		public static UnifiedAchievement AchievementId_5	{ get; } = new UnifiedAchievement("AchievementId_5");
		public static UnifiedAchievement AchievementId_6	{ get; } = new UnifiedAchievement("AchievementId_6");
		public static UnifiedAchievement AchievementId_7	{ get; } = new UnifiedAchievement("AchievementId_7");
		public static UnifiedAchievement AchievementId_8	{ get; } = new UnifiedAchievement("AchievementId_8");
	}
}
