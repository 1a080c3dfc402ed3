/*
 * Stores the avatar catalogue as a serialized ScriptableObject list, filled row by row through
 * ImportCsv and searched by avatar id. Each Avatar holds its names, description keys, level table
 * id, level bounds and achievement id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AvatarMaster : ScriptableObject
{
    [SerializeField]
    private List<Avatar> avatarList = new List<Avatar>();

    public List<Avatar> AvatarList { get { return avatarList; } }

    [Serializable]
    public class Avatar
    {
        [SerializeField]
        private int avatarId = 0;
        [SerializeField]
        private string avatarName = null;
        [SerializeField]
        private string displayName = null;
        /// <summary>
        /// The two description fields hold keys. Their properties pass each key through
        /// LocalizeManager.Text on every read, while the names are returned as stored.
        /// </summary>
        [SerializeField]
        public string avatarDescription = null;
        [SerializeField]
        public string avatarDescriptionCondition = null;
        /// <summary>
        /// Links to the AvatarLevelTableMaster rows that share this id.
        /// </summary>
        [SerializeField]
        private int avatarLevelTableId = 0;
        [SerializeField]
        private int minLevel = 0;
        [SerializeField]
        private int maxLevel = 0;
        [SerializeField]
        private int achievementId = 0;

        public Avatar (int avatarId, string avatarName, string displayName, string avatarDescription, string avatarDescriptionCondition, int avatarLevelTableId, int minLevel, int maxLevel, int achievementId)
        {
            this.avatarId = avatarId;
            this.avatarName = avatarName;
            this.displayName = displayName;
            this.avatarDescription = avatarDescription;
            this.avatarDescriptionCondition = avatarDescriptionCondition;
            this.avatarLevelTableId = avatarLevelTableId;
            this.minLevel = minLevel;
            this.maxLevel = maxLevel;
            this.achievementId = achievementId;
        }

        public int AvatarId { get { return avatarId; } }
        public string AvatarName { get { return avatarName; } }
        public string DisplayName { get { return displayName; } }
        public string AvatarDescription { get { return LocalizeManager.Text(avatarDescription); } }
        public string AvatarDescriptionCondition { get { return LocalizeManager.Text(avatarDescriptionCondition); } }
        public int AvatarLevelTableId { get { return avatarLevelTableId; } }
        public int MinLevel { get { return minLevel; } }
        public int MaxLevel { get { return maxLevel; } }
        public int AchievementId { get { return achievementId; } }
    }


    public Avatar GetAvatar(int avatarId)
    {
        // Returns the first avatar with the id, or null when none matches.
        return avatarList.Find(a => a.AvatarId == avatarId);
    }

    public void ImportCsv(Avatar avatar)
    {
        // Appends as given, with no check for an existing id.
        avatarList.Add(avatar);
    }
}
