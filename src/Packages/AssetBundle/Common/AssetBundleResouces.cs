/*
 * Static holder of the master data assets, loaded once from the master asset bundle. Initialize
 * guards against repeated loading and calls InitMasterAssets, which fills the static fields. The
 * getters only return those cached references, so each returns null until loading has succeeded.
 * GetLangDictionary reopens the same bundle on every call.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// パッケージ、マスタファイルに関するAssetBundleのロードを管理するクラス
/// </summary>
public static class AssetBundleResouces
{
    static bool doneInit = false;

    static PackageMaster packageMaster;
    static AvatarMaster avatarMaster;
    static GameAvatarMaster gameAvatarMaster;
    static AvatarLevelTableMaster avatarLevelTableMaster;
    static AchievementMaster achievementMaster;
    static RewardMaster rewardMaster;
    static SkinMaster skinMaster;
    static SkinDetailMaster skinDetailMaster;
    static SoundMaster soundMaster;
    static DefaultRankingMaster defaultRankingMaster;
    static WebPageMaster webPageMaster;

    static AssetBundleResouces()
    {

    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <returns>成否</returns>
    public static bool Initialize()
    {
        // False here means "already initialized", the same value used for failure. A false result
        // alone does not show that loading failed.
        if (doneInit)
        {
            //Already done init.
            return false;
        }

        //Init this flag at first in order to avoid CIRCULAR REFERENCE
        doneInit = true;

        if (!InitMasterAssets())
        {
            // Resetting the flag lets a later Initialize call try to load again.
            doneInit = false;
            return false;
        }

        return true;
    }

    /// <summary>
    /// マスタファイルのAssetBundleの初期化
    /// </summary>
    public static bool InitMasterAssets()
    {
        // Checks that the file exists before asking Unity to open it.
        if(!File.Exists(Global.MasterAssetBundlePath))
        {
            return false;
        }

        var masterAssetBundle = AssetBundle.LoadFromFile(Global.MasterAssetBundlePath);
        if (masterAssetBundle == null)
        {
            return false;
        }
        packageMaster = masterAssetBundle.LoadAsset<PackageMaster>("PackageMaster");
        avatarMaster = masterAssetBundle.LoadAsset<AvatarMaster>("AvatarMaster");
        gameAvatarMaster = masterAssetBundle.LoadAsset<GameAvatarMaster>("GameAvatarMaster");
        avatarLevelTableMaster = masterAssetBundle.LoadAsset<AvatarLevelTableMaster>("AvatarLevelTableMaster");
        achievementMaster = masterAssetBundle.LoadAsset<AchievementMaster>("AchievementMaster");
        rewardMaster = masterAssetBundle.LoadAsset<RewardMaster>("RewardMaster");
        skinMaster = masterAssetBundle.LoadAsset<SkinMaster>("SkinMaster");
        skinDetailMaster = masterAssetBundle.LoadAsset<SkinDetailMaster>("SkinDetailMaster");
        soundMaster = masterAssetBundle.LoadAsset<SoundMaster>("SoundMaster");
        defaultRankingMaster = masterAssetBundle.LoadAsset<DefaultRankingMaster>("DefaultRankingMaster");
        webPageMaster = masterAssetBundle.LoadAsset<WebPageMaster>("WebPageMaster");
        // Unloading with false releases the bundle but keeps the loaded master objects usable.
        masterAssetBundle.Unload(false);
        // Success depends only on the first six masters. The skin, skin detail, sound, ranking and
        // web page masters may be null while this still returns true.
        return packageMaster != null && avatarMaster != null && gameAvatarMaster != null && avatarLevelTableMaster != null && achievementMaster != null && rewardMaster != null;
    }

    public static PackageMaster GetPackageMaster()
    {
        return packageMaster;
    }

    public static AvatarMaster GetAvatarMaster()
    {
        return avatarMaster;
    }

    public static GameAvatarMaster GetGameAvatarMaster()
    {
        return gameAvatarMaster;
    }

    public static AvatarLevelTableMaster GetAvatarLevelTableMaster()
    {
        return avatarLevelTableMaster;
    }

    public static AchievementMaster GetAchievementMaster()
    {
        return achievementMaster;
    }

    public static RewardMaster GetRewardMaster()
    {
        return rewardMaster;
    }

    public static SkinMaster GetSkinMaster()
    {
        return skinMaster;
    }
    public static SkinDetailMaster GetSkinDetailMaster()
    {
        return skinDetailMaster;
    }

    public static SoundMaster GetSoundMaster()
    {
        return soundMaster;
    }
    
    public static DefaultRankingMaster GetDefaultRankingMaster()
    {
        return defaultRankingMaster;
    }

    public static WebPageMaster GetWebPageMaster()
    {
        return webPageMaster;
    }

    /// <summary>
    /// Works independently of Initialize: it opens the master bundle again each time and loads the
    /// asset named after the language enum value, so SystemLanguage.Japanese reads "Japanese".
    /// </summary>
    public static LangDictionary GetLangDictionary(SystemLanguage lang)
    {
        var masterAssetBundle = AssetBundle.LoadFromFile(Global.MasterAssetBundlePath);
        var dict = masterAssetBundle.LoadAsset<LangDictionary>(lang.ToString());
        masterAssetBundle.Unload(false);
        return dict;
    }
}
