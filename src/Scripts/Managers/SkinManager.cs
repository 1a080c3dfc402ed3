/*
 * Keeps skin master data and per-skin unlock and confirmation flags in static fields. Initialize
 * loads the two masters from asset bundles and the flags from a save file. The lookups by ID call
 * Initialize again when a master is still null. GetSkinDetailBySkinId chains a skin lookup with
 * the current game level to reach a detail record. SetUnlocked and SetConfirmed change the shared
 * flag dictionary and at once write it through SaveFile, which also pushes the serialized string
 * to cloud variables and cloud storage.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkinManager {

    [System.Serializable]
    public class SKinState {
        public int version;//組立・出荷日

        public Dictionary<int,State> stateData;
        [System.Serializable]
        public class State {
            public bool isUnlocked;
            public bool isConfirmed;


            public State() {
                isUnlocked = false;
                isConfirmed = false;
            }
        }

        public SKinState() {
            stateData = new Dictionary<int, State>();
        }
    }


    [SerializeField]
    static SkinMaster skinMaster;
    [SerializeField]
    static SkinDetailMaster skinDetailMaster;


    /// <summary>
    /// Shared flag state; null until LoadFile runs, which puts an empty SKinState in its place when
    /// nothing could be loaded.
    /// </summary>
    static SKinState skinState;

    public static void Initialize() {

        skinMaster = AssetBundleResouces.GetSkinMaster();

        skinDetailMaster = AssetBundleResouces.GetSkinDetailMaster();

        LoadFile();
    }
    /// <summary>
    /// 指定したスキンIDのスキン情報を返します
    /// </summary>
    /// <param name="skinId"> スキンID</param>
    /// <returns> スキン情報</returns>
    public static SkinMaster.Skin GetSkin(int skinId) {
        if (skinMaster == null) { Initialize(); }
        // First throws InvalidOperationException when no skin has the ID, so callers must pass an
        // ID that is present in the master.
        return skinMaster.SkinList.First(s => s.Id == skinId);
    }
    /// <summary>
    /// 指定したスキン詳細IDのスキン詳細情報を返します
    /// </summary>
    /// <param name="skinDetailId"> スキン詳細ID</param>
    /// <returns> スキン詳細情報</returns>
    public static SkinDetailMaster.SkinDetail GetSkinDetail(int skinDetailId) {
        if (skinDetailMaster == null) { Initialize(); }
        return skinDetailMaster.SkinDetailList.First(s => s.SkinDetailId == skinDetailId);
    }
    /// <summary>
    /// 指定したスキンIDのスキン詳細を返します
    /// </summary>
    /// <param name="skinId">スキンID</param>
    /// <returns>スキン詳細情報</returns>
    public static SkinDetailMaster.SkinDetail GetSkinDetailBySkinId(int skinId) {
        // The detail ID depends on the difficulty: with GameLevel HARD, for example, the skin's
        // hard detail ID is taken and then resolved through GetSkinDetail.
        int id = GetSkin(skinId).GetSkinDetailId(GameInfomationManager.GameLevel);
        return GetSkinDetail(id);
    }
    /// <summary>
    /// スキン郡の情報を返します
    /// </summary>
    /// <returns> リストでスキン情報を返します</returns>
    public static List<SkinMaster.Skin> GetSkinList() {
        // Unlike GetSkin, this does not call Initialize and returns null while the masters are not
        // loaded.
        if (skinMaster == null) { return null; }
        return skinMaster.SkinList;
    }

    public static int GetSkinCount() {
        return skinMaster.SkinList.Count();
    }


    /// <summary>
    /// 引数で渡したスキンIDのスキンをアンロックします
    /// </summary>
    /// <param name="skinId"> スキンID</param>
    public static void SetUnlocked(int skinId) {
        // Creates a default entry with both flags false, so the first unlock of a skin has
        // somewhere to be recorded.
        if (!skinState.stateData.ContainsKey(skinId)) {
            skinState.stateData[skinId] = new SKinState.State();
        }

        skinState.stateData[skinId].isUnlocked = true;
        SaveFile();
    }


    /// <summary>
    /// 引数で渡したスキンIDのスキンを確認済みにします
    /// </summary>
    /// <param name="skinId"> スキンID</param>
    public static void SetConfirmed(int skinId) {
        // Confirmation applies only to skins that already have an entry; confirming a skin that
        // was never unlocked changes and saves nothing.
        if (!skinState.stateData.ContainsKey(skinId)) {
            return;
        }
        skinState.stateData[skinId].isConfirmed = true;
        SaveFile();
    }

    public static bool SaveFile() {
        string stateString = null;

        // The cloud copy is updated only when the local save succeeded, using the string FileSaver
        // produced.
        if (FileSaver.Save(Global.skinStatePath, skinState, out stateString)) {
            Trollpants.CloudOnce.CloudVariables.SkinState = stateString;
            SingletonMonoBehaviour<AlletraCloud>.Instance.SaveToClousStorage();
            return true;
        }
        return false;

    }

    public static void LoadFile() {

        skinState = FileSaver.Load<SKinState>(Global.skinStatePath);
        if (skinState == null) {
            skinState = new SKinState();
        }

    }
    /// <summary>
    /// 指定したスキンIDのスキンが利用できるかどうか
    /// </summary>
    /// <param name="skinId">スキンＩＤ</param>
    /// <returns>利用できるかどうか</returns>
    public static bool GetUnclockInfoBySkinId(int skinId) {

        if (skinState == null) {
            LoadFile();
        }

        if (skinState.stateData.Count == 0) {
            return false;
        }

        // A missing key leaves the sequence empty, so FirstOrDefault yields false and unknown
        // skins read as locked.
        return skinState.stateData
            .Where(s => s.Key == skinId)
            .Select(s => s.Value.isUnlocked)
            .FirstOrDefault();
    }
    /// <summary>
    /// 指定したスキンIDが確認済みかどうか
    /// </summary>
    /// <param name="skinId"> スキンID</param>
    /// <returns> 確認済みかどうか</returns>
    public static bool GetConformInfoBySkinId(int skinId) {

        // Unlike the unlock query, a null state returns false here instead of loading the file.
        if (skinState == null) { return false;}

        return skinState.stateData
             .Where(s => s.Key == skinId)
             .Select(s => s.Value.isConfirmed)
             .FirstOrDefault();
    }

    public static int GetUnlockSkinCount() {
        if (skinState == null) {
            return 0;
        }
        // Counts only entries whose unlock flag is true, whatever their confirmation flag.
        return skinState.stateData
            .Where(s => s.Value.isUnlocked == true).Count();
    }
}
