/*
 * Bridges the game to the cloud library's Cloud API: initialization and sign-in, leaderboards,
 * achievements, and saving or loading the game's data files through CloudVariables. Achievement
 * unlocks that cannot be sent are kept as a comma-separated list in PlayerPrefs and retried after
 * each sign-in. Backup and restore run in the nested DataRestore, whose Update is driven from this
 * MonoBehaviour's Update and handles one file per frame. Backup ends by calling
 * SaveToClousStorage; restore starts only after Cloud.Storage.Load has filled CloudVariables and
 * the player confirms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Trollpants.CloudOnce;
using Trollpants.CloudOnce.Internal;
using UnityEngine;
using UnityEngine.Events;

public class AlletraCloud : SingletonMonoBehaviour<AlletraCloud>
{
    /// <summary>
    /// State machine that copies the nine local data files to or from CloudVariables. A new Restore
    /// or Backup is accepted only when no run is in progress, that is in the Init or End state.
    /// </summary>
    public class DataRestore
    {
        public delegate void DataBackupCompleteEventHandler(bool result);

        public delegate void DataRestoreCompleteEventHandler();

        private enum eDataRestoreState
        {
            Invalid = -1,
            Init,
            Restore,
            Backup,
            End
        }

        /// <summary>
        /// One file to transfer: its local path, the cloud string captured when the queue was
        /// built, and a setter that writes a new string back into the matching CloudVariables
        /// entry.
        /// </summary>
        public class DataQueue
        {
            public string FileName;

            public string Data;

            public Action<string> SetCloudData;

            public DataQueue(string fileName, string data, Action<string> setCloudData)
            {
                FileName = fileName;
                Data = data;
                SetCloudData = setCloudData;
            }
        }

        /// <summary>
        /// Starts at Init, the enum's zero value; Update does nothing until Restore or Backup
        /// changes it.
        /// </summary>
        private eDataRestoreState state;

        private Queue<DataQueue> restoreQueues;

        private Queue<DataQueue> backupQueue;

        public DataRestoreCompleteEventHandler OnDataRestoreCompleteCallback;

        public DataBackupCompleteEventHandler OnDataBackupCompleteCallback;

        /// <summary>
        /// Snapshots the current CloudVariables strings into a fresh queue, so restore writes
        /// whatever the last cloud load left there; the file work itself happens later, across
        /// Update calls.
        /// </summary>
        public void Restore()
        {
            if (state == eDataRestoreState.Restore || state == eDataRestoreState.Backup)
            {
                return;
            }
            AddDataQueue(out restoreQueues);
            state = eDataRestoreState.Restore;
        }

        public void Backup()
        {
            if (state == eDataRestoreState.Restore || state == eDataRestoreState.Backup)
            {
                return;
            }
            AddDataQueue(out backupQueue);
            state = eDataRestoreState.Backup;
        }

        /// <summary>
        /// Entries are processed in this order, player data first and user settings last. A new
        /// queue replaces any earlier one, so leftovers from a previous run are dropped.
        /// </summary>
        private void AddDataQueue(out Queue<DataQueue> queues)
        {
            queues = new Queue<DataQueue>();
            queues.Enqueue(new DataQueue(Global.playerDataPath, CloudVariables.PlayerData, d => CloudVariables.PlayerData = d));
            queues.Enqueue(new DataQueue(Global.GameLogPath, CloudVariables.GameHistory, d => CloudVariables.GameHistory = d));
            queues.Enqueue(new DataQueue(Global.statisticsDataPath, CloudVariables.GameStatistics, d => CloudVariables.GameStatistics = d));
            queues.Enqueue(new DataQueue(Global.packageStateDataPath, CloudVariables.PackageState, d => CloudVariables.PackageState = d));
            queues.Enqueue(new DataQueue(Global.downloadVersionFilePath, CloudVariables.DownloadVersion, d => CloudVariables.DownloadVersion = d));
            queues.Enqueue(new DataQueue(Global.purchasedPackagePath, CloudVariables.PurchasedPackage, d => CloudVariables.PurchasedPackage = d));
            queues.Enqueue(new DataQueue(Global.AchievementStatePath, CloudVariables.AchievementState, d => CloudVariables.AchievementState = d));
            queues.Enqueue(new DataQueue(Global.skinStatePath, CloudVariables.SkinState, d => CloudVariables.SkinState = d));
            queues.Enqueue(new DataQueue(Global.userSettingsPath, CloudVariables.PlayerSettings, d => CloudVariables.PlayerSettings = d));
        }

        /// <summary>
        /// Handles at most one queued file per call, so nine files take nine frames. The state
        /// becomes End before the completion step, so a completion callback may start a new run.
        /// </summary>
        public void Update()
        {
            switch (state)
            {
                case eDataRestoreState.Restore:
                    if (restoreQueues.Count > 0)
                    {
                        DataQueue dataQueue = restoreQueues.Dequeue();
                        // No cloud copy for this file means the local file is deleted, so after
                        // restore the local files match what the cloud held.
                        if (string.IsNullOrEmpty(dataQueue.Data))
                        {
                            if (System.IO.File.Exists(dataQueue.FileName))
                            {
                                System.IO.File.Delete(dataQueue.FileName);
                            }
                        }
                        else
                        {
                            FileSaver.Restore(dataQueue.FileName, dataQueue.Data);
                        }

                        if (restoreQueues.Count <= 0)
                        {
                            state = eDataRestoreState.End;
                            if (OnDataRestoreCompleteCallback != null)
                            {
                                OnDataRestoreCompleteCallback();
                            }
                        }
                    }
                    break;
                case eDataRestoreState.Backup:
                    if (backupQueue.Count > 0)
                    {
                        DataQueue dataQueue = backupQueue.Dequeue();
                        dataQueue.Data = FileSaver.Backup(dataQueue.FileName);
                        dataQueue.SetCloudData(dataQueue.Data);
                        // Subscribes for the save result before requesting the upload, so the
                        // result cannot arrive before the handler is attached.
                        if (backupQueue.Count <= 0)
                        {
                            state = eDataRestoreState.End;
                            Cloud.OnCloudSaveComplete += OnCloudSaveComplete;
                            SingletonMonoBehaviour<AlletraCloud>.Instance.SaveToClousStorage();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Removes itself so each backup run reports once, passing the result on unchanged.
        /// </summary>
        private void OnCloudSaveComplete(bool result)
        {
            Cloud.OnCloudSaveComplete -= OnCloudSaveComplete;
            if (OnDataBackupCompleteCallback != null)
            {
                OnDataBackupCompleteCallback(result);
            }
        }
    }

    public const string LEADER_BOARD_ID_PACK_HIGH_SCORE_PREFIX = "PackHighScore_";

    /// <summary>
    /// PlayerPrefs key for the comma-separated list of achievement ids waiting to be sent.
    /// </summary>
    private const string ACHIEVEMENT_QUEUE_PLAYER_PREFS_KEY = "AchievementQueue";

    private const string GPGS_AUTO_SIGNIN_PLAYER_PREFS_KEY = "GPGSAutoSignIn";

    /// <summary>
    /// Stored as 1 or 0; a missing key reads as OFF, so auto sign-in stays off until
    /// UpdateAutoSignIn(true) runs.
    /// </summary>
    private const int GPGS_AUTO_SIGNIN_ON = 1;

    private const int GPGS_AUTO_SIGNIN_OFF = 0;

    private bool isInitialized;

    /// <summary>
    /// Set on pause so that only a resume following a recorded pause re-runs Initialize.
    /// </summary>
    private bool isApplicationPaused;

    public DataRestore dataRestore { get; private set; }

    public bool IsInitialized
    {
        get
        {
            return isInitialized;
        }
    }

    /// <summary>
    /// Creates the DataRestore here because Update calls into it on every frame.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        dataRestore = new DataRestore();
    }

    private void Update()
    {
        dataRestore.Update();
    }

    /// <summary>
    /// Removing before adding keeps each handler subscribed once even if this runs again; removing
    /// an absent handler does nothing in C#.
    /// </summary>
    private void AttachedEvent()
    {
        Cloud.OnInitializeComplete -= OnInitializeComplete;
        Cloud.OnSignedInChanged -= OnSignedInChangedCallback;
        Cloud.OnInitializeComplete += OnInitializeComplete;
        Cloud.OnSignedInChanged += OnSignedInChangedCallback;
    }

    /// <summary>
    /// The first call attaches events and starts Cloud initialization with the saved auto sign-in
    /// choice. Later calls, such as on resume, only retry sign-in when the player is signed out and
    /// auto sign-in is on, with OnSignedInChanged as the direct callback.
    /// </summary>
    public void Initialize()
    {
        if (isInitialized)
        {
            if (!Cloud.IsSignedIn && IsAutoSignIn())
            {
                Cloud.SignIn(true, OnSignedInChanged);
            }
        }
        else
        {
            AttachedEvent();
            Cloud.Initialize(true, IsAutoSignIn(), true);
        }
    }

    /// <summary>
    /// One-shot: removes itself and marks the cloud ready, which gates leaderboard, achievement and
    /// restore calls.
    /// </summary>
    private void OnInitializeComplete()
    {
        Cloud.OnInitializeComplete -= OnInitializeComplete;
        isInitialized = true;
    }

    /// <summary>
    /// Also one-shot, so later sign-in changes reach OnSignedInChanged only through the SignIn
    /// callback in Initialize.
    /// </summary>
    private void OnSignedInChangedCallback(bool isSignIn)
    {
        Cloud.OnSignedInChanged -= OnSignedInChangedCallback;
        OnSignedInChanged(isSignIn);
    }

    /// <summary>
    /// On sign-in, runs a silent backup when cloud save is active (no barrier, no result popup) and
    /// resends queued achievements; sign-out does nothing.
    /// </summary>
    private void OnSignedInChanged(bool isSignIn)
    {
        if (isSignIn)
        {
            if (IsActiveCloudSave())
            {
                DataBackUp(true);
            }
            ReUploadAchievement();
        }
    }

    /// <summary>
    /// Reads a static property of the Leaderboards type by name through reflection, so id must
    /// match a property name exactly; the value is cast with as, giving null if it is not a
    /// UnifiedLeaderboard.
    /// </summary>
    public UnifiedLeaderboard GetLeaderBoard(string id)
    {
        Type cloudType = Type.GetType("Trollpants.CloudOnce.Leaderboards");
        PropertyInfo property = cloudType.GetProperty(id);
        return property.GetGetMethod().Invoke(null, null) as UnifiedLeaderboard;
    }

    public void SubmitLeaderBoards(UnifiedLeaderboard leaderboard, long score)
    {
        SubmitLeaderBoards(leaderboard.ID, score);
    }

    /// <summary>
    /// Scores sent before initialization are dropped, not queued the way achievements are.
    /// </summary>
    public void SubmitLeaderBoards(string leaderboardId, long score)
    {
        if (isInitialized)
        {
            Cloud.Leaderboards.SubmitScore(leaderboardId, score);
        }
    }

    public void UnlockAchievement(UnifiedAchievement achievement)
    {
        UnlockAchievement(achievement.ID);
    }

    /// <summary>
    /// Queues the id for a later retry when the cloud is not ready yet or the unlock request
    /// reports an error.
    /// </summary>
    private void UnlockAchievement(string achievementId)
    {
        if (isInitialized)
        {
            Cloud.Achievements.UnlockAchievement(achievementId, delegate (CloudRequestResult<bool> obj)
           {
               if (obj.HasError)
               {
                   SaveUnsendAchievement(achievementId);
               }
           });
        }
        else
        {
            SaveUnsendAchievement(achievementId);
        }
    }

    public void ShowLeaderBoards(UnifiedLeaderboard leaderboards = null)
    {
        if (!Cloud.IsSignedIn)
        {
            PopupMenuLoader.LoadDialogPopup(LocalizeManager.Text("COMMON_NOT_SIGNIN_TITLE"), LocalizeManager.Text("COMMON_NOT_SIGNIN_DESC"));
            return;
        }
        if (isInitialized)
        {
            if (leaderboards == null)
            {
                Cloud.Leaderboards.ShowOverlay(string.Empty);
            }
            else
            {
                leaderboards.ShowOverlay();
            }
        }
    }

    public void ShowAchievement()
    {
        if (!Cloud.IsSignedIn)
        {
            PopupMenuLoader.LoadDialogPopup(LocalizeManager.Text("COMMON_NOT_SIGNIN_TITLE"), LocalizeManager.Text("COMMON_NOT_SIGNIN_DESC"));
            return;
        }
        if (isInitialized)
        {
            Cloud.Achievements.ShowOverlay();
        }
    }

    /// <summary>
    /// Stores ids as one comma-joined string and skips ids already present: with "a,b" saved,
    /// adding "c" stores "a,b,c", while adding "b" changes nothing.
    /// </summary>
    private void SaveUnsendAchievement(string achievementId)
    {
        List<string> list = null;
        string savedQueue = PlayerPrefs.GetString(ACHIEVEMENT_QUEUE_PLAYER_PREFS_KEY, string.Empty);
        if (string.IsNullOrEmpty(savedQueue))
        {
            list = new List<string>();
        }
        else
        {
            list = new List<string>();
            list.AddRange(savedQueue.Split(','));
            if (list.Contains(achievementId))
            {
                return;
            }
        }
        list.Add(achievementId);
        string value = string.Join(",", list.ToArray());
        PlayerPrefs.SetString(ACHIEVEMENT_QUEUE_PLAYER_PREFS_KEY, value);
    }

    /// <summary>
    /// Removes every copy of the id; removing the last one saves an empty string, which the readers
    /// treat as no queue.
    /// </summary>
    private void RemoveUnsendAchievement(string achievementId)
    {
        string savedQueue = PlayerPrefs.GetString(ACHIEVEMENT_QUEUE_PLAYER_PREFS_KEY, string.Empty);
        if (string.IsNullOrEmpty(savedQueue))
        {
            return;
        }
        List<string> list = new List<string>();
        list.AddRange(savedQueue.Split(','));
        list.RemoveAll((string m) => m.Equals(achievementId));
        string value = string.Join(",", list.ToArray());
        PlayerPrefs.SetString(ACHIEVEMENT_QUEUE_PLAYER_PREFS_KEY, value);
    }

    /// <summary>
    /// Sends each queued id again; an id leaves the queue only when its callback reports a true
    /// result, so failed ones wait for the next sign-in. Each callback re-reads PlayerPrefs before
    /// removing its own id.
    /// </summary>
    private void ReUploadAchievement()
    {
        string savedQueue = PlayerPrefs.GetString(ACHIEVEMENT_QUEUE_PLAYER_PREFS_KEY, string.Empty);
        if (string.IsNullOrEmpty(savedQueue))
        {
            return;
        }
        List<string> list = new List<string>();
        list.AddRange(savedQueue.Split(','));
        for (int i = 0; i < list.Count; i++)
        {
            // Copied into a local so each callback removes its own id rather than reading list[i]
            // after the loop has moved on.
            string achievementId = list[i];
            Cloud.Achievements.UnlockAchievement(achievementId, delegate (CloudRequestResult<bool> obj)
            {
                if (obj.Result)
                {
                    RemoveUnsendAchievement(achievementId);
                }
            });
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            isApplicationPaused = true;
        }
        else if (isApplicationPaused)
        {
            isApplicationPaused = false;
            Initialize();
        }
    }

    public bool IsAutoSignIn()
    {
        return PlayerPrefs.GetInt(GPGS_AUTO_SIGNIN_PLAYER_PREFS_KEY, GPGS_AUTO_SIGNIN_OFF) == GPGS_AUTO_SIGNIN_ON;
    }

    /// <summary>
    /// Cloud save counts as active only when the player turned it on and is registered; the sign-in
    /// backup and SaveToClousStorage both check this.
    /// </summary>
    public bool IsActiveCloudSave()
    {
        return PlayerData.GetIsActiveCloudSave() && PlayerData.IsPlayerRegistered();
    }

    /// <summary>
    /// Stamps the local current time into CloudVariables.UpdateDateTime before saving; the restore
    /// prompt later shows it as the save date. Does nothing when cloud save is inactive.
    /// </summary>
    public void SaveToClousStorage()
    {
        if (IsActiveCloudSave())
        {
            CloudVariables.UpdateDateTime = DateTime.Now;
            Cloud.Storage.Save();
        }
    }

    public void UpdateAutoSignIn(bool isAutoSignIn)
    {
        int value = (!isAutoSignIn) ? GPGS_AUTO_SIGNIN_OFF : GPGS_AUTO_SIGNIN_ON;
        PlayerPrefs.SetInt(GPGS_AUTO_SIGNIN_PLAYER_PREFS_KEY, value);
    }

    /// <summary>
    /// Decodes the Base64 text, then deserializes it with BinaryFormatter restricted by
    /// FileSaver.SaveDataBinder to T. Bad Base64, an empty byte array, a serialization error or a
    /// wrong resulting type all yield default(T), which for PlayerData.Player is null and acts as
    /// the no-data signal.
    /// </summary>
    public T Restore<T>(string cloudData)
    {
        T result = default(T);
        byte[] array = new byte[0];
        try
        {
            array = Convert.FromBase64String(cloudData);
        }
        catch (FormatException)
        {
            return result;
        }
        if (array.Length <= 0)
        {
            return result;
        }
        using (System.IO.MemoryStream serializationStream = new System.IO.MemoryStream(array))
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            binaryFormatter.Binder = new FileSaver.SaveDataBinder(typeof(T));
            try
            {
                result = (T)binaryFormatter.Deserialize(serializationStream);
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
            }
            catch (InvalidCastException)
            {
            }
        }
        return result;
    }

    /// <summary>
    /// With ignore false, shows the barrier and routes the result to
    /// OnCloudSavedGameCompleteCallback for a popup; with ignore true neither happens. The request
    /// is ignored while another restore or backup runs.
    /// </summary>
    public void DataBackUp(bool ignore = false)
    {
        if (!ignore)
        {
            OutGameScene.ShowBarrier();
            dataRestore.OnDataBackupCompleteCallback = OnCloudSavedGameCompleteCallback;
        }
        dataRestore.Backup();
    }

    /// <summary>
    /// Success shows a done message and lifts the barrier. On failure the dialog offers two
    /// actions: one lifts the barrier, the other closes the dialog and starts the backup again with
    /// this same handler while the barrier stays up.
    /// </summary>
    private void OnCloudSavedGameCompleteCallback(bool result)
    {
        if (result)
        {
            PopupMenuLoader.LoadDialogPopup(string.Empty, LocalizeManager.Text("OPTION_GAMEDATA_SAVE_DONE"));
            OutGameScene.HideBarrier();
        }
        else
        {
            PopupMenuLoader.LoadSelectDialogPopup(string.Empty, LocalizeManager.Text("OPTION_GAMEDATA_SAVE_RETRY"), delegate
            {
                OutGameScene.HideBarrier();
            }, delegate
            {
                PopupMenuLoader.CloseTopMenu();
                AlletraCloud instance = SingletonMonoBehaviour<AlletraCloud>.Instance;
                instance.dataRestore.OnDataBackupCompleteCallback = OnCloudSavedGameCompleteCallback;
                instance.dataRestore.Backup();
            });
        }
    }

    /// <summary>
    /// Works only after initialization. When signed in, subscribes for the load result, then loads
    /// cloud storage into CloudVariables; the barrier stays up until the result arrives.
    /// </summary>
    public void UserDataRestore()
    {
        if (IsInitialized)
        {
            if (Cloud.IsSignedIn)
            {
                OutGameScene.ShowBarrier();
                Cloud.OnCloudLoadComplete += OnCloudLoadCompleteCallback;
                Cloud.Storage.Load();
            }
            else
            {
                PopupMenuLoader.LoadDialogPopup(LocalizeManager.Text("COMMON_NOT_SIGNIN_TITLE"), LocalizeManager.Text("COMMON_NOT_SIGNIN_DESC"));
            }
        }
    }

    /// <summary>
    /// Unsubscribes first so one load gives one prompt. The player data is decoded only to confirm
    /// it exists and to show the name and save time; the files themselves are restored later, from
    /// the dialog.
    /// </summary>
    private void OnCloudLoadCompleteCallback(bool result)
    {
        Cloud.OnCloudLoadComplete -= OnCloudLoadCompleteCallback;
        OutGameScene.HideBarrier();
        if (result)
        {
            PlayerData.Player player = Restore<PlayerData.Player>(CloudVariables.PlayerData);
            if (player == null)
            {
                PopupMenuLoader.LoadDialogPopup(LocalizeManager.Text("RECOVERY_NO_DATA_ERROR_TITLE"), LocalizeManager.Text("RECOVERY_NO_DATA_ERROR_DESC"));
            }
            else
            {
                // Fills each placeholder separately: four-digit year, two-digit month and day, and
                // 24-hour HH:mm time.
                DateTime updateDateTime = CloudVariables.UpdateDateTime;
                string message = LocalizeManager.ReplaceIdText("RECOVERY_SAVED_DATA_DATE", "PLAYER_NAME", player.PlayerName);
                message = LocalizeManager.ReplaceText(message, "[DATE_YEAR]", updateDateTime.ToString("yyyy"));
                message = LocalizeManager.ReplaceText(message, "[DATE_MONTH]", updateDateTime.ToString("MM"));
                message = LocalizeManager.ReplaceText(message, "[DATE_DAY]", updateDateTime.ToString("dd"));
                message = LocalizeManager.ReplaceText(message, "[DATE_TIME]", updateDateTime.ToString("HH:mm"));
                // The restore runs from the dialog's onNegative action; the other action is null.
                UnityAction onNegative = OnRestoreUserDataCallback;
                PopupMenuLoader.LoadSelectDialogPopup(LocalizeManager.Text("RECOVERY_ASK_TITLE"), message, null, onNegative);
            }
        }
        else
        {
            PopupMenuLoader.LoadDialogPopup(LocalizeManager.Text("RECOVERY_READ_ERROR_TITLE"), LocalizeManager.Text("RECOVERY_READ_ERROR_DESC"));
        }
    }

    /// <summary>
    /// Closes the prompt, raises the barrier and restores the files over the next frames. On
    /// completion it logs an analytics event and shows a dialog whose action calls
    /// GlobalInitializer.ReStart.
    /// </summary>
    private void OnRestoreUserDataCallback()
    {
        PopupMenuLoader.CloseTopMenu();
        OutGameScene.ShowBarrier();
        dataRestore.OnDataRestoreCompleteCallback = delegate
        {
            OutGameScene.HideBarrier();
            TotalAnalytics.CustomEvent("UT_Client_DataRecovery", "recovery", true, TotalAnalytics.eType.All);
            PopupMenuLoader.LoadDialogPopup(LocalizeManager.Text("RECOVERY_RESTART_TITLE"), LocalizeManager.Text("RECOVERY_RESTART_DESC"), delegate
            {
                GlobalInitializer.ReStart();
            });
        };
        dataRestore.Restore();
    }
}
