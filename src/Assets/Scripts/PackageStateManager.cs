/*
 * Keeps per-package progress: the highest unlocked difficulty, whether its unlock effect has been
 * shown, and the level last chosen. States live in one dictionary keyed by package id and are
 * created with defaults the first time an id is asked for. Initialize or Load must run before any
 * other call, because every accessor reads the loaded data. Methods that call Save write the file
 * and push the same JSON to cloud storage.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using UnityEngine;
using System.Collections.Generic;

public static class PackageStateManager {
    [Serializable]
	public class StateData {
	    public int version = 1;
	    [OptionalField]
	    public IDictionary<int, PackageState> state 
            = new Dictionary<int, PackageState>();
	}

	[Serializable]
	public class PackageState {

		public bool IsDoneUnlockEffect { get; private set;}
		public PlayerData.eGameLevel UnLockGameLevel {get; private set;}
		public PlayerData.eGameLevel SelectedGameLevel {get; private set;}

		public PackageState() {
			UnLockGameLevel = PlayerData.eGameLevel.EASY;
			IsDoneUnlockEffect = true; // 初期はunlock不要だから演出をやった状態にしている

			SelectedGameLevel = PlayerData.eGameLevel.EASY;
		}

		public void UnLockLevel() {
			// Steps one level up the chain EASY, NORMAL, HARD, ENDLESS, and stays at ENDLESS.
			// EXPERT is not in the chain and is left as it is. For example, NORMAL becomes HARD
			// and the effect flag turns false until DoneUnlockEffect.
			switch(UnLockGameLevel) {
				case PlayerData.eGameLevel.EASY:
				UnLockGameLevel = PlayerData.eGameLevel.NORMAL;
					break;
				case PlayerData.eGameLevel.NORMAL:
				UnLockGameLevel = PlayerData.eGameLevel.HARD;
					break;
				case PlayerData.eGameLevel.HARD:
				UnLockGameLevel = PlayerData.eGameLevel.ENDLESS;
					break;
				case PlayerData.eGameLevel.ENDLESS:
				UnLockGameLevel = PlayerData.eGameLevel.ENDLESS;
					break;
			}
			// unlockが行われた場合は、選択したレベルの演出をやっていないという状態にする
			IsDoneUnlockEffect = false;
		}

		public void DoneUnlockEffect() {
			IsDoneUnlockEffect = true;
		}

		public void SetLastPlayGameLevel(PlayerData.eGameLevel level) {
			SelectedGameLevel = level;
		}
	}

	private static StateData stateData;

	public static bool Initialize() {
        Load();
        return true;
    }

    public static void UnLockLevel(int packageId) {
    	GetPackageState(packageId).UnLockLevel();
    	Save();
    }

    public static PlayerData.eGameLevel GetUnLockLevel(int packageId) {
    	return GetPackageState(packageId).UnLockGameLevel;
    }

    public static void DoneUnlockEffect(int packageId) {
    	GetPackageState(packageId).DoneUnlockEffect();
    	Save();
    }

    public static bool IsDoneUnlockEffect(int packageId) {
    	return GetPackageState(packageId).IsDoneUnlockEffect;
    }

    public static void SetLastPlayGameLevel(int packageId, PlayerData.eGameLevel level) {
    	// Only changes memory; the value is written the next time another call saves.
    	GetPackageState(packageId).SetLastPlayGameLevel(level);
    }

    public static PlayerData.eGameLevel GetLastPlayGameLevel(int packageId) {
    	return GetPackageState(packageId).SelectedGameLevel;
    }

    static PackageState GetPackageState(int packageId) {
    	// Unknown ids get a fresh state at EASY with the effect marked done, so lookups never
    	// return null.
    	if (!stateData.state.ContainsKey(packageId)) {
    		stateData.state.Add(packageId, new PackageState());
    	}
    	return stateData.state[packageId];
    }

    public static bool Save() {
		string json = null;
		if (FileSaver.Save(Global.packageStateDataPath, stateData, out json)) {

            // The cloud copy is updated only after the local file save succeeds.
            Trollpants.CloudOnce.CloudVariables.PackageState = json;
            SingletonMonoBehaviour<AlletraCloud>.Instance.SaveToClousStorage();

			return true;
		}

		return false;
	}

	public static void Load() {
		stateData = FileSaver.Load<StateData>(Global.packageStateDataPath);
		// If FileSaver returns null, progress starts from an empty dictionary.
		if(null == stateData) {
			stateData = new StateData();
		}
	}

}
