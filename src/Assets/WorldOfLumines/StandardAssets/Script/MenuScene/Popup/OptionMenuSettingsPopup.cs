/*
 * Settings popup with three actions: close all menus, go back one menu (also bound to the Android
 * back button), or open the other-settings popup on top of this one.
 */
using UnityEngine;

public class OptionMenuSettingsPopup : MonoBehaviour
{

	void Start()
	{
		//戻るボタン時の挙動
		AndroidBackButton.SetBackButtonAction(OnBack);
	}

	/// <summary>
	/// 閉じるボタンタップ
	/// </summary>
	public void OnClose() {
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Negative);
		PopupMenuLoader.CloseMenuesAll();
	}
	
	/// <summary>
	/// 戻るボタンタップ
	/// </summary>
	public void OnBack() {
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Negative);
		PopupMenuLoader.CloseTopMenu();
	}

	/// <summary>
	/// おまけ設定ボタンタップ
	/// </summary>
	public void OnOtherSetting()
	{
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
		PopupMenuLoader.LoadPopupMenu(PopupMenuLoader.ePopupType.OtherSettings);
	}
}
