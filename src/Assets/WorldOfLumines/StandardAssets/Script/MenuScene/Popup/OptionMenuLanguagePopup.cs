/*
 * Lets the player pick Japanese or English. The select handlers only record the choice in
 * selectLang and recolor the two check images. Nothing is applied until the apply button, which
 * opens a confirm popup whose callback loads the dictionary for the chosen language. Close and
 * back close all menus or only the top one.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionMenuLanguagePopup : MonoBehaviour
{
	/// <summary>
	/// 日本語選択チェック
	/// </summary>
	[SerializeField]
	private Image imageJ;

	/// <summary>
	/// 英語選択チェック
	/// </summary>
	[SerializeField]
	private Image imageE;

	/// <summary>
	/// 選択部分
	/// </summary>
	[SerializeField]
	private Color selectColor;

	/// <summary>
	/// 未選択部分
	/// </summary>
	[SerializeField]
	private Color noSelectColor;

	/// <summary>
	/// Pending choice. It starts from the current language in Start and is read only inside the
	/// apply confirmation callback.
	/// </summary>
	private SystemLanguage selectLang;

	void Start()
	{
		SetLang(LocalizeManager.GetCurrentLang());

		//戻るボタン時の挙動
		AndroidBackButton.SetBackButtonAction(OnBackButton);
	}
	
	/// <summary>
	/// 英語語選択
	/// </summary>
	public void OnSelectE()
	{
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
		SetLang(SystemLanguage.English);
	}
	
	/// <summary>
	/// 日本語選択
	/// </summary>
	public void OnSelectJ()
	{
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
		SetLang(SystemLanguage.Japanese);
	}	
	
	/// <summary>
	/// Every selection path passes through here, so the stored choice and the check colors always
	/// change together.
	/// </summary>
	private void SetLang( SystemLanguage lang)
	{
		selectLang = lang;

		switch (lang)
		{
			case SystemLanguage.Japanese :
			{
				imageJ.color = selectColor;
				imageE.color = noSelectColor;
				break;
			}
			
			// Any language other than Japanese highlights English. For example, a current language
			// of French shows English as selected while selectLang stays French.
			default :
			{
				imageJ.color = noSelectColor;
				imageE.color = selectColor;
				break;
			}
		}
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
	/// 決定ボタンタップ
	/// </summary>
	public void OnApplyButton()
	{
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
		PopupMenuLoader.LoadOptionQuitPopup(LocalizeManager.Text("OPTION_LANGUAGE_QUIT"),
			() =>
			   {
				   // Runs only if the player confirms the quit popup, and uses whatever selectLang
				   // holds at that moment.
				   LocalizeManager.LoadDictionary(selectLang);	   
			   }
		);
	}
	
	/// <summary>
	/// 戻るボタンタップ
	/// </summary>
	public void OnBackButton()
	{		
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Negative);
		PopupMenuLoader.CloseTopMenu();
	}
}
