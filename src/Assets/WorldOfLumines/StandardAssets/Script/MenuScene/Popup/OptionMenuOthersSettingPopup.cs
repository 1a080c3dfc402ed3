/*
 * Shows and edits two user settings, block moving speed and quality, through indexed toggles.
 * Start copies the stored enum values into the toggles. Each change handler casts the toggle index
 * back to its enum and saves the settings file right away. OnSet only plays a sound and closes
 * this popup, because changes are already saved.
 */
using Mobcast.Coffee.UI;
using UnityEngine;

public class OptionMenuOthersSettingPopup : MonoBehaviour
{
	[SerializeField]
	private CompositeToggle blockMovingSpeed = null;

	[SerializeField]
	private CompositeToggle qualitySelect = null;

	void Start()
	{
		//戻るボタン時の挙動
		AndroidBackButton.SetBackButtonAction(OnBack);

		// Enum values are used directly as toggle indices, so the toggle's option order must match
		// the enum's value order.
		blockMovingSpeed.indexValue = (int)UserSettings.data.blockMovingSpeed;
		qualitySelect.indexValue = (int)UserSettings.data.quality;
	}

	/// <summary>
	/// ブロック移動速度の変更
	/// </summary>
	/// <param name="index"></param>
	public void ChangeBlockMovingSpeed(int index)
	{
		UserSettings.data.blockMovingSpeed = (UserSettings.eBlockMovingSpeed)index;
		UserSettings.SaveFile();
	}

	public void ChangeQuality(int index)
	{
		UserSettings.data.quality = (UserSettings.eQuality)index;
		UserSettings.SaveFile();
	}

	/// <summary>
	/// 閉じるボタンタップ
	/// </summary>
	public void OnClose()
	{
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Negative);
		PopupMenuLoader.CloseMenuesAll();
	}

	/// <summary>
	/// 戻るボタンタップ
	/// </summary>
	public void OnBack()
	{
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Negative);
		PopupMenuLoader.CloseTopMenu();
	}


	public void OnSet()
	{
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
		PopupMenuLoader.CloseTopMenu();
	}
}
