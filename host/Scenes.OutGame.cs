// OutGameScene's managers as its scene file holds them: the start (GlobalInitializer and the download classes),
// the popups, the sound, the package resources, the cloud, store, web view and sharing, the back key; and the
// prefabs that the start loads (dialog, progress bar, intro). Art is blank.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
	static void OutGameManagers()
	{
		var popup = Build.Canvas("PopupCanvas");
		popup.GetComponent<Canvas>().sortingOrder = 100;
		var ground = Build.Image(popup, "PopupGround", null, Screen.width, Screen.height);
		ground.color = new Color(0f, 0f, 0f, 0.5f);
		popup.AddComponent<PopupMenuLoader>().Set("popupCanvas", popup.GetComponent<Canvas>()).Set("popupGroundImage", ground).Set("popupDialogPref", DialogPrefab());
		Popups(popup);

		var sound = new GameObject("PlaySoundManager");
		var handler = sound.AddComponent<SoundSequenceHandler>();
		GameObject bgmObject = new GameObject("Bgm"), seObject = new GameObject("Se");
		bgmObject.transform.SetParent(sound.transform);
		seObject.transform.SetParent(sound.transform);
		var bgm = bgmObject.AddComponent<LuminesBgm>().Set("src", bgmObject.AddComponent<CriAtomSource>());
		var se = seObject.AddComponent<LuminesSe>().Set("src", seObject.AddComponent<CriAtomSource>());
		sound.AddComponent<PlaySoundManager>().Set("bgm", bgm).Set("se", se).Set("soundSequenceHandler", handler);

		new GameObject("EventSystem").AddComponent<EventSystem>();
		// the back key's object is kept for the whole run (DontDestroyOnLoad): made at the first load only
		if (Object.FindObjectOfType<AndroidBackButton>() == null) new GameObject("AndroidBackButton").AddComponent<AndroidBackButton>();

		var start = new GameObject("GlobalInitializer");
		start.AddComponent<FileDownloader>().Set("timeOutStopProgress", 10f).Set("popupProgressBarPref", ProgressPrefab()).Set("popupCanvas", popup.GetComponent<Canvas>());
		start.AddComponent<DownloadVersionAndMessage>();
		start.AddComponent<DownLoadAdditionalFileList>();
		start.AddComponent<HealthCheckPackage>().Set("calculator", start.AddComponent<CRCCalculator>());
		start.AddComponent<DownLoadAdditionalFile>();
		start.AddComponent<IntroDownload>().Set("introPrefab", IntroPrefab()).Set("canvas", popup);
		start.AddComponent<AssetBundlePackageResouces>();
		start.AddComponent<AlletraCloud>();
		start.AddComponent<PurchaseManager>();
		start.AddComponent<WebView>();
		start.AddComponent<SocialManager>();
		start.AddComponent<GameStarter>();
		start.AddComponent<GlobalInitializer>();
	}

	/// <summary>The dialog: title, message, and the no (OK) and yes buttons with their labels.</summary>
	static GameObject DialogPrefab()
	{
		var root = Build.Node(null, "DialogPopup", 900, 600);
		var dialog = root.AddComponent<DialogPopup>();
		var no = Build.Button(root, "NoButton", dialog.OnCancelClick, 300, 100, -200, -200).gameObject;
		var yes = Build.Button(root, "YesButton", dialog.OnSuccessClick, 300, 100, 200, -200).gameObject;
		dialog.Set("titleText", Build.Text(root, "Title", "", 0, 220)).Set("messageText", Build.Text(root, "Message"))
			.Set("noObject", no).Set("noText", Build.Text(no, "Label")).Set("yesObject", yes).Set("yesText", Build.Text(yes, "Label"));
		return Runtime.MakePrefab(root);
	}

	static GameObject ProgressPrefab()
	{
		var root = Build.Node(null, "ProgressPopup", 900, 300);
		root.AddComponent<ProgressPopup>().Set("progressBar", Build.Node(root, "ProgressBar", 800, 40).AddComponent<Slider>())
			.Set("progressRate", Build.Text(root, "ProgressRate", "", 0, -60)).Set("statusMessage", Build.Text(root, "StatusMessage", "", 0, 60));
		return Runtime.MakePrefab(root);
	}

	/// <summary>The intro animation shown during the first download; its "tap OK" text shows once it has played and the start is done.</summary>
	static GameObject IntroPrefab()
	{
		var root = Build.Node(null, "IntroPrefab", Screen.width, Screen.height);
		root.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "Intro", length = 3f } } };
		var intro = root.AddComponent<IntroPrefab>();
		Build.Button(root, "IntroTap", intro.OnTap, Screen.width, Screen.height);
		var tapOk = Build.Text(root, "TapOKText", "TAP", 0, -700);
		tapOk.gameObject.SetActive(false);
		intro.Set("TapOKText", tapOk);
		return Runtime.MakePrefab(root);
	}
}
