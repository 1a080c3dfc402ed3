/*
 * Singleton MonoBehaviour that loads per-package assets from asset bundles. The two
 * IEInstantiatePackageASync coroutines first clear the previous package's skin data. They then
 * open the package bundle asynchronously, fill the effect prefab properties through
 * IELoadEffectPrefab, and register each needed skin's prefab with Skin and its sprite atlas with
 * AtlasCache. One coroutine loads all skins of a difficulty level, the other a single skin. On the
 * static side, InstantiatePreLoadPackage fills preLoadResources from each package's separate
 * preload bundle, and it must run before GetPreLoadResources. GetSprite loads a package's in-game
 * atlas on demand.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// パッケージに含まれる、スキンやアバターの情報を取得するクラス
/// </summary>
public class AssetBundlePackageResouces : SingletonMonoBehaviour<AssetBundlePackageResouces>
{

    #region Public Class
    /// <summary>
    /// Holds the background, cover and logo read from one package's preload bundle. Values are
    /// fixed at construction. Any of them is null if the bundle lacks that asset, because LoadAsset
    /// returns null for a missing name.
    /// </summary>
    public class PreLoadResource
    {
        public PreLoadResource(GameObject backGround, Sprite coverImage, Sprite logoImage)
        {
            this.BackGround = backGround;
            this.CoverImage = coverImage;
            this.LogoImage = logoImage;
        }
        public GameObject BackGround { get; private set; }
        public Sprite CoverImage { get; private set; }
        public Sprite LogoImage { get; private set; }
    }

    /// <summary>
    /// スキン、アバター毎の資産を取得するクラス
    /// </summary>
    private static AssetBundleSkin skin = new AssetBundleSkin();

    /// <summary>
    /// スキン、アバター毎の資産を取得するクラス
    /// </summary>
    private static AssetBundleAvatar avatar = new AssetBundleAvatar();

    /// <summary>
    /// スキン、アバター毎の資産を取得するクラス
    /// </summary>
    public static AssetBundleSkin Skin
    {
        get { return skin; }
    }

    /// <summary>
    /// スキン、アバター毎の資産を取得するクラス
    /// </summary>
    public static AssetBundleAvatar Avatar
    {
        get { return avatar; }
    }




    /// <summary>
    /// Keyed by package id and filled only by InstantiatePreLoadPackage. A package whose preload
    /// bundle is missing gets no entry.
    /// </summary>
    private static Dictionary<int, PreLoadResource> preLoadResources = new Dictionary<int, PreLoadResource>();


    /// <summary>
    /// エフェクト
    /// </summary>
    public GameObject GameClear
    {
        // These effect properties are reassigned by IELoadEffectPrefab on every package load. Each
        // one becomes null when the loaded bundle does not contain the matching prefab.
        get;
        private set;
    }

    public GameObject GameOver
    {
        get;
        private set;
    }

    public GameObject BonusEffect
    {
        get;
        private set;
    }
    public GameObject SuperBonusEffect
    {
        get;
        private set;
    }
    public GameObject UltraBonusEffect
    {
        get;
        private set;
    }
    public GameObject AllClearBonusEffect
    {
        get;
        private set;
    }
    public GameObject OnlyColorBonusEffect
    {
        get;
        private set;
    }

    public GameObject ComboEffect
    {
        get;
        private set;
    }

    public GameObject TripleComboEffect
    {
        get;
        private set;
    }

    public GameObject QuadrupleComboEffect
    {
        get;
        private set;
    }

    public GameObject TransitionEffect
    {
        get;
        private set;
    }

    #endregion

    #region パッケージのAssetBundleを読み込みエフェクト、スキンをインスタンス化

    /// <summary>
    /// プレファブAssetBundleを読み込む
    /// </summary>
    public IEnumerator IEInstantiatePackageASync(int packageId, PlayerData.eGameLevel level)
    {
        // Clears skin data from the previous package before the new bundle is opened.
        DestroyPackageResource();

        Debug.Log("Deleted");
        yield return null;

        Debug.Log("読み込み");
        var bundleLoadRequest = AssetBundle.LoadFromFileAsync(Global.PackageAssetBundlePath(packageId));
        // Waits until the asynchronous bundle load finishes. Only after that is assetBundle valid
        // to read.
        yield return bundleLoadRequest;
        Debug.Log("シンク");
        var packageAssetBundle = bundleLoadRequest.assetBundle;
        Debug.Log("終わり");
        // A missing bundle ends the coroutine, leaving the state as DestroyPackageResource left it
        // and the effect properties untouched.
        if (packageAssetBundle == null)
        {
            //Assetbundleが存在しない
            yield break;
        }

        // Effects are loaded and awaited in full before any skin loading starts.
        yield return StartCoroutine(IELoadEffectPrefab(packageAssetBundle));

        var pmaster = PackageManager.GetPackage(packageId);
        List<int> skinList =null;
        switch (level)
        {
            case PlayerData.eGameLevel.EASY:
                skinList = pmaster.EasySkinIdList;
                break;
            case PlayerData.eGameLevel.NORMAL:
                skinList = pmaster.NormalSkinIdList;
                break;
            case PlayerData.eGameLevel.HARD:
                skinList = pmaster.HardSkinIdList;
                break;
            // ENDLESS reuses the hard skin list.
            case PlayerData.eGameLevel.ENDLESS:
                skinList = pmaster.HardSkinIdList;
                break;
        }

        Debug.Log("IDList");
        foreach (var skinId in skinList)
        {
            var skin = SkinManager.GetSkin(skinId);
            Debug.Log(skin.SkinName);
            // The prefab asset name is the skin's SkinPrefab plus an extension, so "Foo" is looked
            // up as "Foo.prefab".
            string prefabName = skin.SkinPrefab + ".prefab";
            var reqPrefab = packageAssetBundle.LoadAssetAsync<GameObject>(prefabName);
            yield return reqPrefab;
            var prefab = reqPrefab.asset as GameObject;
            Skin.SetSkinPrefab(skinId, prefab);
            var reqSprite = packageAssetBundle.LoadAssetWithSubAssetsAsync<Sprite>(skin.AtlasName);
            yield return reqSprite;
            List<Sprite> sprites = new List<Sprite>();
            var asset = reqSprite.asset as Sprite;
            if(asset != null)
            {
                sprites.Add(asset);
            }
            var subAsset = reqSprite.allAssets;
            if (subAsset != null)
            {
                sprites.AddRange(subAsset.Select(c => c as Sprite));
            }
            // The collected sprites are registered in the Game group under the skin's atlas name,
            // where GetSprite and the avatar sprite lookup also check for cached atlases.
            AtlasCache.SetAtlasByAssetBundle(skin.AtlasName, sprites.ToArray(), AtlasCache.eType.Game);
            // Waits one frame between skins so that loading several skins is spread over frames.
            yield return null;
        }
        
        // Unloading with false closes the bundle but keeps the prefabs and sprites loaded above
        // alive.
        packageAssetBundle.Unload(false);
    }

    /// <summary>
    /// Same pipeline for one skin, with the package found from the skin id. If no package owns the
    /// skin, it stops after clearing the old data.
    /// </summary>
    public IEnumerator IEInstantiatePackageASync(int skinId)
    {
        DestroyPackageResource();

        var package = PackageManager.GetPackageBySkinId(skinId);
        if(package == null)
        {
            yield break;
        }

        yield return null;

        var assetBundleCreateRequest = AssetBundle.LoadFromFileAsync(Global.PackageAssetBundlePath(package.Id));
        yield return assetBundleCreateRequest;
        var packageAssetBundle = assetBundleCreateRequest.assetBundle;
        if (packageAssetBundle == null)
        {
            //Assetbundleが存在しない
            yield break;
        }

        yield return StartCoroutine(IELoadEffectPrefab(packageAssetBundle));

        var skin = SkinManager.GetSkin(skinId);
        string prefabName = skin.SkinPrefab + ".prefab";
        var reqPrefab = packageAssetBundle.LoadAssetAsync<GameObject>(prefabName);
        yield return reqPrefab;
        var prefab = reqPrefab.asset as GameObject;
        Skin.SetSkinPrefab(skinId, prefab);
        var reqSprite = packageAssetBundle.LoadAssetWithSubAssetsAsync<Sprite>(skin.AtlasName);
        yield return reqSprite;
        List<Sprite> sprites = new List<Sprite>();
        var asset = reqSprite.asset as Sprite;
        if (asset != null)
        {
            sprites.Add(asset);
        }
        var subAsset = reqSprite.allAssets;
        if (subAsset != null)
        {
            sprites.AddRange(subAsset.Select(c => c as Sprite));
        }
        AtlasCache.SetAtlasByAssetBundle(skin.AtlasName, sprites.ToArray(), AtlasCache.eType.Game);
        packageAssetBundle.Unload(false);
    }
   
    #endregion

    /// <summary>
    /// Loads the eleven effect prefabs one after another, waiting for each request to finish. All
    /// names except Skin_Transition carry the ".prefab" extension. The bundle is left open, since
    /// the caller owns it and unloads it after loading skins.
    /// </summary>
    public IEnumerator IELoadEffectPrefab(AssetBundle packageAssetBundle)
    {
        var req = packageAssetBundle.LoadAssetAsync<GameObject>("GameClear.prefab");
        yield return req;
        this.GameClear = req.asset as GameObject;
        req = packageAssetBundle.LoadAssetAsync<GameObject>("GameOver.prefab");
        yield return req;
        this.GameOver = req.asset as GameObject;

        req = packageAssetBundle.LoadAssetAsync<GameObject>("Bonus.prefab");
        yield return req;
        this.BonusEffect = req.asset as GameObject;
        req = packageAssetBundle.LoadAssetAsync<GameObject>("SuperBonus.prefab");
        yield return req;
        this.SuperBonusEffect = req.asset as GameObject;
        req = packageAssetBundle.LoadAssetAsync<GameObject>("UltraBonus.prefab");
        yield return req;
        this.UltraBonusEffect = req.asset as GameObject;
        req = packageAssetBundle.LoadAssetAsync<GameObject>("AllClearBonus.prefab");
        yield return req;
        this.AllClearBonusEffect = req.asset as GameObject;
        req = packageAssetBundle.LoadAssetAsync<GameObject>("OnlyColorBonus.prefab");
        yield return req;
        this.OnlyColorBonusEffect = req.asset as GameObject;

        req = packageAssetBundle.LoadAssetAsync<GameObject>("Combo.prefab");
        yield return req;
        this.ComboEffect = req.asset as GameObject;
        req = packageAssetBundle.LoadAssetAsync<GameObject>("TripleCombo.prefab");
        yield return req;
        this.TripleComboEffect = req.asset as GameObject;
        req = packageAssetBundle.LoadAssetAsync<GameObject>("QuadrupleCombo.prefab");
        yield return req;
        this.QuadrupleComboEffect = req.asset as GameObject;

        req = packageAssetBundle.LoadAssetAsync<GameObject>("Skin_Transition");
        yield return req;
        this.TransitionEffect = req.asset as GameObject;
    }

    #region パッケージに含まれる背景やアバター情報を取得
    /// <summary>
    /// Runs synchronously. It returns false only when the package list is null, and true even if no
    /// preload bundle was found. It reads the preload bundle path, not the full package bundle.
    /// </summary>
    public static bool InstantiatePreLoadPackage()
    {
        var packageList = PackageManager.GetPackageList();
        if(packageList == null)
        {
            return false;
        }

        foreach (var package in packageList)
        {

            var packageAssetBundle = AssetBundle.LoadFromFile(Global.PackagePreLoadAssetBundlePath(package.Id));
            if (packageAssetBundle == null)
            {
                //Assetbundleが存在しない
                continue;
            }

            var backGround = packageAssetBundle.LoadAsset<GameObject>("BackGround");

            var coverImage = packageAssetBundle.LoadAsset<Sprite>("CoverImage");

            var logoImage = packageAssetBundle.LoadAsset<Sprite>("LogoImage");
            // Dictionary.Add throws for an id already present, so a second call for the same
            // packages fails on the first repeated id.
            preLoadResources.Add(package.Id, new PreLoadResource(backGround, coverImage, logoImage));

            packageAssetBundle.Unload(false);
        }
        return true;
    }

    /// <summary>背景やアバターが格納されたリソースを取得</summary>
    ///  <param name="packageId">取得するパッケージId</param>
    public static PreLoadResource GetPreLoadResources(int packageId)
    {
        // The indexer throws KeyNotFoundException for a package that InstantiatePreLoadPackage did
        // not load.
        return preLoadResources[packageId];
    }

    /// <summary>
    /// The atlas name comes from the package name: a package named "Alpha" reads "Alpha_InGame". A
    /// cached atlas is used first. Otherwise the full package bundle is opened synchronously, and
    /// the whole atlas is loaded and cached in the Game group.
    /// </summary>
    public static Sprite GetSprite(int packageId, string imageName)
    {

        var package = PackageManager.GetPackage(packageId);
        string atlasName = package.PackageName + "_InGame";
        AtlasCache.eType cacheType = AtlasCache.eType.Game;
        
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

        var sprites = packageAssetBundle.LoadAssetWithSubAssets<Sprite>(atlasName);

        AtlasCache.SetAtlasByAssetBundle(atlasName, sprites, cacheType);
        packageAssetBundle.Unload(false);
        packageAssetBundle = null;
        return sprites.FirstOrDefault(a => a.name == imageName);
    }

    /// <summary>
    /// Static, but it writes to the singleton through Instance, so an instance must exist when a
    /// load coroutine runs.
    /// </summary>
    private static void DestroyPackageResource()
    {
        Skin.DestroyPackage();

        //プレファブ
        Instance.TransitionEffect = null;

    }

    
    #endregion

}
