/*
 * One icon in the avatar selection list. SetAvatar stores the id and loads the sprite named
 * "Avatar_Icon_on_" plus the id from the icon atlas. SetSelect shows or hides the selection mark.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アバター選択画面のアバターアイコン
/// </summary>
public class SetAvatarIcon : MonoBehaviour {

	[SerializeField]
	private Image      iconImage;
	[SerializeField]
	private Button     button;
	[SerializeField]
	private GameObject selectObject;

	public int AvatarId { get; private set; }

	public void SetAvatar(int avatarId) {
		AvatarId = avatarId;
		iconImage.sprite = AssetBundlePackageResouces.Avatar.GetAvatarSprite(avatarId, "Avatar_Icon_on_" + avatarId, AssetBundleAvatar.eAtlasType.Icon);
	}

	public void RegistOnTapCallBack(UnityEngine.Events.UnityAction func) {
		// Listeners pile up: each call adds one more.
		button.onClick.AddListener(func);
	}

	public void SetSelect(bool isSelect) {
		selectObject.SetActive(isSelect);
	}
}
