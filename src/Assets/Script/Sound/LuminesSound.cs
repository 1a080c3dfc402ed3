/// <summary>
/// ルミネスのサウンドに関する静的メソッド
/// </summary>
public static class LuminesSound
{
    /// <summary>
    /// キューシートをロードする
    /// </summary>
    /// <param name="cueSheetName">キューシート名</param>
    /// <param name="cueFileName">キューファイル名</param>
    /// <returns>ロードに成功したらtrue</returns>
    public static bool Load(string cueSheetName, string cueFileName) {
        // A sheet name that is already registered returns true without being added again.
        if (isLoaded(cueSheetName)) {
            return true;
        }

        // The .acb and .awb files share the base name cueFileName; a null result is reported as a
        // failed load.
        var cueSheet = CriAtom.AddCueSheet(cueSheetName,
            cueFileName + ".acb", cueFileName + ".awb", null);

        if (cueSheet == null) {
            return false;
        }

        return true;
    }

    private static bool isLoaded(string cueSheetName) {
        var cueSheet = CriAtom.GetCueSheet(cueSheetName);
        if (cueSheet == null) {
            return false;
        }
        return true;
    }

    public static void Dispose(string cueSheetName) {
        var cueSheet = CriAtom.GetCueSheet(cueSheetName);
        // Removes the sheet only when a sheet with that name is registered.
        if (cueSheet != null) {
            CriAtom.RemoveCueSheet(cueSheetName);
        }
    }
}
