/*
 * Turns a skill id into its in-game effect through the scene's single SkillStarter instance.
 * RunSkill looks up the skill, plays its cut-in and sound, then acts on the block spawner, the
 * player block or the timeline depending on the skill type. Timed skills start a coroutine on the
 * instance that undoes the change after the skill's EffectTime, the same duration SkillButton uses
 * to drain its fill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillStarter : SingletonMonoBehaviour<SkillStarter>
{
    [SerializeField]
    private CreateBlock createBlock = default;

    [SerializeField]
    private PlayerBlock playerBlock = default;

    [SerializeField]
    private TimeLine timeLine = default;

    public static void RunSkill(int skillId)
    {
        //スキル情報
        var skill = SkillManager.GetSkill(skillId);

        //スキルを発動
        PlaySkillCutIn(skill.SkillName);

        switch (skill.Type)
        {
            case SkillMaster.eSkillType.CallChain:
                Instance.createBlock.SkillCreateSpecial(Block.SpecialType.Chain);
                break;

            case SkillMaster.eSkillType.CallShuffle:
                Instance.createBlock.SkillCreateSpecial(Block.SpecialType.Shuffle);
                break;

            case SkillMaster.eSkillType.SingleColor:
                Instance.createBlock.SkillSingleColor();
                break;

            case SkillMaster.eSkillType.UnderBom:
                break;

            case SkillMaster.eSkillType.LineBom:
                break;

            case SkillMaster.eSkillType.Parachute:
                // skill.Effect supplies the new fall-frame value for the player block.
                Instance.playerBlock.ChangeFallFrame(skill.Effect,true);
                // The reset coroutine runs on the singleton, so it stops if that object is
                // disabled or destroyed before EffectTime has passed.
                Instance.StartCoroutine(ResetParachute(skill.EffectTime));
                break;

            case SkillMaster.eSkillType.StopTimeLine:
                Instance.timeLine.StopTimeline();
                // This follows the same pattern as Parachute: the timeline stays stopped for
                // EffectTime seconds, and then its skill flag is cleared.
                Instance.StartCoroutine(ResetStopTimeLine(skill.EffectTime));
                break;
        }
    }

    private static void PlaySkillCutIn(string skillName)
    {
        EffectManager.PlaySkillCutInEffect(skillName);
        PlaySoundManager.PlayInGameSe(SeType.eInGameId.skillSet, Beat.Type.Beat8);
    }
    
    private static IEnumerator ResetParachute(float time)
    {
        yield return new WaitForSeconds(time);
        Instance.playerBlock.ResetFallFrame();
    }

    private static IEnumerator ResetStopTimeLine(float time)
    {
        yield return new WaitForSeconds(time);
        Instance.timeLine.ResetSkillFlag();
    }
}
