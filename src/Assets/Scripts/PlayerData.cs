/*
 * Holds the local player profile behind static accessors. Initialize loads the Player from its
 * file or, if there is none, creates one with defaults and saves it; every other accessor assumes
 * this has run. Each Change method on Player returns false and skips saving when the value is
 * unchanged; otherwise it sets the value and calls Save. Save writes the file, copies the same
 * JSON to the cloud variable and asks the cloud store to save. The static wrappers discard those
 * results.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Trollpants.CloudOnce;

/// <summary>
/// データサーバーに登録
/// </summary>
public static class PlayerData {

	/// <summary>
	/// 端末に保存
	/// </summary>
	[System.Serializable]
	public class Player {

    	public Player()
    	{
    		// Defaults for a new install: unregistered, no packages or avatars, avatar 1 selected,
    		// recording off, push notifications on, cloud save off.
    		registered = false;
    		havePackageList = new List<int> ();
    		avatarInfo = new List<AvatarStatus>();

    		//All default value
			PlayerName = string.Empty;
			SelectAvatarId = 1;
			RecordingType = eRecordingType.Off;
			IsPushNotificationEnabled = true;
			IsActiveCloudSave = false;
			OfflineNum = 0;
    	}

		public string PlayerName {  get; private set; }
		public int SelectAvatarId { get; private set; }
		public eRecordingType RecordingType {get; private set;}
		public bool IsPushNotificationEnabled {get; private set;}
		public bool IsActiveCloudSave {get; private set;}
		public int OfflineNum {get; private set;}

    	public bool registered;
    	public List<int> havePackageList;
    	public List<AvatarStatus> avatarInfo;

    	public bool RegisterPlayer(string name)
        {
    		// A player already registered cannot be registered again; the flag itself is set by
    		// the static RegisterPlayer.
    		if (registered) {
    			return false;
    		}
    		PlayerName = name;
    		return Save ();
    	}
    	public bool ChangePlayerName(string name)
        {
    		if (PlayerName == name) {
    			return false;
    		}
    		PlayerName = name;
    		return Save ();
    	}
    	public bool ChangeSelectAvatarId(int avatarId)
        {
    		if (SelectAvatarId == avatarId) {
    			return false;
    		}
    		SelectAvatarId = avatarId;
    		return Save ();
    	}
    	public bool RegisterAvatar(int avatarId, int level, int exp, bool isNew)
        {
    		// Looks up the avatar by id. A new id is appended and reported to analytics once; a
    		// known id has its level, exp and new flag overwritten.
    		AvatarStatus status = avatarInfo.Find (a => a.AvatarId == avatarId);

    		// status == null が正常
    		if (status == null) {
    			
    			status = new AvatarStatus ();
    			status.AvatarId = avatarId;
    			status.Level = level;
    			status.Exp = exp;
    			status.IsNew = isNew;

    			avatarInfo.Add (status);
    			TotalAnalytics.CustomEvent ("UT_Own_Avatar", "avatar", "Avatar_" + avatarId, TotalAnalytics.eType.Unity);
    		}
    		else {
    			status.Level = level;
    			status.Exp = exp;
    			status.IsNew = isNew;
    		}

    		// Saves in both branches, so every registration writes the file.
    		return Save ();
    	}

    	public bool ChangeRecordingType(eRecordingType type)
        {
    		if (RecordingType == type) {
    			return false;
    		}
    		RecordingType = type;
    		return Save ();
    	}

    	public bool ChangeIsPushNotificationEnabled(bool isPushNotificationEnabled)
        {
    		if (IsPushNotificationEnabled == isPushNotificationEnabled) {
    			return false;
    		}
    		IsPushNotificationEnabled = isPushNotificationEnabled;
    		return Save ();
    	}

		public bool ChangeIsActiveCloudSave(bool isActiveCloudSave)
		{
			if (IsActiveCloudSave == isActiveCloudSave) {
				return false;
			}
			IsActiveCloudSave = isActiveCloudSave;
			return Save ();
		}

		public bool ChangeOfflineNum(int offlineNum)
		{
			if (OfflineNum == offlineNum) {
				return false;
			}
			OfflineNum = offlineNum;
			return Save ();
		}

    	public bool Save()
        {
            string json = null;
    		if (FileSaver.Save<Player>(Global.playerDataPath, this, out json)) {
                
                CloudVariables.PlayerData = json;
                SingletonMonoBehaviour<AlletraCloud>.Instance.SaveToClousStorage();

				return true;
			}
			return false;
    	}


    	public static Player Load()
        {
            // No file means a first run, and Initialize then creates the defaults.
            if (!System.IO.File.Exists(Global.playerDataPath))
            {
                return null;
            }
    		return FileSaver.Load<Player>(Global.playerDataPath);
    	}

    }

    [System.Serializable]
    public class AvatarStatus {        
        public int AvatarId;
        public int Level;
        public int Exp;
        public bool IsNew;
    }

    /// <summary>
    /// The single profile every static method reads; it is null until Initialize runs.
    /// </summary>
    static Player player;

    public static bool Initialize()
    {
		// load
		player = Player.Load();
		if (player == null) {
			player = new Player ();
			// If the first save fails, Initialize returns false but keeps the default player in
			// memory.
			if (!player.Save ()) {			
				return false;
			}
		}

		return true;
    }

	public static string GetPlayerName()
	{
		return player.PlayerName;
	}

	public static void ChangePlayerName(string name)
	{
		player.ChangePlayerName(name);
	}

	public static int GetSelectAvatarId()
	{
		return player.SelectAvatarId;
	}

	public static void ChangeSelectAvatarId(int avatarId)
	{
		player.ChangeSelectAvatarId(avatarId);
	}

	public static bool RegisterPlayer(string name)
	{
		// Returns false when called before Initialize.
		if (player == null) {
			return false;
		}

		// The name is saved first. Then the flag is set and two starter avatars, ids 1 and 2, are
		// granted at their master minimum level with zero exp and marked new, each grant saving
		// again.
		if (player.RegisterPlayer (name)) {
			player.registered = true;

			var master = AvatarManager.GetAvatarMaster ();
			if (master == null) {
				return false;
			}
			player.RegisterAvatar (1, master.GetAvatar (1).MinLevel, 0, true);
			player.RegisterAvatar (2, master.GetAvatar (2).MinLevel, 0, true);

			player.Save ();

			return true;
		}
		return false;
	}

	public static bool RegisterAvatar(int avatarId, int level, int exp, bool isNew)
	{
		return player.RegisterAvatar (avatarId, level, exp, isNew);
	}

	public static bool IsPlayerRegistered()
	{
        return player.registered;
	}

	public static AvatarStatus GetAvatarStatus(int avatarId)
	{		
		AvatarStatus status = null;
        // Linear scan that returns null when the player does not own that avatar.
        foreach (var target in player.avatarInfo)
        {
            if (target.AvatarId == avatarId)
            {
                status = target;
                break;
            }
        }

		return status;
	}

	public enum eGameMode
	{
		SOLO = 1,
		TIME_ATTACK,
		SINGLE_SKIN
	}

	public enum eGameLevel
	{
		/// <summary>
		/// Numbering starts at 1, so no level has the value 0.
		/// </summary>
		EASY = 1,
		NORMAL,
		HARD,
		ENDLESS,
		EXPERT,
	}

	public enum eRecordingType
	{
		/// <summary>
		/// Off is 0, the value a new Player starts with.
		/// </summary>
		Off = 0,
		On,
		FullOn
	}

	//录屏状态
	public static eRecordingType GetRecordingType()
	{
		return player.RecordingType;
	}

	public static void ChangeRecordingType(eRecordingType type)
	{
		player.ChangeRecordingType (type);
	}

	//Push通知设定
	public static bool GetIsPushNotificationEnabled()
	{
		return player.IsPushNotificationEnabled;
	}

	public static bool GetIsActiveCloudSave()
	{
		return player.IsActiveCloudSave;
	}

	public static void ChangeIsPushNotificationEnabled(bool isPushNotificationEnabled)
	{
		player.ChangeIsPushNotificationEnabled (isPushNotificationEnabled);
	}

	public static void ChangeIsActiveCloudSave(bool isActiveCloudSave)
	{
		player.ChangeIsActiveCloudSave (isActiveCloudSave);
	}

	//离线被发现次数或被发现起算时间
	public static int GetOfflineNum()
	{
		return player.OfflineNum;
	}

	public static void ChangeOfflineNum(int offlineNum)
	{
		player.ChangeOfflineNum (offlineNum);
	}

    public static string ToStringPlayer()
    {
        // Returns only the name and the registration flag, for example "PlayerName:
        // Registered:none" for a new player.
        return string.Format("PlayerName:{0} Registered:{1}",
            player.PlayerName, player.registered ? "registered" : "none");
    }
}
