/*
 * Holds the stage rows of each avatar's in-game model as a serialized list appended through
 * ImportCsv. Lookups go by game avatar id, by avatar id, or for an avatar's highest stage.
 * GameAvatarManager compares each row's Percent before moving an enemy to its next stage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameAvatarMaster : ScriptableObject
{
    [SerializeField]
    private List<GameAvatar> gameAvatarList = new List<GameAvatar>();

    public List<GameAvatar> GameAvatarList
    {
        get
        {
            return gameAvatarList;
        }
    }

    [Serializable]
    public class GameAvatar
    {
        [SerializeField]
        private int gameAvatarId = 0;
        [SerializeField]
        private int avatarId = 0;
        [SerializeField]
        private int stage = 0;
        [SerializeField]
        private string avatarPrefab = null;
        [SerializeField]
        private int percent = 0;

        public GameAvatar(int gameAvatarId, int avatarId, int stage, string avatarPrefab, int percent)
        {
            this.gameAvatarId = gameAvatarId;
            this.avatarId = avatarId;
            this.stage = stage;
            this.avatarPrefab = avatarPrefab;
            this.percent = percent;
        }

        public int GameAvatarId { get { return gameAvatarId; } }
        public int AvatarId { get { return avatarId; } }
        public int Stage { get { return stage; } }
        public string AvatarPrefab { get { return avatarPrefab; } }
        public int Percent { get { return percent; } }
    }

    public GameAvatar GetGameAvatar(int gameAvatarId)
    {
        return gameAvatarList.Find(a => a.GameAvatarId == gameAvatarId);
    }

    public List<GameAvatar> GetGameAvatarList(int avatarId)
    {
        // Keeps stored order, so callers taking [0] get the first listed row, not the lowest
        // stage.
        return gameAvatarList.FindAll(a => a.AvatarId == avatarId);
    }

    /// <summary>
    /// Only stages above 0 qualify, and ties keep the earlier row. Stages 1, 3, 2 return the stage
    /// 3 row, and no qualifying row returns null.
    /// </summary>
    public GameAvatar GetGameAvatarLastStage(int avatarId)
    {
        int maxStage = 0;
        GameAvatar gameAvatar = null;
        foreach(var gameAvatarData in gameAvatarList)
        {
            if(gameAvatarData.AvatarId == avatarId && gameAvatarData.Stage > maxStage)
            {
                maxStage = gameAvatarData.Stage;
                gameAvatar = gameAvatarData;
            }
        }

        return gameAvatar;
    }

    public void ImportCsv(GameAvatar gameAvatar)
    {
        gameAvatarList.Add(gameAvatar);
    }
}
