/*
 * Holds the skill master loaded from Resources; Initialize must succeed before GetSkill is called,
 * and GetSkill returns the first entry with the given id, or null when none matches.
 */
using System.Linq;

public class SkillManager
{
    private static SkillMaster master;

    public static bool Initialize()
    {
        master = UnityEngine.Resources.Load("Common/InternalMaster/Skill/SkillMaster") as SkillMaster;
        return master != null;
    }

    public static SkillMaster.Skill GetSkill(int id)
    {
        return master.SkillList.FirstOrDefault(c => c.Id == id);
    }

}
