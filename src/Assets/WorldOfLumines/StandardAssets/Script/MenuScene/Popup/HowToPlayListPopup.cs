/*
 * Builds the how-to-play list popup. Start loads the HowToPlayMaster asset from Resources, creates
 * one HowToPlayParts row per entry under contents, and gives each row OnTaps as its tap callback.
 * A tapped row plays a sound and opens the description popup for its own entry. The other public
 * handlers belong to buttons wired in the scene: they open the tutorial, spawn the intro prefab
 * under the canvas found in Start, or close menus. Start also binds OnBack to the Android back
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

public class HowToPlayListPopup : MonoBehaviour
{
	/// <summary>
	/// コンテンツ配置Obj
	/// </summary>
	[SerializeField]
	private GameObject contents = null;

	/// <summary>
	/// 遊びかたパーツPrefab
	/// </summary>
	[SerializeField]
	private GameObject howToPlayPartsPrefab = null;

    //イントロPrefab.
    [SerializeField]
    private GameObject introPrefab = null;
    private GameObject canvasIntro;


	void Start()
	{
        //UI表示を行いごまかす.
        canvasIntro = GameObject.Find("PopUpMenuCanvas");

		HowToPlayMaster howToPlayMaster = Resources.Load<HowToPlayMaster>("Common/InternalMaster/Popup/HowToPlayMaster");
		// Rows are created and parented in the same order as the asset's list.
		foreach(HowToPlayMaster.HowToPlay howToPlay in howToPlayMaster.HowToPlayList) {
			AddContents(howToPlay);
		}

		contents.GetComponent<RectTransform>().anchoredPosition = new Vector2( 0, -10000);

		//戻るボタン時の挙動
		AndroidBackButton.SetBackButtonAction(OnBack);
	}

	/// <summary>
	/// コンテンツ追加
	/// </summary>
	void AddContents(HowToPlayMaster.HowToPlay howToPlay) {
		GameObject gameObject = Instantiate(howToPlayPartsPrefab) as GameObject;
		HowToPlayParts howToPlayParts = gameObject.GetComponent<HowToPlayParts>();
		// Each row keeps its own entry and passes that entry back to OnTaps when tapped.
		howToPlayParts.Set( howToPlay, OnTaps);
		// Passing false keeps the prefab's local values instead of preserving its world position,
		// and position and scale are then reset explicitly.
		gameObject.transform.SetParent(contents.transform, false);
		gameObject.transform.localPosition = Vector2.zero;
		gameObject.transform.localScale = Vector2.one;
	}

	/// <summary>
	/// タップ
	/// </summary>
	void OnTaps( HowToPlayMaster.HowToPlay howToPlay) {
		PlaySoundManager.PlayOutGameSe( SeType.eOutGameId.Positive);
		PopupMenuLoader.LoadOptionHowToPlayDescriptionPopup( howToPlay);
	}	

	/// <summary>
	/// チュートリアルボタンタップ
	/// </summary>
	public void OnTutorial() {
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
		PopupMenuLoader.LoadTutorialPopup(false);
	}	

	/// <summary>
	/// 世界観ルミ－ネスボタンタップ
	/// </summary>
	public void OnWorldOfLumines() {
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
		GameObject go = PrefabTools.LoadPrefab(introPrefab, canvasIntro);
		go.GetComponent<IntroPrefab>().Mode = IntroPrefab.eMode.Tutorial;
	}	

	/// <summary>
	/// 閉じるボタンタップ
	/// </summary>
	public void OnClose() {
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Negative);
		// Close clears every open menu, while OnBack below removes only the topmost one.
		PopupMenuLoader.CloseMenuesAll();

	}
	
	/// <summary>
	/// 戻るボタンタップ
	/// </summary>
	public void OnBack() {
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Negative);
		PopupMenuLoader.CloseTopMenu();
	}
}
