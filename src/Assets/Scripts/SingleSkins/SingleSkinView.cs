/*
 * Detail panel for the selected skin: it shows the icon, display name, BGM description and a row
 * of lumi lights, then either high score and round count when unlocked or the unlocking
 * achievement's text when locked. All statistics are read for SINGLE_SKIN mode at ENDLESS level in
 * the skin's package.
 */
using UnityEngine;
using UnityEngine.UI;

public class SingleSkinView : MonoBehaviour
{
    [SerializeField] Image skinImage;
    [SerializeField] Text skinStageName;
    [SerializeField] Text soundDesc;
    [SerializeField] Text highScore;
    [SerializeField] Text round;
    [SerializeField] Text unlockText;
    [SerializeField] Image[] lumi;
    [SerializeField] GameObject onTextObject;
    [SerializeField] GameObject offTextObject;



    public void SetSkinInfo(int skinId,Sprite skinIcon, bool isUnclocked)
    {
        skinImage.sprite = skinIcon;

        var skin = SkinManager.GetSkin(skinId);
        var stageNum = PackageManager.GetStageNumberBySkinId(skinId);
        SetSkinStageName(skin.DisplayName, stageNum.ToString());
        SetSoundInfo(skin.BgmId);
        SetLumi(skinId);
        // Both text groups are turned off first so that exactly one is active after the branch.
        offTextObject.SetActive(false);
        onTextObject.SetActive(false);
        if (isUnclocked)
        {
            onTextObject.SetActive(true);
            SetOnText(skinId);
        }
        else
        {
            offTextObject.SetActive(true);
            SetOffText(skinId);
        }
    }

    void SetSkinStageName(string skinName, string stageNumber)
    {
        skinStageName.text = skinName;
    }

    void SetSoundInfo(int soundId)
    {
        var sound = SoundManager.GetSound(soundId);
        soundDesc.text = sound.Detail;
    }

    void SetOnText(int skinId)
    {
        int packageId = PackageManager.GetPackageBySkinId(skinId).Id;
        highScore.text = GameInfomationManager.GetStatisticsDataAccess().GetHiscore(packageId,
            PlayerData.eGameMode.SINGLE_SKIN, PlayerData.eGameLevel.ENDLESS, skinId).ToString();

        round.text = GameInfomationManager.GetStatisticsDataAccess().GetRoundNum(packageId,
            PlayerData.eGameMode.SINGLE_SKIN, PlayerData.eGameLevel.ENDLESS, skinId).ToString();
    }

    void SetOffText(int skinId)
    {
        // Text comes from the achievement whose reward is this skin.
        unlockText.text = AchievementManager.GetAchievementDescByRewardParamAndType(skinId, RewardMaster.eRewardType.Skin);
    }

    void SetLumi(int skinId)
    {
        //一回すべての光をoff
        for(int i = 0;i < lumi.Length; i++)
        {
            lumi[i].enabled = false;
        }

        int packageId = PackageManager.GetPackageBySkinId(skinId).Id;
        var lumiNum = GameInfomationManager.GetStatisticsDataAccess().GetLumiGameMode(packageId,
            PlayerData.eGameMode.SINGLE_SKIN, PlayerData.eGameLevel.ENDLESS, skinId);

        // Lights the first lumiNum images, for example 3 of 5; lumiNum must not exceed
        // lumi.Length.
        for (int i = 0; i < lumiNum; i++)
        {
            lumi[i].enabled = true;
        }
    }
}
