/*
 * Builds skill buttons for the selected avatar when the scene starts. SetSkillIds finds the
 * avatar's current level in its level table and appends the two skill ids from that row to
 * skillIdList, after any ids set in the inspector. Each id, in order, gets a prefab instance under
 * the grid slot of the same index, along with its charge time and on/off icons, and is shown
 * already fully charged.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillButtonGroup : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> gridGameObject = default;
    
    [SerializeField]
    private GameObject skillButtonPrefab = default;

    [SerializeField]
    private List<int> skillIdList = new List<int>();

    //選択したアバターのスキルを読み込む
    private void Start()
    {
        SetSkillIds();
        for (int i = 0; i < skillIdList.Count; i++)
        {
            // An id of 0 marks an empty slot and ends the loop, so any ids after it are never
            // created.
            if (skillIdList[i] == 0)
            {
                break;
            }

            var skill = SkillManager.GetSkill(skillIdList[i]);

            //スキルボタンを生成
            var skillButton = Instantiate(skillButtonPrefab);
            // gridGameObject needs a slot for every id created; SetParent keeps the world position
            // by default, so local position and scale are reset below to seat the button in its
            // slot.
            skillButton.transform.SetParent(gridGameObject[i].transform);
            skillButton.transform.localPosition = new Vector3(0, 0, 0);
            skillButton.transform.localScale = new Vector3(1, 1, 1);
            
            //ボタンコンポーネント取得
            var button = skillButton.GetComponent<SkillButton>();
            button.SetSkillButtonProperty(skill.Id, skill.ChargeTime);
            //画像セット
            button.SetImage(
                AtlasCache.GetAtlasSprite(Global.skillButtonPath, skill.IconName, AtlasCache.eType.Game),
                AtlasCache.GetAtlasSprite(Global.skillButtonPath, skill.IconName + "_Off", AtlasCache.eType.Game)
                );
            button.Show(true);
            // Buttons start fully charged, so each skill can be used right away.
            button.SetSkillButton();
        }

    }

    private void SetSkillIds()
    {
        var avatarId = PlayerData.GetSelectAvatarId();
        var level = PlayerData.GetAvatarStatus(avatarId).Level;
        var id = AvatarManager.GetAvatarMaster().GetAvatar(avatarId).AvatarLevelTableId;
        var skillData = AssetBundleResouces.GetAvatarLevelTableMaster().GetAvatarLevelTableData(id, level);
        skillIdList.Add(skillData.SkillId1);
        skillIdList.Add(skillData.SkillId2);
    }
}
