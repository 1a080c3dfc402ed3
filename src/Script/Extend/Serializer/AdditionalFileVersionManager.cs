/*
 * Keeps the current download list in a static field and answers which entries should be fetched.
 * Initialize must run first: it creates the package and sound directories and loads the saved
 * list, or starts an empty one. Update parses newly fetched list text and returns the versioned
 * entries that are new or changed against the current list. It then makes the new list current.
 * Save writes the list back and, when that succeeds, also stores it in a cloud variable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

public static class AdditionalFileVersionManager
{
    #region members
    /// <summary>
    /// Null until Initialize runs; every filter except GetZipChild returns null in that state.
    /// </summary>
    private static List<AdditionalFileVersion> downloadList;    
    #endregion

    #region method
    static AdditionalFileVersionManager()
    {

    }
    
    /// <summary>
    /// 初期化
    /// </summary>
    /// <returns></returns>
    public static bool Initialize()
    {
        var dirList = new List<string>
        {
            Global.PackageDirPath,
            Global.soundBaseDir,
            Global.soundDataBGMDir,
            Global.soundDataINTRODir,
            Global.soundDataSEDir,
        };
        foreach (var dir in dirList)
        {
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }
        Load();
        return true;
    }

    public static List<AdditionalFileVersion> Update(string txt)
    {
        var newList = AdditionalFileVersion.CreateList(txt);
        // The comparison must run before the old list is replaced, or the new list would be
        // compared with itself and nothing would be reported.
        var different = CreateDifferentList(newList);
        downloadList = newList;
        return different;
    }
    #endregion

    #region method
    private static List<AdditionalFileVersion> CreateDifferentList(List<AdditionalFileVersion> lastList)
    {
        var r = new List<AdditionalFileVersion>();
        // Only entries with version > 0 are candidates, so zipped files (version -1) are never
        // reported. An entry is reported when no old entry has its name, or when the first old
        // entry with that name differs in any field, such as a changed Crc.
        foreach (var file in lastList.Where(c => c.version > 0))
        {
            if (downloadList.Where(c => c.name == file.name).Any())
            {
                var fileLast = downloadList.Where(c => c.name == file.name).First();
                if (file.Equal(fileLast))
                {
                    continue;
                }
            }
            r.Add(file);
        }
        return r;
    }

    #region フィルター
    public static List<AdditionalFileVersion> GetFirstDownloadTargetFile()
    {
        if (downloadList == null)
        {
            return null;
        }
        // Keeps only entries whose PackageId is 0 or less.
        return downloadList.Where(c => c.PackageId <= 0).ToList();
    }

    public static List<AdditionalFileVersion> GetDownloadTargetPackageFile()
    {
        if (downloadList == null)
        {
            return null;
        }
        var validPackageIdList = PackageManager.GetValidPackageList();
        // Adding -1 includes PackageId -1 files along with those of valid packages; other ids at 0
        // or below are left out here.
        validPackageIdList.Add(-1);
        return downloadList.Where(c => validPackageIdList.Contains(c.PackageId)).ToList();
    }

    public static List<AdditionalFileVersion> GetPackageFile(int packageId)
    {
        if (downloadList == null)
        {
            return null;
        }

        // Returns null both before loading and for an invalid package id, so callers cannot tell
        // the two cases apart.
        bool isPackageExist = PackageManager.GetValidPackageList().Contains(packageId);
        if (!isPackageExist)
        {
            return null;
        }
        return downloadList.Where(c => c.PackageId == packageId).ToList();
    }

    public static List<AdditionalFileVersion> GetZipChild(string zipFileName)
    {
        // Has no null check and throws if called before Initialize.
        return downloadList.Where(c => c.parentZipFileName == zipFileName).ToList();
    }

    public static List<AdditionalFileVersion> GetOffLineModeFile()
    {
        if (downloadList == null)
        {
            return null;
        }
        var firstDownload = downloadList.Where(c => c.PackageId <= 0);
        // Skips packages that GetPackage does not find, instead of reading BuiltIn from null.
        var builtin = downloadList.Where(c => c.PackageId > 0 && PackageManager.GetPackage(c.PackageId) != null && PackageManager.GetPackage(c.PackageId).BuiltIn);
        // The two filters split on PackageId and cannot overlap, so the result is every
        // first-download entry followed by the built-in package entries.
        return firstDownload.Union(builtin).Distinct().ToList();
    }

    public static string FilePath(AdditionalFileVersion file)
    {
        var path = string.Empty;
        // A zip entry returns null and an unmatched type returns string.Empty, so callers must
        // check for both.
        switch (file.type)
        {
            case AdditionalFileVersion.eFileType.zip:
                return null;
            case AdditionalFileVersion.eFileType.asset:
                path = Global.PackageDirPath + "/" + file.name;
                break;
            case AdditionalFileVersion.eFileType.bgm:
                path = Global.soundDataBGMDir + "/" + file.name;
                break;
            case AdditionalFileVersion.eFileType.se:
                path = Global.soundDataSEDir + "/" + file.name;
                break;
            case AdditionalFileVersion.eFileType.intro:
                path = Global.soundDataINTRODir + "/" + file.name;
                break;
            default:
                break;
        }
        return path;
    }
    #endregion

    #region ファイルIO
    public static void Save()
    {
        string txt = null;
        // The cloud variable and the cloud save are updated only when the local save succeeds,
        // using the txt that FileSaver.Save outputs.
        if (FileSaver.Save(Global.downloadVersionFilePath, downloadList, out txt))
        {
            Trollpants.CloudOnce.CloudVariables.DownloadVersion = txt;
            SingletonMonoBehaviour<AlletraCloud>.Instance.SaveToClousStorage();
        }
    }

    private static void Load()
    {
        // When FileSaver.Load returns null an empty list is used instead, so the next Update
        // reports every versioned entry as new.
        downloadList = FileSaver.Load<List<AdditionalFileVersion>>(Global.downloadVersionFilePath);

        if (downloadList == null)
        {
            downloadList = new List<AdditionalFileVersion>();
        }
    }
    #endregion
    #endregion
}
