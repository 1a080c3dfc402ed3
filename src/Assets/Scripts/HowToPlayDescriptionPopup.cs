/*
 * Shows one how-to-play entry: a title, a text and an image looked up in the how-to-play atlas,
 * keeping the current sprite if the lookup misses. The Android back button and OnBack close only
 * the top popup, whereas OnClose closes every open menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class HowToPlayDescriptionPopup : MonoBehaviour {

	[SerializeField]
	private Text titleText;
	[SerializeField]
	private Text descriptionText;
	[SerializeField]
	private Image image;

	void Start()
	{
		AndroidBackButton.SetBackButtonAction(OnBack);
	}

	public void Set(HowToPlayMaster.HowToPlay howToPlay)
	{
		titleText.text = howToPlay.Title;
		descriptionText.text = howToPlay.HowToPlayDescription;
		SetImage(howToPlay.ImageName);
	}

	//アイコン
	void SetImage(string name)
	{		
		Sprite sprite = AtlasCache.GetAtlasSprite(Global.howToPlayAtlasImage, name, AtlasCache.eType.HowToPlay);
		if (sprite == null) {
			return;
		}
		image.sprite = sprite;
	}		

	public void OnClose()
	{
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Negative);
        PopupMenuLoader.CloseMenuesAll();
	}

	public void OnBack()
	{
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Negative);
        PopupMenuLoader.CloseTopMenu();
	}
}
