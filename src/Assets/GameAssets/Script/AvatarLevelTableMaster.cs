/*
 * Holds level-progression rows in a ScriptableObject. Each row ties a table id and a level to an
 * experience threshold, a score value, two skill ids and a lumi value. Rows are appended through
 * ImportCsv and queried by table id. GetAvatarLevelTableList filters one table, and every other
 * lookup builds on that filtered list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AvatarLevelTableMaster : ScriptableObject
{
    [SerializeField]
    private List<AvatarLevelTable> avatarLevelTableList = new List<AvatarLevelTable>();

    public List<AvatarLevelTable> AvatarLevelTableList { get { return avatarLevelTableList; } }

    [Serializable]
    public class AvatarLevelTable
    {
        [SerializeField]
        private int id = 0;
        [SerializeField]
        private int avatarLevelTableId = 0;
        [SerializeField]
        private int level = 0;
        [SerializeField]
        private int exp = 0;
        [SerializeField]
        private int scoreValue = 0;
        [SerializeField]
        private int skillId1 = 0;
        [SerializeField]
        private int skillId2 = 0;
        [SerializeField]
        private int lumi = 0;

        public AvatarLevelTable(int id, int avatarLevelTableId, int level, int exp, int scoreValue, int skillId1, int skillId2, int lumi)
        {
            this.id = id;
            this.avatarLevelTableId = avatarLevelTableId;
            this.level = level;
            this.exp = exp;
            this.scoreValue = scoreValue;
            this.skillId1 = skillId1;
            this.skillId2 = skillId2;
            this.lumi = lumi;
        }

        public int Id { get { return id; } }
        public int AvatarLevelTableId { get { return avatarLevelTableId; } }
        public int Level { get { return level; } }
        public int Exp { get { return exp; } }
        public int ScoreValue { get { return scoreValue; } }
        public int SkillId1 { get { return skillId1; } }
        public int SkillId2 { get { return skillId2; } }
        public int Lumi { get { return lumi; } }
    }

    /// <summary>
    /// Builds a new list of the table's rows in stored order; an unknown id gives an empty list,
    /// not null.
    /// </summary>
    public List<AvatarLevelTable> GetAvatarLevelTableList(int avatarLevelTableId)
    {
        return avatarLevelTableList.FindAll(a => a.AvatarLevelTableId == avatarLevelTableId);
    }

    public AvatarLevelTable GetAvatarLevelTableData(int avatarLevelTableId, int level)
    {
        List<AvatarLevelTable> avatarLevelTableList = GetAvatarLevelTableList(avatarLevelTableId);
        // Returns the first row whose level matches, or null when the table has no such level.
        return avatarLevelTableList.Find(l => l.Level == level);
    }

    /// <summary>
    /// Collects rows above the given level whose Exp threshold exp already covers. With levels 1–4
    /// at Exp 0, 100, 250 and 500, level 2 with exp 300 yields only the level 3 row. The result
    /// keeps stored order, not level order.
    /// </summary>
    public List<AvatarLevelTable> GetNextAvatarLevelTableList(int avatarLevelTableId, int level, int exp)
    {
        List<AvatarLevelTable> avatarLevelTableList = GetAvatarLevelTableList(avatarLevelTableId);
        List<AvatarLevelTable> nextAvatarLevelTableList = new List<AvatarLevelTable>();

        foreach(var avatar in avatarLevelTableList)
        {
            if(avatar.Level > level && avatar.Exp <= exp)
            {
                nextAvatarLevelTableList.Add(avatar);
            }
        }

        return nextAvatarLevelTableList;
    }

    public bool IsLast(int avatarLevelTableId, int level)
    {
        List<AvatarLevelTable> avatarLevelTableList = GetAvatarLevelTableList(avatarLevelTableId);
        // Also true for a table id with no rows, since Find then returns null.
        return avatarLevelTableList.Find(l => l.Level > level) == null;
    }

    /// <summary>
    /// Appends without checking for a duplicate id or level, so the Find-based lookups return the
    /// first match.
    /// </summary>
    public void ImportCsv(AvatarLevelTable avatar)
    {
        avatarLevelTableList.Add(avatar);
    }
}
