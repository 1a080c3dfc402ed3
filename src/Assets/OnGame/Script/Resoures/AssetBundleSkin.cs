/*
 * Stores one prefab per skin id in a static dictionary that every instance shares, and loads
 * sprites from a skin's package atlas. GetSprite builds the atlas name from the package name and
 * the requested kind. If AtlasCache already holds that atlas, it reads the sprite from the cache.
 * Otherwise it opens the package asset bundle, registers all sprites of that atlas in AtlasCache
 * and unloads the bundle.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using static PackageMaster;

public class AssetBundleSkin
{
    //------------------------------------------------
    // 変数
    //------------------------------------------------
    private static Dictionary<int, GameObject> skinPrefabObjectDic = new Dictionary<int, GameObject>();

    public enum eAtlasType
    {
        //Album画像,シングルモード結果画像用
        Jacket,
        //スキン結果画像用
        ResultSkin
    }

    //------------------------------------------------
    // メソッド
    //------------------------------------------------
    public GameObject GetSkinPrefab(int skinId)
    {
        // Throws KeyNotFoundException if SetSkinPrefab was never called for this id.
        return skinPrefabObjectDic[skinId];
    }

    public void SetSkinPrefab(int skinId, GameObject prefab)
    {
        // Assigning through the indexer replaces an existing prefab for the same id instead of
        // throwing on a duplicate.
        skinPrefabObjectDic[skinId] = prefab;
    }

    public void DestroyPackage()
    {
        // Loops over a copy of the keys so that entries can be written during the loop.
        foreach (var key in new List<int>(skinPrefabObjectDic.Keys))
        {
            skinPrefabObjectDic[key] = null;
        }
        skinPrefabObjectDic.Clear();
    }

    public Sprite GetSprite(int skinId, string imageName, eAtlasType type)
    {
        Package pack = PackageManager.GetPackageBySkinId(skinId);
        string atlasName = null;
        AtlasCache.eType atlasType = AtlasCache.eType.SingleSkin;
        switch (type)
        {
            case eAtlasType.Jacket:
                atlasName = string.Format("Jacket_{0}", pack.PackageName);
                atlasType = AtlasCache.eType.SingleSkin;
                break;
            case eAtlasType.ResultSkin:
                atlasName = string.Format("Resultskin_{0}", pack.PackageName);
                atlasType = AtlasCache.eType.Result;
                break;
        }

        // On a cache hit no bundle is opened, and the result is null if no sprite in the atlas has
        // that name.
        if (AtlasCache.dictionary.ContainsKey(atlasName))
        {
            return AtlasCache.dictionary[atlasName].FirstOrDefault(a => a.name == imageName);
        }

        var assetBundle = AssetBundle.LoadFromFile(Global.PackageAssetBundlePath(pack.Id));
        if (assetBundle == null)
        {
            assetBundle = null;

            return null;
        }

        var sprites = assetBundle.LoadAssetWithSubAssets<Sprite>(atlasName);
        AtlasCache.SetAtlasByAssetBundle(atlasName, sprites, atlasType);
        // Unload(false) releases the bundle but keeps the sprites already loaded from it, which
        // AtlasCache now references.
        assetBundle.Unload(false);
        assetBundle = null;

        return sprites.FirstOrDefault(a => a.name == imageName);
    }
}
