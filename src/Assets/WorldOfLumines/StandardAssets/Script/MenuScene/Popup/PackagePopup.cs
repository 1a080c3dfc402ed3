/*
 * Shows one purchasable package. SetPackage must be called after instantiation to look up the
 * package and fill the logo, cover, description, skin list, description-link button and purchased
 * state. The purchase button passes the package's purchase id to the purchase manager singleton.
 * CBPurchase handles the result: on success it marks the package paid, refreshes the toggle and
 * logs an analytics event. The package field set by SetPackage is read by the purchase,
 * description and callback handlers.
 */
using System.Collections.Generic;
using Mobcast.Coffee.UI;
using UnityEngine;
using UnityEngine.UI;

public class PackagePopup : MonoBehaviour
{
	[SerializeField]
	private Image logoImage = null;

	[SerializeField]
	private Image packageImage = null;

	[SerializeField]
	private Text descriptionText = null;

	[SerializeField]
	private PackageSkinList skinList = null;

	[SerializeField]
	private CompositeToggle purcaseToggle = null;

	[SerializeField]
	private GameObject descriptionButton = null;

	private PackageMaster.Package package = null; 
	
	public void SetPackage(int packageId)
	{
		package = PackageManager.GetPackage(packageId);

		// Expects a package to exist for packageId, because its fields are read here directly.
		SetLogoImage(package.Id);
		SetPackageImage(package.Id);
		SetPackageDescription(package.DescriptionLocalizeText);
		// Skins are appended to whatever the list already holds, so numbering continues across
		// calls on the same list.
		SetSkinList(package.HardSkinIdList);
		ShowDescriptionButton();
		SetPurchaseToggle();
	}

	private void SetLogoImage(int packageId)
	{
		logoImage.sprite = AssetBundlePackageResouces.GetPreLoadResources(packageId).LogoImage;
	}

	private void SetPackageImage(int packageId)
	{
		packageImage.sprite = AssetBundlePackageResouces.GetPreLoadResources(packageId).CoverImage;
	}

	private void SetPackageDescription(string desc)
	{
		descriptionText.text = desc;
	}

	private void SetSkinList(List<int> skinIdList)
	{
		for( int i = 0; i < skinIdList.Count; i++)
		{
			skinList.AddContents(skinIdList[i]);
		}
	}

	private void SetPurchaseToggle()
	{
		// A package with no purchase id is shown as owned (toggle true). Otherwise the paid state
		// comes from PackageManager.
		if ( package == null || string.IsNullOrEmpty(package.PurchaseId))
		{
			purcaseToggle.booleanValue = true;
		}
		else
		{
			purcaseToggle.booleanValue = PackageManager.isPaied(package.Id);
		}
	}

	private void ShowDescriptionButton()
	{
		// The link button is hidden when Url is null or empty, and shown otherwise.
		if( string.IsNullOrEmpty( package.Url) == true)
		{
			descriptionButton.SetActive(false);
		}
		else
		{
			descriptionButton.SetActive(true);
		}
	}

	/// <summary>
	/// 閉じるボタンタップ
	/// </summary>
	public void OnCloseButton()
	{
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Negative);
		PopupMenuLoader.CloseTopMenu();
	}

	///購入ボタンを押した時の挙動.
	public void OnClickPurchaseButton()
	{
		SingletonMonoBehaviour<PurchaseManager>.Instance.BuyProductID(package.PurchaseId,
		                                                              new System.Action<bool>(CBPurchase));
	}

	/// <summary>
    /// 説明ページボタンタップ
    /// </summary>
    public void OnDescriptionButton()
    {
        PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
		WebView.Instance.Create(package.Url);
    }

	///購入ができた時に行う処理。
	private void CBPurchase( bool ret)
	{
		if( ret == true)
		{
			PopupMenuLoader.LoadDialogPopup("success", "success message", null);
			// The package is marked paid before the toggle is refreshed, so SetPurchaseToggle
			// reads the new state.
			PackageManager.SetPaied( package.Id);
			SetPurchaseToggle();

			TotalAnalytics.CustomEvent("UT_Own_Pack", "packageId", "Pack_" + package.Id, TotalAnalytics.eType.All);
		}
		else
		{
			PopupMenuLoader.LoadDialogPopup("faliede", "falide message", null);
		}
	}
}
