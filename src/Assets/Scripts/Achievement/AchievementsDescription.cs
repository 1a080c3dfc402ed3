/*
 * Slides a description panel in from below and back out. SetDescription fills the title, text and
 * reward icon and sets an upward speed, while HideDescription sets a downward one. Update moves
 * the content by that speed each frame until it reaches the shown position 0 or the hidden
 * position of minus its height. Start places the panel at the hidden position, so the first
 * SetDescription animates it in.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AchievementsDescription : MonoBehaviour {
	
	[SerializeField] Text title;
	[SerializeField] Text description;
	[SerializeField] GameObject content;
	[SerializeField] Image rewardImage;
	RectTransform rectTrans; 
	float velocity;
	float height;

	public void SetDescription(int achievementId){
		velocity = 120;
		// A negative id clears both texts but still slides the panel up, and it keeps whatever
		// reward sprite was shown before.
		if (achievementId < 0) {
			title.text = string.Empty;
			description.text = string.Empty;
		}else{
			title.text = AchievementManager.GetTitle (achievementId);
			description.text = AchievementManager.GetDescription (achievementId);

			List<RewardMaster.Reward> idList = AchievementManager.GetRewardList(achievementId);
            if (idList == null) {
            	rewardImage.sprite = null;
            }
			else {
				// Only the first reward's type chooses the icon; types not listed here clear the
				// sprite.
				switch(idList[0].Type) {
	                case RewardMaster.eRewardType.Avatar :
	                	rewardImage.sprite = AtlasCache.GetAtlasSprite(Global.achievementIconAtlasCommonImage,"Icon_Achievement_Reward_Avatar", AtlasCache.eType.Achievement);
	                    break;

	                case RewardMaster.eRewardType.Lumi :
	                	rewardImage.sprite = AtlasCache.GetAtlasSprite(Global.achievementIconAtlasCommonImage,"Icon_Achievement_Reward_Lumi", AtlasCache.eType.Achievement);
	                	break;
	                    

	                case RewardMaster.eRewardType.Skin :
	                	rewardImage.sprite = AtlasCache.GetAtlasSprite(Global.achievementIconAtlasCommonImage,"Icon_Achievement_Reward_Skin", AtlasCache.eType.Achievement);
	                    break;

	                default:
						rewardImage.sprite = null;
	                    break;
	            }
			}
		}

    }
	

	public void HideDescription(){
		velocity = -120;
	}

	void Start () {
		rectTrans = content.GetComponent<RectTransform> ();
		height = rectTrans.rect.height;
		rectTrans.localPosition = new Vector3 (0, -height, 0);
	}
	
	// Update is called once per frame
	void Update () {
		// Speed is per frame, not per second. With a height of 300 the panel goes -300, -180, -60,
		// then overshoots to 60 and is clamped to 0 on the third frame.
		rectTrans.localPosition += new Vector3(0,velocity,0);
		if (rectTrans.localPosition.y>=0) {
			var position = rectTrans.localPosition;
			position.y=0;
			rectTrans.localPosition=position;
			velocity = 0;
		}
		if (rectTrans.localPosition.y<=-height) {
			var position = rectTrans.localPosition;
			position.y = -height;
			rectTrans.localPosition = position;
			velocity = 0;
		}
	}
}
