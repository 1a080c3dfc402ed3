/*
 * Sets up one home-screen package tile by storing its package ID and showing the preloaded cover
 * sprite. It hides the price label and text for built-in packages. It also lets the scene attach
 * tap handlers to its button.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomePackage : MonoBehaviour {

	[SerializeField]
	private Image  coverImage;
	[SerializeField]
	private Button button;
	[SerializeField]
	private Image  priceLabelImage;
	[SerializeField]
	private Text   priceText;

    public int PackageId { get; protected set; }

    public void SetPackage(int packageId) {
		PackageId = packageId;
        SetCoverImageTexture(AssetBundlePackageResouces.GetPreLoadResources(packageId).CoverImage);
        // Built-in packages show no price, so both price objects are hidden.
        if (PackageManager.GetPackage(packageId).BuiltIn) {
            priceLabelImage.gameObject.SetActive(false);
            priceText.gameObject.SetActive(false);
        } else {
			priceText.text = "$1.23";
		}		
	}

	public void RegistOnTapCallBack(UnityEngine.Events.UnityAction func) {
        button.onClick.AddListener(func);
	}

    private void SetCoverImageTexture(Sprite sprite) {
        // A missing sprite leaves the prefab's current cover image in place instead of clearing
        // it.
        if (sprite == null) {
            return;
        }
        coverImage.sprite = sprite;
    }
}
