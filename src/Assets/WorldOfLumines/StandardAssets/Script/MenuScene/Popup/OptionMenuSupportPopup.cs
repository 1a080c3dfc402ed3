/*
 * Support popup. Start hides the commercial-transactions button when one is assigned, registers
 * the back handler, and fills three text fields from localization keys. The link buttons read URLs
 * from the web page master. The official site opens through Application.OpenURL, while the others
 * open in the in-app WebView. The remove button asks for confirmation and then calls
 * GlobalInitializer.CleanAndReStart.
 */
using Mobcast.Coffee.UI;
using UnityEngine;
using UnityEngine.UI;

public class OptionMenuSupportPopup : MonoBehaviour
{
	/// <summary>
	/// 復元ボタン文言
	/// </summary>
	[SerializeField]
	private Text restore = null;

	/// <summary>
	/// 削除説明文言1行目
	/// </summary>
	[SerializeField]
	private Text remove1 = null;

	/// <summary>
	/// 削除説明文言2行目
	/// </summary>
	[SerializeField]
	private Text remove2 = null;

	/// <summary>
	/// 通信販売法のリンク
	/// </summary>
	[SerializeField]
	private GameObject buttonCommercialTransactionsLaw = null;

	void Start()
	{
		// Unity's bool conversion is false for an unassigned or destroyed object, so the popup
		// still works without this button.
		if (buttonCommercialTransactionsLaw) {
			//通信販売法の表記は非表示にしておく
			buttonCommercialTransactionsLaw.SetActive(false);
		}

		//戻るボタン時の挙動
		AndroidBackButton.SetBackButtonAction(OnBack);

		restore.text = LocalizeManager.Text("OPTION_SUPPORT_RESTORE");
		remove1.text = LocalizeManager.Text("OPTION_SUPPORT_REMOVE1");
		remove2.text = LocalizeManager.Text("OPTION_SUPPORT_REMOVE2");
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
	/// Ｗｅｂサイト
	/// </summary>
	public void OnLuminesWebSite() {
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
		// OpenURL hands the address to the system, unlike the other links here, which open inside
		// the WebView.
		Application.OpenURL( AssetBundleResouces.GetWebPageMaster().urlOfficial);
	}

	/// <summary>
	/// 利用規約
	/// </summary>
	public void OnTermsOfService()
	{
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
		WebView.Instance.Create( AssetBundleResouces.GetWebPageMaster().urlTermsOfService);
	}

	/// <summary>
	/// お問い合わせ
	/// </summary>
	public void OnContactUS() {
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
		WebView.Instance.Create( AssetBundleResouces.GetWebPageMaster().urlContactUS);		
	}

	/// <summary>
	/// 通信販売法
	/// </summary>
	public void OnCommercialTransactionsLaw() {
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
		WebView.Instance.Create( AssetBundleResouces.GetWebPageMaster().urlCommercialTransactionsLaw);
	}

	/// <summary>
	/// 追加パッケージの復元
	/// </summary>
	public void OnRestore()
	{
	}

	/// <summary>
	/// 追加パッケージの削除
	/// </summary>
	public void OnRemoveExtraPackages()
	{
		// Only the confirm callback runs the clean restart, and this handler plays no sound before
		// opening the dialog.
		PopupMenuLoader.LoadOptionQuitPopup(LocalizeManager.Text("DATA_DELETE_ASK_DESC"), () =>
		{
			GlobalInitializer.CleanAndReStart();
		});
	}
}
