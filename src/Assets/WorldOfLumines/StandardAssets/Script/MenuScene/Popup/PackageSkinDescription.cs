/*
 * One skin row in a package. SetSkin writes the list number, the skin's display name and the
 * detail text of the skin's BGM sound, looked up through SkinManager and SoundManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class PackageSkinDescription : MonoBehaviour 
{		
	[SerializeField]
	private Text listNumber = null;

	[SerializeField]
	private Text skinNameText = null;
	
	[SerializeField]
	private Text soundNameText = null;

	public void SetSkin(int listNum, int skinId)
	{
		listNumber.text = listNum.ToString();
		SkinMaster.Skin skin = SkinManager.GetSkin(skinId);
		skinNameText.text = skin.DisplayName.ToString();
		SoundMaster.Sound sound = SoundManager.GetSound(skin.BgmId);
		soundNameText.text = sound.Detail;
	}
}
