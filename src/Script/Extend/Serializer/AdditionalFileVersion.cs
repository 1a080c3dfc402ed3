/*
 * Describes one entry of a download list: a file's name, version, parent zip, package id, type,
 * CRC and size. CreateList splits the text into lines and skips blank lines and lines that start
 * with '#'. It parses each remaining line with Create and drops lines that Create rejects for
 * having the wrong number of comma-separated columns. Equal compares every field, and
 * AdditionalFileVersionManager uses it to find changed files.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class AdditionalFileVersion
{
    #region ファイル種類
    /// <summary>
    /// ファイルの種類
    /// </summary>
    public enum eFileType
    {
        /// <summary>
        /// Names must match the FileType column text exactly, because unknown text falls back to
        /// asset, the value 0.
        /// </summary>
        asset,
        zip,
        bgm,
        se,
        intro
    };
    #endregion

    #region CSVのフォーマット定義
    /// <summary>
    /// CSVのフォーマットが変わったらここを変更すること
    /// </summary>
    private enum eCSVCol
    {
        /// <summary>
        /// Gives the column indices; the member count is also the required column count, so adding
        /// a member changes which lines Create accepts.
        /// </summary>
        Name = 0,
        Version = 1,
        ZipName = 2,
        PackageId = 3,
        FileType = 4,
        Crc = 5,
        FileSize = 6,
    }
    #endregion

    public string name { get; private set; }
    /// <summary>
    /// Is -1 for files inside a zip, because Create reads the Version column only when ZipName is
    /// empty.
    /// </summary>
    public int version { get; private set; }
    public string parentZipFileName { get; private set; }
    public int PackageId { get;  private set; }
    public eFileType type { get; private set; }
    public ushort Crc { get; private set; }
    public long fileSize { get; private set; }

    /// <summary>
    /// Compares the key against the enum names exactly and case-sensitively, and returns default(T)
    /// instead of throwing on unknown text; for example, "Zip" gives asset.
    /// </summary>
    public static T StringToEnum<T>(string key)
    {
        foreach (string enumString in Enum.GetNames(typeof(T)))
        {
            if (enumString == key)
            {
                return (T)Enum.Parse(typeof(T), key);
            }
        }
        return default(T);
    }

    public static AdditionalFileVersion Create(string str)
    {
        // The split knows no quoting, so a field that contains a comma changes the column count
        // and the line is rejected.
        var colList = str.Split(',').Select(c => c.Trim()).ToList();
        if (colList.Count != Enum.GetNames(typeof(eCSVCol)).Length)
        {
            return null;
        }

        var name = colList[(int) eCSVCol.Name];
        var parentZipName = colList[(int) eCSVCol.ZipName];
        // int.Parse and long.Parse throw on bad numeric text, and that exception escapes
        // CreateList; only a wrong column count becomes null.
        var packageId = int.Parse(colList[(int) eCSVCol.PackageId]);
        var fileType = StringToEnum<eFileType>(colList[(int) eCSVCol.FileType]);
        var crc = colList[(int) eCSVCol.Crc];
        var fileSize = long.Parse(colList[(int) eCSVCol.FileSize]);
        int version = -1;
        if (parentZipName == string.Empty)
        {
            version = int.Parse(colList[(int) eCSVCol.Version]);
        }
        AdditionalFileVersion r = new AdditionalFileVersion();
        r.name = name;
        r.version = version;
        r.parentZipFileName = parentZipName;
        r.type = fileType;
        r.PackageId = packageId;
        // The Crc column is hexadecimal; for example, "1A2B" becomes 6699, and values above FFFF
        // throw OverflowException.
        r.Crc = Convert.ToUInt16(crc, 16);
        r.fileSize = fileSize;
        return r;
    }
    
    public static List<AdditionalFileVersion> CreateList(string downloadListFileStr)
    {
        var lst = new List<AdditionalFileVersion>();
        var stringList = downloadListFileStr.Split('\n').Select(c => c.Trim()).ToList();
        foreach (var s in stringList)
        {
            if (s.Length == 0)
            {
                continue;
            }
            if (s.IndexOf('#') == 0)
            {
                //#ではじまる行はコメント行
                continue;
            }

            var add = Create(s);

            if (add == null)
            {
                //不正な行
                continue;
            }
            lst.Add(add);
        }
        return lst;
    }

    /// <summary>
    /// Throws if other is null, because every field of other is read.
    /// </summary>
    public bool Equal(AdditionalFileVersion other)
    {
        return        
        name == other.name &&
        version == other.version &&
        parentZipFileName == other.parentZipFileName &&
        type == other.type &&
        PackageId == other.PackageId &&
        Crc == other.Crc &&
        fileSize == other.fileSize;
    }

    /// <summary>
    /// Changing the size makes Equal treat this entry as different from an otherwise identical one.
    /// </summary>
    public void SetFileSize(long fileSize)
    {
        this.fileSize = fileSize;
    }
}
