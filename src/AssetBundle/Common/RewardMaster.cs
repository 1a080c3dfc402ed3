/*
 * Holds the reward definitions as a Unity asset: each reward has an id, a type and one integer
 * parameter. Rewards are added through ImportCsv and looked up singly by id or as a list for the
 * reward ids an achievement carries.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class RewardMaster : ScriptableObject {

    /// <summary>
    /// Serialized by integer value, so new types must be added at the end to keep saved rewards
    /// pointing at the same type.
    /// </summary>
    public enum eRewardType
    {
        Lumi,
        Skin,
        Avatar
    }

    [SerializeField]
    List<Reward> rewardList = new List<Reward>();

    [System.Serializable]
    public class Reward
    {
        [SerializeField]
        private int id;
        [SerializeField]
        private eRewardType type;
        [Header("ルミなら個数、アバター、スキンならId")]
        [SerializeField]
        private int param;

        public Reward(int _id, eRewardType _type, int _param)
        {
            id = _id;
            type = _type;
            param = _param;
        }

        public int Id
        {
            get { return id; }
        }
        public eRewardType Type
        {
            get
            {
                return type;
            }
        }
        public int Param
        {
            get
            {
                return param;
            }
        }
    }

    public List<Reward> RewardList
    {
        get { return rewardList; }
    }

    /// <summary>任意の報酬を取得</summary>
    /// <returns>報酬情報</returns>
    ///  <param name="rewardId">任意の報酬Id</param>
        public Reward GetReward(int rewardId)
    {
        // Returns the first reward with the id, or null when none has it.
        return RewardList.FirstOrDefault(r => r.Id == rewardId);
    }

    /// <summary>
    /// The result has the same length and order as idList, with one FirstOrDefault lookup per id.
    /// An unknown id gives a null entry, so [2, 9] with no reward 9 yields [reward 2, null]. A
    /// repeated id gives a repeated entry.
    /// </summary>
    public List<Reward> GetRewardListByIdList(List<int> idList)
    {
        var rewardList = new List<Reward>();
        for(var i = 0; i < idList.Count; i++)
        {
            rewardList.Add(RewardList.FirstOrDefault(r => r.Id == idList[i]));
        }
        return rewardList;
    }

    /// <summary>
    /// Appends without a duplicate check. A later reward with an existing id is never returned by
    /// GetReward.
    /// </summary>
    public void ImportCsv(Reward reward)
    {
        this.rewardList.Add(reward);
    }
}
