/*
 * Central constants for the game: Resources-relative asset and master-data paths, PlayerPrefs
 * keys, and file locations under Unity's persistent data and temporary cache folders. The const
 * strings are fixed at compile time, while the static readonly paths are built from the
 * Application paths when the class is first used.
 */
using UnityEngine;

public static class Global {
    //DO NOT CHANGE!!
    public const string resoucesInternalMasterBasePath = "Common/InternalMaster";
    public const string EnvironmentMasterPath = resoucesInternalMasterBasePath + "/Environment/EnvironmentMaster";
    public const string resoucesSkillMasterPath = resoucesInternalMasterBasePath + "/Skill/SkillMaster";
    /// <summary>
    /// Spells out the same prefix as a literal instead of building on the base constant.
    /// </summary>
    public const string resoucesHowToPlayMasterPath = "Common/InternalMaster/Popup/HowToPlayMaster";

	//Defines
	public const string PLAYERPREFS_KEY_TUTORIAL_WELCOME1 = "welcome1";
	public const string PLAYERPREFS_KEY_TUTORIAL_WELCOME2 = "welcome2";
	public const string PLAYERPREFS_KEY_TUTORIAL_WELCOME3 = "welcome3";
	public const string PLAYERPREFS_KEY_PLAYED_GAME = "played";

	public static readonly string playerDataPath = Application.persistentDataPath + "/player_data.dat";
	public static readonly string GameLogPath = Application.persistentDataPath + "/game_history.dat";
	public static readonly string statisticsDataPath = Application.persistentDataPath + "/game_statistics.dat";
	public static readonly string packageStateDataPath = Application.persistentDataPath + "/package_state.dat";
	public static readonly string downloadVersionFilePath = Application.persistentDataPath + "/download_version.dat";
    /// <summary>
    /// Unlike its neighbours this path is not readonly and can be reassigned at runtime.
    /// </summary>
    public static string temporaryDirPath = Application.temporaryCachePath + "/tmp";
    public static readonly string purchasedPackagePath = Application.persistentDataPath + "/purchased_package.dat";
    public static readonly string PackageDirPath = Application.persistentDataPath + "/package";
    /// <summary>
    /// The master bundle sits inside the package directory.
    /// </summary>
    public static readonly string MasterAssetBundlePath = PackageDirPath + "/master.lab";

    /// <summary>
    /// Ends with a slash, unlike the other directory paths, so a file name can be appended
    /// directly.
    /// </summary>
    public static readonly string unZipTemporary = Application.temporaryCachePath + "/unzip/";

    public static readonly string soundBaseDir = Application.persistentDataPath + "/SOUND";
    public static readonly string soundDataBGMDir = soundBaseDir + "/BGM";
    public static readonly string soundDataSEDir = soundBaseDir + "/SE";
    public static readonly string soundDataINTRODir = soundBaseDir + "/INTRO";

    public static readonly string AchievementStatePath =  Application.persistentDataPath + "/achievement_state.dat";
	public static readonly string skinStatePath =  Application.persistentDataPath + "/skin_state.dat";
    public static readonly string userSettingsPath =  Application.persistentDataPath + "/player_settings.dat";

    public static string PackageAssetBundlePath(int packageId)
    {
		// D3 pads the id to at least three digits: package 7 gives .../package/package007.lab,
		// while 1234 stays package1234.lab.
		return string.Format("{0}/package{1:D3}.lab", PackageDirPath, packageId);
    }
    public static string PackagePreLoadAssetBundlePath(int packageId)
    {
        // Same numbering as PackageAssetBundlePath with a prepackage prefix, e.g. id 7 gives
        // prepackage007.lab.
        return string.Format("{0}/prepackage{1:D3}.lab", PackageDirPath, packageId);
    }

	// スタッフロールに使用するCommonAtlasのID
	public static readonly string commonAtlasPath = "Common/Images/hd/CommonScene";
	/// <summary>
	/// Ends in an underscore rather than a complete asset name.
	/// </summary>
	public static readonly string skinIconPath = "Common/Images/hd/Jacket_";

	public static readonly string achievementIconAtlasImage = "Common/Images/hd/Icon_Achievement";
	public static readonly string achievementIconAtlasCommonImage = "Common/Images/hd/Icon_Achievement_Common";
	public static readonly string skillButtonPath = "Game/Images/hd/InGame_SkillButton";
	public static readonly string iconSkillPath = "Common/images/hd/Icon_Skill";

	// 遊び方メニューに使用するAtlasPath
	public static readonly string howToPlayAtlasImage = "HowToPlay/Images/hd/HowToPlay";
}
