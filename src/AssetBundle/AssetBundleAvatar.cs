/*
 * Loads avatar prefabs and avatar sprites from the asset bundle of the package that owns the
 * avatar. Prefabs are cached in a static dictionary keyed by game avatar id, shared by every
 * instance. Sprites are cached in AtlasCache under their atlas name. On a cache miss the package
 * bundle is opened synchronously from disk, the asset is loaded, and then the bundle is unloaded
 * with false so the loaded objects stay usable.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class AssetBundleAvatar
{
    /// <summary>
    /// プレファブ(Assetbundle)
    /// </summary>
    private static Dictionary<int, GameObject> gameAvatarPrefabObjectDic = new Dictionary<int, GameObject>();

    /// <summary>アバタのプレファブを取得</summary>
    ///  <param name="gameAvatarId">ゲームアバタのId</param>
    public GameObject GetAvatarPrefab(int gameAvatarId)
    {
        // The result of LoadAvatarPrefab is stored even when it is null. After a failed load,
        // later calls for the same id return the cached null without opening the bundle again.
        if (!gameAvatarPrefabObjectDic.ContainsKey(gameAvatarId))
        {
            GameObject obj = LoadAvatarPrefab(gameAvatarId);
            gameAvatarPrefabObjectDic[gameAvatarId] = obj;
        }
        return gameAvatarPrefabObjectDic[gameAvatarId];
    }

    /// <summary>
    /// Resolves in two steps: the game avatar id becomes an avatar id through GameAvatarMaster, and
    /// that avatar id finds its package through PackageManager. The package's bundle is then
    /// opened, and the prefab named by the game avatar's AvatarPrefab entry is loaded from it.
    /// </summary>
    private GameObject LoadAvatarPrefab(int gameAvatarId)
    {
        var avatarMaster = AssetBundleResouces.GetGameAvatarMaster();
        int avatarId = avatarMaster.GetGameAvatar(gameAvatarId).AvatarId;

        var package = PackageManager.GetPackageByAvatarId(avatarId);
        var packageAssetBundle = AssetBundle.LoadFromFile(Global.PackageAssetBundlePath(package.Id));

        if (packageAssetBundle == null)
        {
            packageAssetBundle = null;
            return null;
        }

        string prefabName = avatarMaster.GetGameAvatar(gameAvatarId).AvatarPrefab;
        GameObject obj = packageAssetBundle.LoadAsset<GameObject>(prefabName);
        packageAssetBundle.Unload(false);
        packageAssetBundle = null;
        return obj;
    }

    /// <summary>
    /// Prefix for the package-wide icon atlas. A package named "Alpha" gives the atlas name
    /// "Icon_Avatar_Alpha".
    /// </summary>
    private readonly string iconPath = "Icon_Avatar_";


    /// <summary>
    /// avatarId is used only to find the package. For Icon the atlas is the package's shared icon
    /// atlas. For the other three types imageName serves as both the atlas name and the sprite
    /// name, so such a sprite must be named like its atlas. The type also picks the AtlasCache
    /// group the atlas is registered under.
    /// </summary>
    public Sprite GetAvatarSprite(int avatarId, string imageName, eAtlasType type)
    {
        var package = PackageManager.GetPackageByAvatarId(avatarId);
        string atlasName = null;
        AtlasCache.eType cacheType = AtlasCache.eType.SetAvatar;
        switch (type)
        {
            case eAtlasType.Icon:
                atlasName = iconPath + package.PackageName;
                cacheType = AtlasCache.eType.SetAvatar;
                break;
            case eAtlasType.SkillCutIn:
                atlasName = imageName;
                cacheType = AtlasCache.eType.Game;
                break;
            case eAtlasType.Full:
                atlasName = imageName;
                cacheType = AtlasCache.eType.Welcome;
                break;
            case eAtlasType.Animation:
                atlasName = imageName;
                cacheType = AtlasCache.eType.Game;
                break;
        }
        

        // atlasName stays null only for a type value outside the four handled cases.
        if (atlasName == null)
        {
            return null;
        }
        
        // On a cache hit the bundle is not opened at all. If the cached atlas has no sprite named
        // imageName, FirstOrDefault returns null.
        if (AtlasCache.dictionary.ContainsKey(atlasName))
        {
            return AtlasCache.dictionary[atlasName].FirstOrDefault(a => a.name == imageName);
        }
        var packageAssetBundle = AssetBundle.LoadFromFile(Global.PackageAssetBundlePath(package.Id));

        if (packageAssetBundle == null)
        {
            packageAssetBundle = null;
            return null;
        }
        
        // Every sprite in the atlas is loaded and registered, so later calls for other sprites in
        // the same atlas are served from AtlasCache.
        var sprites = packageAssetBundle.LoadAssetWithSubAssets<Sprite>(atlasName);

        AtlasCache.SetAtlasByAssetBundle(atlasName, sprites, cacheType);
        packageAssetBundle.Unload(false);
        packageAssetBundle = null;
        return sprites.FirstOrDefault(a => a.name == imageName);
    }

    public enum eAtlasType
    {
        Icon,
        SkillCutIn,
        Full,
        Animation
    }
}
