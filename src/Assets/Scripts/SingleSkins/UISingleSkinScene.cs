/*
 * Scene for picking a package and one of its skins before playing. Start builds one
 * SingleSkinListView per package in a horizontal ScrollSnap, keeping packageIdList, spriteList and
 * singleSkinListViewList aligned by index, and then Initialize restores the last saved selection.
 * Update polls the snap index and, on a change, swaps background, logo and BGM and lets the new
 * list select its first skin, which flows back through SetSkinId into GameInfomationManager. The
 * play, back and exit handlers fade the screen and change or remove scenes.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISingleSkinScene : MonoBehaviour,IUIScene
{
    [SerializeField] FadeCanvas fadeCanvas;
    [SerializeField] Mobcast.Coffee.UI.ScrollSnap selector;
    [Header("配置の間隔")]
    [SerializeField] float offset;
    [SerializeField] SingleSkinView singleSkinView; 

    [SerializeField] GameObject contentPrefab;
    [SerializeField] Mobcast.Coffee.UI.CompositeToggle recButtonToggle;
    [SerializeField] Image backImage;
    [SerializeField] Image logoImage;
    [SerializeField] List<int> packageIdList = new List<int>();
    [SerializeField] List<Sprite> spriteList = new List<Sprite>();
    [SerializeField] int selectSkinId;
    [SerializeField] int selectPackageId;

    [SerializeField] GameObject playButtonObject;
    [SerializeField] GameObject recButtonObject;
    [SerializeField] GameObject rankingButtonObject;
    [SerializeField] ParticleSystem partticle;
    [SerializeField] GameObject nextButtonObject;
    [SerializeField] GameObject prevButtonObject;

    List<SingleSkinListView> singleSkinListViewList
        = new List<SingleSkinListView>();

    int currentIndex = 0;

    // Use this for initialization
    void Start()
    {
        PlaySoundManager.SetOutGameSe();
        //packgeリストの取得
        var packageIdList = PackageManager.GetPackageList().Select(c => c.Id).ToList();
        foreach (var p in packageIdList)
        {
            this.packageIdList.Add(p);
            // Runs before the list view is initialized so its icons already see the unlocked
            // state.
            UnlockNonAchievementSkin(p);

            spriteList.Add(AssetBundlePackageResouces.GetPreLoadResources(p).CoverImage);

            GameObject obj = Instantiate(contentPrefab);
            var singleSkinListView = obj.GetComponent<SingleSkinListView>();
            singleSkinListView.Initialize(p);
            singleSkinListView.AddEvent(this.SetSkinId);

            // Clicks in the list reach both this scene, which saves the selection, and the detail
            // panel.
            singleSkinListView.AddEventDesc(singleSkinView.SetSkinInfo);

            obj.transform.SetParent(selector.scrollRect.content);
            // childCount is read after SetParent, so the first page lands at one offset; with
            // offset 800, pages sit at 800, 1600 and so on.
            var posx = selector.scrollRect.content.childCount * offset;
            obj.transform.localPosition = new Vector3(posx, 0, 0);
            obj.transform.localScale = Vector3.one;

            singleSkinListViewList.Add(singleSkinListView);
        }

        Initialize();
    }

    public void Initialize()
    {
        int skinId = GameInfomationManager.SkinId;
        // A stored package id of 0 or less falls back to package 1.
        int packageId = GameInfomationManager.PackageId <= 0 ? 1 : GameInfomationManager.PackageId;

        var package = PackageManager.GetPackageBySkinId(skinId);

        // If the stored skin is unset, unknown or from a different package, the package's first
        // hard skin is used, or skin 1 when that list is empty or the package is missing.
        if (package == null || skinId <= 0 || packageId != package.Id)
        {
            package = PackageManager.GetPackage(packageId);
            if (package != null && package.HardSkinIdList.Count > 0)
            {
                skinId = package.HardSkinIdList[0];
            }
            else
            {
                skinId = 1;
            }
        }
        var idxs = packageIdList.Select((p, index) => new { p, index });
        // FirstOrDefault yields index 0 when packageId is not in the list.
        var idx = (from p in idxs where p.p == packageId select p.index).FirstOrDefault();
    
        SetBackImage(idx);
        SetLogoImage(idx);
        // snapIndex must be set before SetSkinId, which reads it to find the package, and
        // currentIndex is matched so Update sees no change.
        selector.snapIndex = idx;
        currentIndex = idx;
        SetSkinId(skinId);

        SetPackageIntro(idx);
        var view = singleSkinListViewList[idx];
        singleSkinView.SetSkinInfo(skinId, view.GetSkinIconBySkinId(skinId), SkinManager.GetUnclockInfoBySkinId(skinId));
        view.ChangeFramePos(skinId);
        recButtonObject.SetActive(false);
    }

    void SetBackImage(int index)
    {
        backImage.sprite = spriteList[index];
    }

    void SetLogoImage(int index)
    {
        logoImage.sprite = AssetBundlePackageResouces.GetPreLoadResources(packageIdList[index]).LogoImage;
    }

    public void SetSkinId(int skinId)
    {
        selectSkinId = skinId;
        // The package comes from the current snap page rather than from the skin, so both saved
        // values belong to the page on screen.
        selectPackageId = packageIdList[selector.snapIndex];
        GameInfomationManager.SkinId = selectSkinId;
        GameInfomationManager.PackageId = selectPackageId;

        // Locked skins hide the play and ranking buttons; the recording button stays hidden in
        // both cases.
        if (SkinManager.GetUnclockInfoBySkinId(skinId))
        {
            playButtonObject.SetActive(true);
            recButtonObject.SetActive(false);
            rankingButtonObject.SetActive(true);
        }
        else
        {
            playButtonObject.SetActive(false);
            recButtonObject.SetActive(false);
            rankingButtonObject.SetActive(false);
        }
    }

    void SetPackageIntro(int index)
    {
        var package = PackageManager.GetPackage(packageIdList[index]);
        var sound = SoundManager.GetSound(package.SoundId);

        PlaySoundManager.SetBgmCue(sound.Name, true);
    }

    void UnlockNonAchievementSkin(int packageId)
    {
        var skinIdList = PackageManager.GetPackageAllSkinId(packageId);

        for (int i = 0;  i < skinIdList.Count; i++)
        {
            // Skins that no achievement awards are unlocked and confirmed up front, so they never
            // show the "new" badge.
            if (!AchievementManager.IsSkinIdInReward(skinIdList[i]) && !SkinManager.GetUnclockInfoBySkinId(skinIdList[i]))
            {
                SkinManager.SetUnlocked(skinIdList[i]);
                SkinManager.SetConfirmed(skinIdList[i]);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        var index = selector.snapIndex;
        // A snap index of -1 is skipped, as is an index equal to the one already shown.
        if(index == -1)
        {
            return;
        }

        if(index == currentIndex)
        {
            return;
        }

        SetBackImage(index);
        SetLogoImage(index);
        SetPackageIntro(index);
        // ChangePackage raises the list's events, so SetSkinId and the detail panel update without
        // further calls here.
        singleSkinListViewList[index].ChangePackage();
        currentIndex = index;
    }

    public void OnPlayButton()
    {
        GameInfomationManager.GameMode = PlayerData.eGameMode.SINGLE_SKIN;
        GameInfomationManager.GameLevel = PlayerData.eGameLevel.ENDLESS;
        GameStarter.StartGame(PlayerData.eGameMode.SINGLE_SKIN);
        StartCoroutine(IECloseParticle());
    }

    IEnumerator IECloseParticle()
    {
        partticle.Play();
        var t = partticle.duration;

        var tfout = fadeCanvas.FadeOutSec;

        // Waits for the longer of particle duration and fade; for a 1.5 s particle and 1 s fade,
        // the button is destroyed at 1 s and the scene removed at 1.5 s.
        if(tfout > t) 
        {
            t = tfout;
        }

        fadeCanvas.StartFadeOut();

        yield return null;

        Destroy(playButtonObject,tfout);
        CommonMenuScene.SetActiveEffect(false, tfout);

        yield return new WaitForSeconds(t);

        OutGameScene.DeleteSceneBySceneName("UISingleSkinScene");
    }

    public void OnRecButton(int index)
    {
        // Index 2 also plays the positive sound effect and requests face-camera permission; every
        // index is cast straight to eRecordingType.
        if (index == 2)
        {
            PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
            Everyplay.FaceCamRequestRecordingPermission();
        }

        PlayerData.ChangeRecordingType((PlayerData.eRecordingType)index);
    }

    public void OnEntryScreenStaging()
    {
        fadeCanvas.StartFadeIn();
    }

    public void OnExitScreenStaging()
    {
        StartCoroutine(ExitStaging());
    }

    IEnumerator ExitStaging()
    {
        var t = fadeCanvas.FadeOutSec;
        fadeCanvas.StartFadeOut();

        // The scene is removed only after the fade-out time has passed.
        yield return new WaitForSeconds(t);

        OutGameScene.DeleteSceneBySceneName(this.gameObject.GetComponent<AddSceneTool>().GetSceneName());
        OutGameScene.HideBarrier();
    }
    public void OnRankingButton()
    {
        PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);

        PopupMenuLoader.LoadRankingPopup(PlayerData.eGameMode.SINGLE_SKIN, selectSkinId, PlayerData.eGameLevel.EASY);
    }

    public void OnSnap(Mobcast.Coffee.UI.ScrollSnap snap)
    {
        nextButtonObject.SetActive(false);
        prevButtonObject.SetActive(false);
        nextButtonObject.SetActive(snap.canNextSnap);
        prevButtonObject.SetActive(snap.canPrevSnap);
    }

    public void OnBackButton()
    {
        PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Negative);

        this.fadeCanvas.StartFadeOut();

        // Only HOME and SELECTMODE are returned to; any other previous scene sends the player to
        // HOME.
        if (SceneChanger.PrevScene == SceneChanger.eScene.HOME || SceneChanger.PrevScene == SceneChanger.eScene.SELECTMODE)
        {
            SceneChanger.ChangeScene(SceneChanger.PrevScene);
        }
        else
        {
            SceneChanger.ChangeScene(SceneChanger.eScene.HOME);
        }

        //メニュー画面の非表示を解除する
        CommonMenuScene.ChangeButtonImage(true);
    }
}
