/*
 * On start, shows the selected avatar's skill cut-in picture by loading the sprite
 * "Avatar_<AvatarName>_SkillCutin" from that avatar's SkillCutIn atlas; for example, an avatar
 * named Foo loads "Avatar_Foo_SkillCutin".
 */
using UnityEngine;
using UnityEngine.UI;


public class SkillCutIn : MonoBehaviour
{

    [SerializeField]
    private Image cutInAvatarImage = default;

    private void Start()
    {
        var avatarId = PlayerData.GetSelectAvatarId();
        var avatarMaster = AvatarManager.GetAvatar(avatarId);
        string avatarName = string.Format("Avatar_{0}_SkillCutin", avatarMaster.AvatarName);
        cutInAvatarImage.sprite =
            AssetBundlePackageResouces.Avatar.GetAvatarSprite(avatarId, avatarName,AssetBundleAvatar.eAtlasType.SkillCutIn);
            
    }
}
