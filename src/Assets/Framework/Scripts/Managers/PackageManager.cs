/*
 * Gives static access to the package master asset and the player's purchase records. The master
 * comes from the asset bundle, and several lookups reload it when it is missing. Purchases come
 * from a local file; each change is saved locally, copied into CloudVariables and pushed to cloud
 * storage. A package counts as owned when the master marks it built in or a purchase record says
 * so, and skin lookups treat the hard-level list as a package's full skin set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Trollpants.CloudOnce;
using UnityEngine;

public static class PackageManager
{
    private static PackageMaster master;

    private static List<PurchasedPackage> purchasedPackageList;

    /// <summary>
    /// D3 zero-pads to at least three digits: 7 gives "package007", while 1234 gives "package1234".
    /// </summary>
    public static string PackageAssetFileName(int id)
    {
        return string.Format("package{0:D3}", id);
    }

    public static string PackageSoundFileName(int id)
    {
        return string.Format("sound{0:D3}", id);
    }

    public static bool InitializeAssetBundle()
    {
        master = AssetBundleResouces.GetPackageMaster();
        if (master == null)
        {
            return false;
        }
        return true;
    }


    public static bool InitializeLocalData()
    {
        // When FileSaver.Load returns null, the list starts empty, so this always reports true.
        purchasedPackageList = FileSaver.Load<List<PurchasedPackage>>(Global.purchasedPackagePath);
        if (purchasedPackageList == null)
        {
            purchasedPackageList = new List<PurchasedPackage>();
        }
        return true;
    }

    public static int GetMasterVersion()
    {
        if (master == null)
        {
            InitializeAssetBundle();
        }
        return master.Version;
    }

    /// <summary>
    /// Unlike the other lookups, does not reload the master and returns null when it is missing.
    /// </summary>
    public static List<PackageMaster.Package> GetPackageList()
    {
        if (master == null)
        {
            return null;
        }
        return master.PackageList;
    }

    public static PackageMaster.Package GetPackage(int id)
    {
        if (master == null)
        {
            InitializeAssetBundle();
        }
        return master.PackageList.FirstOrDefault((PackageMaster.Package c) => c.Id == id);
    }

    public static bool isPaied(int id)
    {
        return master.PackageList.Where((PackageMaster.Package c) => c.Id == id && c.BuiltIn).Count() > 0 || purchasedPackageList.Where((PurchasedPackage c) => c.PackageId == id && c.IsPurchased).Count() > 0;
    }

    public static List<int> GetValidPackageList()
    {
        // Union drops duplicates: built-in ids [1, 2] and purchased ids [2, 5] give [1, 2, 5].
        return GetPackageList().Where((PackageMaster.Package p) => p.BuiltIn).Select((PackageMaster.Package p) => p.Id).Union(purchasedPackageList.Where((PurchasedPackage c) => c.IsPurchased).Select((PurchasedPackage c) => c.PackageId))
            .ToList();
    }

    /// <summary>
    /// Updates the first record with this id or adds a new one, then saves either way.
    /// </summary>
    public static void SetPaied(int id)
    {
        for (int i = 0; i < purchasedPackageList.Count; i++)
        {
            if (purchasedPackageList[i].PackageId == id)
            {
                purchasedPackageList[i].IsPurchased = true;
                SavePurchased();
                return;
            }
        }
        PurchasedPackage purchasedPackage = new PurchasedPackage(id);
        purchasedPackage.IsPurchased = true;
        purchasedPackageList.Add(purchasedPackage);
        SavePurchased();
    }

    /// <summary>
    /// Copies to the cloud only when FileSaver.Save reports success, using the string it returns;
    /// SaveToClousStorage still skips the upload when cloud save is inactive.
    /// </summary>
    public static void SavePurchased()
    {
        string result = null;
        if (FileSaver.Save(Global.purchasedPackagePath, purchasedPackageList, out result))
        {
            CloudVariables.PurchasedPackage = result;
            SingletonMonoBehaviour<AlletraCloud>.Instance.SaveToClousStorage();
        }
    }

    private static string GetPackageDirectory(int id)
    {
        return id + "/";
    }

    public static List<int> GetPackageAllSkinId(int packageId)
    {
        PackageMaster.Package package = GetPackage(packageId);
        // The hard list is returned as the package's full skin set.
        return package.HardSkinIdList;
    }

    public static List<int> GetPackageSkinIdListByLevel(int packageId, PlayerData.eGameLevel level)
    {
        PackageMaster.Package package = GetPackage(packageId);
        switch (level)
        {
            case PlayerData.eGameLevel.EASY:
                return package.EasySkinIdList;
            case PlayerData.eGameLevel.NORMAL:
                return package.NormalSkinIdList;
            case PlayerData.eGameLevel.HARD:
                return package.HardSkinIdList;
            // Unknown levels fall back to the hard list.
            default:
                return package.HardSkinIdList;
        }
    }

    public static PackageMaster.Package GetPackageBySkinId(int skinId)
    {
        if (master == null)
        {
            InitializeAssetBundle();
        }
        // Searches hard lists only and returns the first package in master order that contains the
        // skin.
        return master.PackageList.FirstOrDefault((PackageMaster.Package p) => p.HardSkinIdList.Contains(skinId));
    }

    /// <summary>
    /// Returns the skin's 1-based position in its package's hard list, or 0 when no package has it:
    /// for a list of [10, 11, 12], skin 12 sits at index 2 and gives 3.
    /// </summary>
    public static int GetStageNumberBySkinId(int skinId)
    {
        PackageMaster.Package packageBySkinId = GetPackageBySkinId(skinId);
        if (packageBySkinId == null)
        {
            return 0;
        }
        return packageBySkinId.HardSkinIdList.Select((int s, int idx) => new
        {
            s = s,
            idx = idx
        }).Where(s => s.s == skinId).Select(s => s.idx).FirstOrDefault() + 1;
    }

    public static string GetPackageNameBySkinId(int skinId)
    {
        PackageMaster.Package packageBySkinId = GetPackageBySkinId(skinId);
        if (packageBySkinId == null)
        {
            return null;
        }
        return packageBySkinId.PackageName;
    }

    public static PackageMaster.Package GetPackageByAvatarId(int avatarId)
    {
        if (master == null)
        {
            InitializeAssetBundle();
        }
        return master.PackageList.FirstOrDefault((PackageMaster.Package p) => p.AvatarIdList.Contains(avatarId));
    }
}
