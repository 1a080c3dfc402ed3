/*
 * Builds the home screen's package carousel. Start creates one tile per package, sorted by Order,
 * spaces them at fixed offsets in the snap view and selects the tile of the stored package ID.
 * Background, logo, lumi count and intro BGM follow the selected index: Start sets them once, and
 * Update sets them again when the snap index changes and writes the new package ID back to
 * GameInfomationManager. Tapping the centered built-in tile opens mode selection; other packages
 * open the package popup. On exit, the centered tile zooms to the reference height during the
 * fade, and then the scene is removed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Mobcast.Coffee.UI;

public class UIHomeScene : MonoBehaviour, IUIScene {

	[SerializeField]
	private FadeCanvas            fadeCanvas;
	[SerializeField]
	private CanvasScaler          canvasScaler;
	private Image                 zoomInImage;
	[SerializeField] 
	private ScrollSnap            selector;
	[SerializeField,Header("配置の間隔")] 
	private float                 offset;
	[SerializeField]
	private GameObject            contentPrefab;
	[SerializeField]
	private Image                 logoImage;
	[SerializeField]
	private PackageLumiCount      lumiCount;
	[SerializeField]
	private List<int>             packageIdList = new List<int>();
	[SerializeField]
	private NextChallenge         nextChallenge;
	[SerializeField]
	private Transform             backGroundParent;
	private GameObject            backGround;
	private int                   currentIndex;

	[SerializeField]
	private GameObject            tutorialPrefab;
	[SerializeField]
	private GameObject            tutorialParent;
	private GameObject            tutorialGameObject;

	[SerializeField] ScrollRect scrollRect;


	void Start() {

		// On the first launch without the "welcome1" key, the key is recorded, the tutorial is
		// shown and scrolling is turned off one frame later.
		if (!PlayerPrefs.HasKey("welcome1")) {
			PlayerPrefs.SetInt("welcome1", 1);
			tutorialGameObject = PrefabTools.LoadPrefab(tutorialPrefab, tutorialParent);

			StartCoroutine(IEScrollRectOff());

		}

		// Each package is paired with its position after sorting, and that position is the tile
		// index the snap selector reports.
		foreach (var pl in PackageManager.GetPackageList().OrderBy(c => c.Order).Select((c, idx) => new { id = c.Id, idx })) {
			packageIdList.Add(pl.id);
			var obj = Instantiate(contentPrefab);
			var instance = obj.GetComponent<HomePackage>();

			instance.SetPackage(pl.id);

			// Copies into locals so each tap callback captures this tile's own index and ID.
			var id = pl.id;
			var nIndex = pl.idx;
			instance.RegistOnTapCallBack(() => OnTapPackageImage(nIndex, id));

			obj.transform.SetParent(selector.scrollRect.content);
			// childCount already includes the new tile, so with an offset of 400 the first tile
			// sits at x = 400 and the second at 800.
			var x = (selector.scrollRect.content.childCount) * offset;
			obj.transform.localPosition = new Vector3(x, 0f, 0f);
			obj.transform.localScale = Vector3.one;
		}

		// With no stored package (ID of 0 or less) the first tile is chosen; a stored ID not in
		// the list also gives 0 through FirstOrDefault.
		var index = (GameInfomationManager.PackageId <= 0) ? 0 : packageIdList.Select((id, idx) => new { id, idx })
			.Where(id => id.id == GameInfomationManager.PackageId)
			.Select(id => id.idx)
			.FirstOrDefault();

		selector.snapIndex = index;

		SetBgObject(index);
		SetLumiCount(index);
		SetLogoImage(index);
		PlayPackageIntro(index);

		// The Android back button opens a quit dialog, and confirming it calls Application.Quit.
		var cancelAction = new System.Action(() => {
			var okAction = new UnityEngine.Events.UnityAction(() => {
				Application.Quit();
			});
			PopupMenuLoader.LoadSelectDialogPopup(LocalizeManager.Text("COMMON_QUIT"), LocalizeManager.Text("COMMON_QUIT_DESC"), null, okAction);
		});
		AndroidBackButton.SetBackButtonAction(cancelAction);
	}
	IEnumerator IEScrollRectOff() {
		yield return null;
		selector.enabled = false;
		scrollRect.enabled = false;
	}

    public void OnTapPackageImage(int index, int packageId) {
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Ok);
		// A tap on a tile that is not the snapped one only plays the sound.
		if (selector.snapIndex != index) {
			return;
		}

        if (PackageManager.GetPackage(packageId).BuiltIn) {
            OutGameScene.ShowBarrier();
            GameInfomationManager.PackageId = packageId;
            GameInfomationManager.GameMode = PlayerData.eGameMode.SOLO;
            // Clears the skin choice to -1 and sets SOLO mode before moving to mode selection.
            GameInfomationManager.SkinId = -1;
            SceneChanger.ChangeScene(SceneChanger.eScene.SELECTMODE);
        } else {
            PopupMenuLoader.LoadPackagePopup(packageId);
        }
	}

	private void SetLogoImage(int index) {
		logoImage.sprite = AssetBundlePackageResouces.GetPreLoadResources(packageIdList[index]).LogoImage;
	}

	private void SetBgObject(int index) {
		// The old background is destroyed before its replacement is created, so backGroundParent
		// holds one background at a time.
		if (backGround != null) {
			Destroy(backGround);
		}

		var newObj = Instantiate(AssetBundlePackageResouces.GetPreLoadResources(packageIdList[index]).BackGround);
		newObj.transform.SetParent(backGroundParent);
		newObj.transform.localScale = new Vector3(1f, 1f, 1f);
		newObj.transform.localPosition = new Vector3(0f, 0f, 0f);
		backGround = newObj;
	}
	private void SetLumiCount(int index) {
		lumiCount.SetLumiNumByPackageId(packageIdList[index]);
	}

	private void Update() {
		int index = selector.snapIndex;
		// -1 means no tile is snapped, so nothing is refreshed.
		if (index == -1) {
			return;
		}
		if (index == currentIndex) {
			return;
		}

		SetBgObject(index);
		SetLogoImage(index);
		SetLumiCount(index);
		PlayPackageIntro(index);
		// Remembering the applied index makes the refresh run only when the snap index changes.
		currentIndex = index;

        GameInfomationManager.PackageId = selector.snapObject.GetComponent<HomePackage>().PackageId;
    }

	private void PlayPackageIntro(int idx) {
		var package = PackageManager.GetPackage(packageIdList[idx]);
		var soundData = SoundManager.GetSound(package.SoundId);
		// The BGM restarts only when the package's sound differs from the one playing, so packages
		// that share a track keep it going.
		if(soundData.Name != PlaySoundManager.GetPlayBgmName()) {
			PlaySoundManager.SetBgmCue(soundData.Name, true);
			PlaySoundManager.PlayBgmByCueId(0);
		}
	}



	public void OnInfoButton() {
		var packageId = packageIdList[selector.snapIndex];
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
		PopupMenuLoader.LoadPackagePopup(packageId);
	}

	public void OnEntryScreenStaging() {
		fadeCanvas.StartFadeIn();

	}

    public void OnExitScreenStaging() {
        // The zoom target is the tile centered at the moment of exit.
        zoomInImage = selector.snapObject.GetComponent<Image>();
        StartCoroutine(CoZoom());
    }

	IEnumerator CoZoom() {
		var rect = zoomInImage.rectTransform.rect;
		var from = new Vector2(rect.width, zoomInImage.rectTransform.rect.height);
		// Scales the tile evenly so its height matches the canvas reference height; a 540-high
		// tile with a 1920 reference height gets a ratio of about 3.56 in both dimensions.
		var ratio = (canvasScaler.referenceResolution.y / from.y);
		var to = from * ratio;

		var time = fadeCanvas.FadeOutSec;

		// Two iTween tweens run side by side for the fade's duration: one moves the tile's world y
		// to 0 through SetCenter, and the other grows its size through SetSize.
		iTween.ValueTo(gameObject, iTween.Hash("from", zoomInImage.transform.position.y,
													 "to", 0.0f,
													 "time", time,
													 "onupdate", "SetCenter"));
		iTween.ValueTo(gameObject, iTween.Hash("from", from, "to", to,
													 "time", time,
													 "onupdate", "SetSize"));

		// The scene is deleted and the barrier hidden only after the tween time has passed.
		yield return new WaitForSeconds(time);
		OutGameScene.DeleteSceneBySceneName(gameObject.GetComponent<AddSceneTool>().GetSceneName());
		OutGameScene.HideBarrier();
	}

	void SetCenter(float y) {
		var newPosition = zoomInImage.transform.position;
		newPosition.y = y;
		zoomInImage.transform.position = newPosition;
	}

	void SetSize(Vector2 v) {
		zoomInImage.rectTransform.sizeDelta = v;
	}


    public void OnSandBox() {
        SceneChanger.ChangeScene(SceneChanger.eScene.SandBoxScene);
    }

	private void OnDestroy() {
		// Removes the tutorial instance created on first launch, if there is one.
		if(tutorialGameObject != null) {
			Destroy(tutorialGameObject);
		}
	}
}
