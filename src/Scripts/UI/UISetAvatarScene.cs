/*
 * Avatar selection screen. Start creates one SetAvatarIcon for each avatar in the master that the
 * player owns, puts them in a row, and shows the avatar now selected. Tapping an icon saves the
 * choice through PlayerData. SetAvatarInfo then refreshes the large image, name, level,
 * description and selection marks. The exit hook fades the screen out, deletes it and hides the
 * barrier.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アバター選択画面　持っているアバターから使うアバターを選ぶ
/// </summary>
public class UISetAvatarScene : MonoBehaviour, IUIScene
{
	[SerializeField] private FadeCanvas fadeCanvas;
	[SerializeField] private GameObject contentPrefab;
	[SerializeField] private Transform contentParent;
	[SerializeField, Header("配置の間隔")]
	private float offset;
	[SerializeField] private Image avatarImage;
	[SerializeField] private Text nameText;
	[SerializeField] private Text levelText;
	[SerializeField] private Text descriptionText;

	private List<SetAvatarIcon> iconList = new List<SetAvatarIcon>();

	void Start()
	{
		PlaySoundManager.SetOutGameSe();

		foreach (var avatar in AvatarManager.GetAvatarMaster().AvatarList) {
			// 持っているアバターだけ
			if (PlayerData.GetAvatarStatus(avatar.AvatarId) == null) {
				continue;
			}

			var obj = Instantiate(contentPrefab);
			var icon = obj.GetComponent<SetAvatarIcon>();
			icon.SetAvatar(avatar.AvatarId);

			// Copied to a local so each tap callback keeps its own avatar's id.
			var id = avatar.AvatarId;
			icon.RegistOnTapCallBack(() => OnTapAvatar(id));

			// SetParent keeps the world position by default, so the local position and scale are
			// set again afterwards.
			obj.transform.SetParent(contentParent);
			// The count is read before adding, so with an offset of 200 the icons sit at x = 0,
			// 200, 400 and so on.
			obj.transform.localPosition = new Vector3(iconList.Count * offset, 0f, 0f);
			obj.transform.localScale = Vector3.one;
			iconList.Add(icon);
		}

		SetAvatarInfo(PlayerData.GetSelectAvatarId());
	}

	/// <summary>
	/// アバターのアイコンタップ
	/// </summary>
	public void OnTapAvatar(int avatarId)
	{
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Ok);
		PlayerData.ChangeSelectAvatarId(avatarId);
		SetAvatarInfo(avatarId);
	}

	private void SetAvatarInfo(int avatarId)
	{
		var avatar = AvatarManager.GetAvatar(avatarId);
		// The large image is named from AvatarName with an "_L" suffix, while the icon is named
		// from the id.
		avatarImage.sprite = AssetBundlePackageResouces.Avatar.GetAvatarSprite(avatarId, "Avatar_" + avatar.AvatarName + "_L", AssetBundleAvatar.eAtlasType.Full);
		nameText.text = avatar.DisplayName;
		// The level comes from the player's status, which Start treats as present only for owned
		// avatars.
		levelText.text = "Lv." + PlayerData.GetAvatarStatus(avatarId).Level;
		descriptionText.text = avatar.AvatarDescription;

		// Each icon is compared, so the tapped one gets the mark and every other mark is cleared.
		foreach (var icon in iconList) {
			icon.SetSelect(icon.AvatarId == avatarId);
		}
	}

	public void OnEntryScreenStaging()
	{
		fadeCanvas.StartFadeIn();
	}

	public void OnExitScreenStaging()
	{
		StartCoroutine(ExitStaging());
	}

	IEnumerator ExitStaging()
	{
		var t = fadeCanvas.FadeOutSec;
		fadeCanvas.StartFadeOut();

		yield return new WaitForSeconds(t);

		OutGameScene.DeleteSceneBySceneName(gameObject.GetComponent<AddSceneTool>().GetSceneName());
		OutGameScene.HideBarrier();
	}
}
