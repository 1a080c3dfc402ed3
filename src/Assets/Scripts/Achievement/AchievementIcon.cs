/*
 * Sets up one achievement cell. It loads the icon sprite, removes the lock or "new" badge
 * according to whether the achievement is achieved and confirmed, and wires the button to report
 * the tapped id and cell transform to the caller and then drop the "new" badge. Awake must have
 * cached the Image and Button before SetAchievement runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class AchievementIcon : MonoBehaviour {

	[SerializeField] Image newIconImage;
	[SerializeField] Image lockIconImage;
	Button button;
	int id;

	Image iconImage;

	void Awake() {
		iconImage = GetComponent<Image> ();
		button = GetComponent<Button> ();
	}

	//IconFormatString
	public void SetAchievement(int achivementId,UnityAction<int,RectTransform> tapCallBack)
	{
		id = achivementId;

		var iconName = AchievementManager.GetIconName (achivementId);
		//Icon
		SetIconImage (iconName);

		//Lock解除
		if (AchievementManager.IsAchieved(achivementId)){
			Destroy (lockIconImage);
			lockIconImage = null;
			if (AchievementManager.IsConfirmed (achivementId)) {
				Destroy (newIconImage);
				newIconImage = null;
			}
		}else {
			Destroy (newIconImage);
			newIconImage = null;
		}
		//ボタン
		button.onClick.AddListener (() => {
			tapCallBack(achivementId, GetComponent<RectTransform>());
		});

		// Registered after the caller's callback, so the badge disappears on the first tap.
		button.onClick.AddListener (deleteNewIcon);
	}

	void deleteNewIcon(){
		if (newIconImage != null) {
			Destroy (newIconImage);
			newIconImage = null;
		}
	}

	//アイコン
	void SetIconImage(string name)
	{
        Sprite sprite = AtlasCache.GetAtlasSprite(Global.achievementIconAtlasImage, name, AtlasCache.eType.Achievement);
		// A missing sprite leaves the prefab's image as it was.
		if (sprite == null) {
			return;
		}
		iconImage.sprite = sprite;
	}		

}
