/*
 * Holds the achievement definitions as a Unity asset: a list of condition rows, each with a
 * category, an optional level and mode filter, a threshold value, display fields and the ids of
 * its rewards. Rows are appended one at a time through ImportCsv and later found by achievement id
 * through GetCondition, or read as a whole through GetConditionList. Title and Description are not
 * returned as stored: each read passes the stored string through LocalizeManager.Text.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class AchievementMaster : ScriptableObject {
    /// <summary>
    /// Unity serializes enum fields by their integer value, so inserting or reordering members here
    /// changes which category every saved row points to. Only add new members at the end.
    /// </summary>
    public enum eCategory
    {
        //ゲーム終了時に判定
        タイムライン1回で獲得したスコア,
        タイムライン1回で消したブロック数,
        チェインでつなげたブロック数,
        Lumi獲得数,
        アバタレベル,
        アバタ獲得数,
        スキル発動の累計回数,
        レベルクリア,
        消したsquare累計数,
        全消しした累計回数,
        総プレイ回数,
        総プレイ時間,
        単色消しした累計回数,
        累計獲得スコア,
        獲得スコア,
        スキンクリア,
    }

    /// <summary>
    /// ImportCsv creates this list when it is null. GetConditionList and GetCondition do not check
    /// for null.
    /// </summary>
    [SerializeField]
    private List<AchievementConditionTable> condList;

    [System.Serializable]
    public class AchievementConditionTable
    {
        [SerializeField]
        private int achievementId;
        [SerializeField]
        private eCategory category;

        [SerializeField]
        private int packageId;
        [SerializeField]
        private int skinId;
        [SerializeField]
        private int avatarId;
        /// <summary>
        /// The level is stored next to a useLevel flag, and mode next to useMode. The pair is
        /// exposed as is, so callers decide from UseLevel and UseMode whether Level and Mode apply
        /// to a row.
        /// </summary>
        [SerializeField]
        private PlayerData.eGameLevel level;
        [SerializeField]
        private bool useLevel;
        [SerializeField]
        private PlayerData.eGameMode mode;
        [SerializeField]
        private bool useMode;
        [SerializeField]
        private long value;
        

        [SerializeField]
        private int viewOrder;
        [SerializeField]
        private string iconFileName;
        [SerializeField]
        private string title;
        [SerializeField]
        private string description;
        [SerializeField]
        private int priorytyNext;

        [SerializeField]
        private List<int> rewardIdList;

        /// <summary>
        /// The parameters take mode and useMode before level and useLevel, which differs from the
        /// field order above. Keep positional calls in that order.
        /// </summary>
        public AchievementConditionTable(
            int achievementId, eCategory category, int packageId, int skinId, int avatarId, PlayerData.eGameMode mode, bool useMode, PlayerData.eGameLevel level, bool useLevel,
            long value, int viewOrder, string iconFileName, string title, string description, int priorytyNext,List<int> rewardIdList)
        {
            this.achievementId = achievementId;
            this.category = category;
            this.packageId = packageId;
            this.skinId = skinId;
            this.avatarId = avatarId;
            this.level= level;
            this.useLevel = useLevel;
            this.mode = mode;
            this.useMode = useMode;
            this.value = value;
            this.viewOrder = viewOrder;
            this.iconFileName = iconFileName;
            this.title = title;
            this.description = description;
            this.priorytyNext = priorytyNext;
            this.rewardIdList = rewardIdList;
        }

        public int AchievementId
        {
            get { return achievementId; }
        }

        public eCategory Category
        {
            get { return category; }
        }

        public int PackageId
        {
            get { return packageId; }
        }

        public int SkinId
        {
            get { return skinId; }
        }

        public int AvatarId
        {
            get { return avatarId; }
        }

        public PlayerData.eGameLevel Level
        {
            get { return level; }
        }

        public PlayerData.eGameMode Mode
        {
            get { return mode; }
        }

        public long Value
        {
            get { return value; }
        }

        public List<int> RewardIdList
        {
            get { return rewardIdList; }
        }

        public bool UseLevel
        {
            get { return useLevel; }
        }

        public bool UseMode
        {
            get { return useMode; }
        }

        public int ViewOrder
        {
            get { return viewOrder; }
        }

        public string IconFileName
        {
            get { return iconFileName; }
        }

        /// <summary>
        /// The stored title is passed through LocalizeManager.Text on every read, so callers get
        /// the result of that call and never the raw stored string.
        /// </summary>
        public string Title
        {
            get { return LocalizeManager.Text(title); }
        }

        public string Description
        {
            get { return LocalizeManager.Text(description); }
        }

        public int PriorityNext
        {
            get { return priorytyNext; }
        }
    }

    

    /// <summary>
    /// Returns the list instance itself, not a copy, so a caller that adds or removes items changes
    /// this master directly.
    /// </summary>
    public List<AchievementConditionTable> GetConditionList()
    {
        return condList;
    }

    /// <summary>
    /// Scans the list twice, once to count the matches and once to take the first. With duplicate
    /// ids the earliest row wins: for ids [3, 5, 3], asking for 3 returns the row at index 0. With
    /// no match the result is null.
    /// </summary>
    public AchievementConditionTable GetCondition(int id)
    {
        if (this.condList.Count(c => c.AchievementId == id) > 0)
        {
            return this.condList.First(c => c.AchievementId == id);
        }
        return null;
    }

    /// <summary>
    /// Appends without checking for an id already in the list. A later duplicate is still stored,
    /// but GetCondition never returns it.
    /// </summary>
    public void ImportCsv(AchievementConditionTable cond)
    {
        if (this.condList == null)
        {
            this.condList = new List<AchievementConditionTable>();
        }
        condList.Add(cond);
    }
}
