/*
 * Stores the skill table as a ScriptableObject list, filled row by row through ImportCsv. Each
 * Skill is read-only after construction: ChargeTime sets SkillButton's charge, EffectTime sets the
 * length of timed effects and of the button drain, Effect gives the parachute fall value, and Type
 * picks the branch SkillStarter takes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ゲーム内実装スキル用マスター
/// </summary>
public class SkillMaster : ScriptableObject
{
    [Serializable]
    public class Skill
    {
        [SerializeField]
        private int id;

        [SerializeField]
        private string skillName;

        [SerializeField]
        private string skillDescription;

        [SerializeField]
        private float chargeTime;

        [SerializeField]
        private string iconName;

        [SerializeField]
        private eTarget target;

        [SerializeField]
        private eSkillType type;

        [SerializeField]
        private float effect;

        [SerializeField]
        private float effectTime;

        public Skill(int _id,
        string _name,
        string _description,
        float _chargeTime,
        string _iconName,
        eTarget _target,
        eSkillType _skillType,
        float _effect,
        float _effectTime)
        {
            id = _id;
            skillName = _name;
            skillDescription = _description;
            chargeTime = _chargeTime;
            iconName = _iconName;
            target = _target;
            type = _skillType;
            effect = _effect;
            effectTime = _effectTime;
        }

        public int Id { get { return id; } }
        public string SkillName { get { return skillName; } }
        /// <summary>
        /// The stored description is passed to LocalizeManager.Text on every read instead of being
        /// returned as stored.
        /// </summary>
        public string SkillDescription { get { return LocalizeManager.Text(skillDescription); } }
        public float ChargeTime { get { return chargeTime; } }
        public string IconName { get { return iconName; } }
        public eTarget Target { get { return target; } }
        public eSkillType Type { get { return type; } }
        public float Effect { get { return effect; } }
        public float EffectTime { get { return effectTime; } }
    }

    /// <summary>
    /// Values are explicit and start at 1; Unity serializes enum fields by number, so renumbering
    /// would change skills that are already stored.
    /// </summary>
    public enum eSkillType
    {
        //コールチェイン
        CallChain = 1,

        //コールシャッフル
        CallShuffle = 2,

        //コールシングル
        SingleColor = 3,

        //パラシュート(ブロック落下速度遅延)
        Parachute = 4,

        //スキル時タイム停止
        StopTimeLine = 5,

        //下方向宇メモクラッシュブロックを生成
        UnderBom = 6,

        //十字方向にボムクラッシュブロックを生成
        LineBom = 7,



    }

    /// <summary>
    /// Values are implicit, 0 to 2 in declared order, so reordering would likewise change stored
    /// targets.
    /// </summary>
    public enum eTarget
    {
        player,
        enemy,
        all
    }


    [SerializeField]
    private List<Skill> skillList = new List<Skill>();

    public List<Skill> SkillList { get { return skillList; } }

    /// <summary>
    /// Rows are appended without an id check; if ids repeat, SkillManager.GetSkill returns the
    /// earliest row.
    /// </summary>
    public void ImportCsv(Skill skill)
    {
        skillList.Add(skill);
    }
}
