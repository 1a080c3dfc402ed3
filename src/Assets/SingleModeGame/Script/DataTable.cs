/*
 * Holds balance values as serialized fields on a scene singleton, plus small lookups over them. In
 * each case the field initializers are defaults that values saved in the scene override. Chara HP
 * comes from a list indexed by chara id. Enemy charas are handed out round-robin over the appear
 * list, and nextEnemyCharaId keeps the position between calls. Levels come from a table that must
 * stay ordered by rising NextLevelExp.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataTable : SingletonMonoBehaviour<DataTable> {
    public float VsLimitTime = 180;

    /// <summary>
    /// charaId順にcharaの体力を置くこと
    /// </summary>
    [SerializeField]
    private List<float> charaMaxHpList = new List<float>{20000f, 20000f, 20000f, 20000f};

    /// <summary>
    /// クリアに必要な撃破数
    /// </summary>
    public int ClearDefeatNum = 5;

    /// <summary>
    /// MaxHp
    /// </summary>
    public float SinglePlayerMaxHp = 10000;

    /// <summary>
    /// HP回復量
    /// </summary>
    public float SinglePlayerHpRecovery = 2000;

    /// <summary>
    /// プレイヤーのMaxHpのレベル毎の増加量
    /// </summary>
    public float SinglePlayerLevelMaxHp = 100;

    /// <summary>
    /// レベルアップに必要なスコア
    /// </summary>
    public float SinglePlayerLevelScore = 100;

    /// <summary>
    /// 経験値として積算されるスコア
    /// </summary>
    public int SinglePlayerScoreExp = 100;

    /// <summary>
    /// MaxHp
    /// </summary>
    public float SingleEnemyMaxHp = 10000;

    /// <summary>
    /// MaxHp。1度目のみ
    /// </summary>
    public float SingleEnemyFirstMaxHp = 3000;

    /// <summary>
    /// HPのレベル毎の増加量
    /// </summary>
    public float SingleEnemyMaxHpPlus = 1000;

    /// <summary>
    /// ダメージはスコアを割る
    /// </summary>
    public float SingleEnemyAttackMagnification = 10;

    /// <summary>
    /// ジャバ攻撃時の基準スコア
    /// </summary>
    public int SingleEnemyAttackBaseScore = 40;

    public int SingleEnemyAttackMinRange;

    /// <summary>
    /// 攻撃方法がランダムになる最長距離
    /// </summary>
    public int SingleEnemyAttackMaxRange = 17;

    /// <summary>
    /// 敵が攻撃しなくなる距離
    /// </summary>
    public int SingleEnemyCanNotAttackRange = 4;

    /// <summary>
    /// 出現させるキャラのid
    /// ランダムで出すか決める
    /// </summary>
    [SerializeField]
    private List<int> singleEnemyCharaAppearList = new List<int>{0, 1, 2, 3};

    /// <summary>
    /// 遅延時間。この秒数をすぎるとじりじり減る
    /// </summary>
    public float DamageGageDelayTime = 1.0f;

    /// <summary>
    /// じりじり減る量。1秒間に減る量
    /// </summary>
    public float DamageGageMoveSpeed = 2.0f;

    /// <summary>
    /// キャラのスキル順番
    /// </summary>
    public List<CharaSkillOrderClass> CharaSkillOrderList = new List<CharaSkillOrderClass>
    {
        new CharaSkillOrderClass {orderList = new List<int>{0, 1, 2}},
        new CharaSkillOrderClass {orderList = new List<int>{3, 4, 5}},
        new CharaSkillOrderClass {orderList = new List<int>{6, 7, 8}},
        new CharaSkillOrderClass {orderList = new List<int>{9, 10, 11}}
    };

    //必要な経験値とレベルアップすぇ現れるレベル。
    public List<CharaLevelTable> CharaLevelTableList = new List<CharaLevelTable>
    {
        new CharaLevelTable {Level = 1, NextLevelExp = 10, NextLevel = 2},
        new CharaLevelTable {Level = 2, NextLevelExp = 20, NextLevel = 3},
        new CharaLevelTable {Level = 3, NextLevelExp = 30, NextLevel = 4},
        new CharaLevelTable {Level = 4, NextLevelExp = 40, NextLevel = 5},
        new CharaLevelTable {Level = 5, NextLevelExp = 50, NextLevel = 6},
        new CharaLevelTable {Level = 6, NextLevelExp = 60, NextLevel = 7},
        new CharaLevelTable {Level = 7, NextLevelExp = 70, NextLevel = 8},
        new CharaLevelTable {Level = 8, NextLevelExp = 80, NextLevel = 9},
        new CharaLevelTable {Level = 9, NextLevelExp = 90, NextLevel = 10},
    };

    /// <summary>
    /// Index of the next entry GetNextCharaId will return; it is not serialized, so it starts at 0
    /// for each instance.
    /// </summary>
    private int nextEnemyCharaId = 0;

    /// <summary>
    /// 体力取得
    /// </summary>
    /// <returns>The character max hp.</returns>
    /// <param name="charaId"></param>
    public float GetCharaMaxHp(int charaId)
    {
        // Ids past the end of the list fall back to 20000, the same value as the default entries.
        if (charaMaxHpList.Count <= charaId)
        {
            return 20000;
        }
        return charaMaxHpList[charaId];
    }

    /// <summary>
    /// 現れるキャラクター取得
    /// 
    /// リストの順番に返し、最後まで行ったら先頭に戻る
    /// </summary>
    /// <returns></returns>
    public int GetNextCharaId()
    {
        // With four entries, the first four calls return entries 0 to 3 and leave the counter at
        // 4. The fifth call sees 4 >= Count, returns entry 0 and sets the counter to 1, so the
        // cycle repeats. An empty list throws on indexing.
        var index = 0;
        if (singleEnemyCharaAppearList.Count <= nextEnemyCharaId)
        {
            index = 0;
            nextEnemyCharaId = 1;
        }
        else
        {
            index = nextEnemyCharaId;
            nextEnemyCharaId ++;
        }
        return singleEnemyCharaAppearList[index];
    }

    /// <summary>
    /// 敵のキャラに経験値を与えた際のレベルを取得する。
    /// </summary>
    public CharaLevelTable GetCharaLevelTable(int exp)
    {
        // Returns the first row whose NextLevelExp is above exp; for example, exp 25 gives the
        // Level 3 row because 30 > 25. Exp 90 or more matches no row and gives null, which callers
        // must handle.
        return CharaLevelTableList.Find(x => x.NextLevelExp > exp);
    }

    /// <summary>
    /// 最小要求経験値,レベルを返す
    /// </summary>
    /// <returns></returns>
    public CharaLevelTable GetCharaMinLevelTable()
    {
        // A predicate that is always true makes Find return the first row, or null when the list
        // is empty.
        return CharaLevelTableList.Find(x => true);
    }

    /// <summary>
    /// 最大要求経験値,レベルを返す
    /// </summary>
    /// <returns></returns>
    public CharaLevelTable GetCharaMaxLevelTable()
    {
        // Returns the last row, or null when the list is empty.
        return CharaLevelTableList.FindLast(x => true);
    }

    /// <summary>
    ///技の順番
    /// </summary>
    [Serializable]
    public class CharaSkillOrderClass
    {
        public List<int> orderList;
    }

    /// <summary>
    /// 必要な経験値とレベルアップすると現れるレベル。
    /// </summary>
    [Serializable]
    public class CharaLevelTable
    {
        public int Level;
        public int NextLevelExp;
        /// <summary>
        /// A row created without setting this field gets NextLevel 1.
        /// </summary>
        public int NextLevel = 1;
    }
}
