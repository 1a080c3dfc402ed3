// The popup prefabs that OutGameScene's PopupMenuLoader holds, as the scene file would hold them: the popup canvas
// (named PopUpMenuCanvas, which the how-to-play list finds) and, per popup, its component, its parts and its
// buttons wired to the component's handlers. The dialog prefab is set up with the start (Scenes.OutGame.cs).
// The settings, sound, play history and title data restore prefabs stay unset (LoadPopupMenu then opens nothing):
// no class of the project belongs in them and no code opens them. Art is blank.
using System.Collections.Generic;
using Mobcast.Coffee.UI;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>Sets PopupMenuLoader's popup prefabs; the canvas holds the loader.</summary>
	static void Popups(GameObject canvas)
	{
		// Renaming replaces whatever name the canvas arrived with; any lookup of the canvas by
		// name must use exactly this string.
		canvas.name = "PopUpMenuCanvas";
		// GetComponent returns null unless the loader is already on this canvas. Each prefab is
		// built once, here, and each Set pairs a loader field with one builder's result.
		canvas.GetComponent<PopupMenuLoader>()
			.Set("popupMenuRankingPref", RankingPrefab())
			.Set("popupMenuAchievementsPref", AchievementsPrefab())
			.Set("popupOptionTopPref", OptionTopPrefab())
			.Set("popupOptionSettingPref", OptionSettingsPrefab())
			.Set("popupOptionLanguagePref", LanguagePrefab())
			.Set("popupOptionHowToPlayPref", HowToPlayListPrefab())
			.Set("popupOptionHowToPlayDescriptionPref", HowToPlayDescriptionPrefab())
			.Set("popupOptionSupportPref", SupportPrefab())
			.Set("popupOptionOtherSettingPref", OtherSettingsPrefab())
			.Set("popupOptionGameDataPref", GameDataPrefab())
			.Set("popupOptionQuitPref", QuitPrefab())
			.Set("popupTutorialPref", TutorialPrefab())
			.Set("popupPackagePref", PackagePrefab())
			.Set("loadPref", LoadPrefab());
	}

	/// <summary>A button's click with an argument, as the scene file's persistent call with an int parameter.</summary>
	public class IntArgumentCall : MonoBehaviour
	{
		/// <summary>
		/// The handler is named by a string, so nothing at compile time ties it to a method of
		/// target; a mismatch can show only when the button is clicked.
		/// </summary>
		public MonoBehaviour target;
		public string method;
		/// <summary>
		/// Each button gets its own IntArgumentCall component, so each holds its own argument.
		/// </summary>
		public int argument;
		public void Call() { Runtime.Call(target, method, argument); }
	}

	static Button ArgButton(GameObject parent, string name, MonoBehaviour target, string method, int argument, float x, float y)
	{
		// Built with no click handler; every ArgButton is 200 by 80 and placed only by x and y.
		var b = Build.Button(parent, name, null, 200, 80, x, y);
		var call = b.gameObject.AddComponent<IntArgumentCall>();
		call.target = target; call.method = method; call.argument = argument;
		// AddListener registers a runtime listener, which Unity does not serialize with the button
		// as it does persistent calls.
		b.onClick.AddListener(call.Call);
		return b;
	}

	/// <summary>A toggle of the Coffee UI with one child per state, each showing its label.</summary>
	static CompositeToggle StateToggle(GameObject parent, string name, float y, params string[] states)
	{
		var node = Build.Node(parent, name, 600, 80, 0, y);
		// One Text child per state, in argument order, each named by the toggle's name plus the
		// state, so "Notification" with "Off" and "On" gives NotificationOff then NotificationOn.
		foreach (var s in states) Build.Text(node, name + s, s);
		// The toggle is added only after all its state children exist.
		return node.AddComponent<CompositeToggle>();
	}

	// ---- rankings ----
	static GameObject RankingPrefab()
	{
		var root = Build.Node(null, "RankingPopup", 1000, 1700);
		var ranking = root.AddComponent<RankingPopoup>();
		// These popups are 1700 high, so the top edge is at 850 and y 800 puts the corner buttons,
		// at x -380 and 380, 50 below it.
		Build.Button(root, "BackButton", ranking.OnBack, 200, 80, -380, 800);
		Build.Button(root, "CloudButton", ranking.OnCloud, 200, 80, 380, 800);
		// The tabs get no click handler; TabSelector receives them and the pages in the same
		// order, so PackTab pairs with PackPage and SingleTab with SinglePage.
		var packTab = Build.Button(root, "PackTab", null, 300, 80, -160, 700);
		var singleTab = Build.Button(root, "SingleTab", null, 300, 80, 160, 700);
		// Both pages are built the same way; the out parameters hand their content transforms and
		// snaps to the popup.
		var pack = RankingPage(root, "PackPage", out var packContents, out var packSnap);
		var single = RankingPage(root, "SinglePage", out var singleContents, out var singleSnap);
		var tabs = root.AddComponent<TabSelector>().Set("tabButtons", new List<Button> { packTab, singleTab }).Set("tabContents", new List<GameObject> { pack, single });
		ranking.Set("rankingPopupDataObject", RankingDataPrefab()).Set("packContents", packContents).Set("singleContents", singleContents)
			.Set("tabSelector", tabs).Set("packSnap", packSnap).Set("singleSnap", singleSnap);
		return Runtime.MakePrefab(root);
	}

	/// <summary>A tab's page: a vertical scroll view showing one ranking page (a package x level, or a skin) at a time; the first at the start.</summary>
	static GameObject RankingPage(GameObject parent, string name, out Transform contents, out ScrollSnap snap)
	{
		var page = Build.Node(parent, name, 1000, 1085, 0, -100);
		// A fully transparent Image gives the page a raycast target for drags without drawing
		// anything.
		page.AddComponent<Image>().color = Color.clear;
		page.AddComponent<RectMask2D>();
		var scroll = page.AddComponent<ScrollRect>();
		// ScrollRect starts with both directions enabled; turning horizontal off leaves vertical
		// scrolling only.
		scroll.horizontal = false;
		// 542.5 is half of the page height, 1085; the content starts at the page's own size.
		var content = Build.Node(page, "Contents", 1000, 1085, 0, 542.5f);
		scroll.content = (RectTransform)content.transform;
		// contents and scroll.content are the same transform.
		contents = content.transform;
		snap = page.AddComponent<ScrollSnap>();
		snap.scrollRect = scroll;
		return page;
	}

	/// <summary>One ranking page: the package (jacket, challenge) or skin (jacket, titles) heading, the logo, five rows, the SNS buttons.</summary>
	static GameObject RankingDataPrefab()
	{
		var root = Build.Node(null, "RankingPopupData", 1000, 1085);
		var data = root.AddComponent<RankingPopupData>();
		// The package and skin headings occupy the same spot, 200 high at y 420.
		var pack = Build.Node(root, "Pack", 1000, 200, 0, 420);
		var single = Build.Node(root, "Single", 1000, 200, 0, 420);
		var parts = new List<RankingPopupParts>();
		for (int i = 0; i < 5; i++)
		{
			// Rows are 120 high at y 250 - 130 * i: 250, 120, -10, -140, -270, each step leaving
			// 10 units between rows. Clear and round share x 100.
			var row = Build.Node(root, "Rank" + (i + 1), 1000, 120, 0, 250 - 130 * i);
			parts.Add(row.AddComponent<RankingPopupParts>()
				.Set("skinImage", Build.Image(row, "SkinImage", null, 100, 100, -420)).Set("avatar", Build.Image(row, "Avatar", null, 100, 100, -300))
				.Set("score", Build.Text(row, "Score", "", -100)).Set("clear", Build.Text(row, "Clear", "", 100)).Set("round", Build.Text(row, "Round", "", 100))
				.Set("time", Build.Text(row, "Time", "", 250)).Set("playerName", Build.Text(row, "PlayerName", "", 400)));
		}
		data.Set("packObject", pack).Set("singleObject", single)
			.Set("packageJacket", Build.Image(pack, "PackageJacket", null, 300, 200, -300)).Set("challenge", Build.Text(pack, "Challenge", "", 200))
			.Set("singleJacket", Build.Image(single, "SingleJacket", null, 200, 200, -350)).Set("skinTitle", Build.Text(single, "SkinTitle", "", 150, 60))
			.Set("musicTitle", Build.Text(single, "MusicTitle", "", 150, 0)).Set("musicComposer", Build.Text(single, "MusicComposer", "", 150, -60))
			.Set("logo", Build.Image(root, "Logo", null, 300, 100, 300, 480)).Set("parts", parts);
		// The three SNS buttons all name "OnSNSClick" on the data component and differ only in the
		// SocialManager.Type value they pass, cast to int; they sit at x -250, 0 and 250.
		ArgButton(root, "FacebookButton", data, "OnSNSClick", (int)SocialManager.Type.Facebook, -250, -450);
		ArgButton(root, "TwitterButton", data, "OnSNSClick", (int)SocialManager.Type.Twitter, 0, -450);
		ArgButton(root, "LineButton", data, "OnSNSClick", (int)SocialManager.Type.Line, 250, -450);
		return Runtime.MakePrefab(root);
	}

	// ---- achievements ----
	static GameObject AchievementsPrefab()
	{
		var root = Build.Node(null, "AchievementsPopup", 1000, 1700);
		var popup = root.AddComponent<AchievementsPopup>();
		Build.Button(root, "BackButton", popup.OnBack, 200, 80, -380, 800);
		Build.Button(root, "CloudButton", popup.OnCloud, 200, 80, 380, 800);
		// Description at y -650 holds a same-size content node; the title, text and reward image
		// are children of content, not of description.
		var description = Build.Node(root, "Description", 1000, 400, 0, -650);
		var content = Build.Node(description, "DescriptionContent", 1000, 400);
		// The frame is 170 square against the 150-square icon, 10 more on each side; only its
		// RectTransform is stored.
		var frame = Build.Image(root, "Frame", "Frame_Achievement", 170, 170);
		// The icon prefab is built and handed over here, not placed in Contents.
		popup.Set("contents", Build.Node(root, "Contents", 900, 1200))
			.Set("achievementIconPrefab", AchievementIconPrefab())
			.Set("descriptin", description.AddComponent<AchievementsDescription>()
				.Set("title", Build.Text(content, "AchievementTitle", "", 0, 120)).Set("description", Build.Text(content, "AchievementDescription"))
				.Set("content", content).Set("rewardImage", Build.Image(content, "RewardImage", null, 100, 100, 400)))
			.Set("unLockedText", Build.Text(root, "UnlockedText", "", -200, 700)).Set("lumiText", Build.Text(root, "LumiText", "", 200, 700))
			.Set("frameRect", frame.rectTransform);
		return Runtime.MakePrefab(root);
	}

	/// <summary>An achievement's icon (its image and button) with the new and lock marks.</summary>
	static GameObject AchievementIconPrefab()
	{
		var root = Build.Node(null, "AchievementIcon", 150, 150);
		// The root carries its own Image and Button; only the two marks are stored on
		// AchievementIcon.
		root.AddComponent<Image>();
		root.AddComponent<Button>();
		// The lock mark has the icon's full size and is built after the new mark, so it draws over
		// both the icon and the new mark.
		root.AddComponent<AchievementIcon>()
			.Set("newIconImage", Build.Image(root, "NewMark", "Icon_New", 60, 40, 50, 55))
			.Set("lockIconImage", Build.Image(root, "LockMark", "Icon_Lock", 150, 150));
		return Runtime.MakePrefab(root);
	}

	// ---- options ----
	static GameObject OptionTopPrefab()
	{
		var root = Build.Node(null, "OptionMenuTopPopup", 1000, 1700);
		var top = root.AddComponent<OptionMenuTopPopup>();
		Build.Button(root, "CloseButton", top.OnCloseButton, 200, 80, 380, 800);
		// Menu buttons step 120 down from 600 to -360; the slot at 360 is left free for the
		// notification toggle.
		Build.Button(root, "RankingButton", top.OnRankingButton, 800, 100, 0, 600);
		Build.Button(root, "SettingsButton", top.OnSettingsButton, 800, 100, 0, 480);
		Build.Button(root, "LanguageButton", top.OnLanguageButton, 800, 100, 0, 240);
		Build.Button(root, "HowToPlayButton", top.OnHowtoplayButton, 800, 100, 0, 120);
		Build.Button(root, "GamedataButton", top.OnGamedataButton, 800, 100, 0, 0);
		Build.Button(root, "SupportButton", top.OnSupportButton, 800, 100, 0, -120);
		Build.Button(root, "StaffButton", top.OnStaffButton, 800, 100, 0, -240);
		Build.Button(root, "RateUsButton", top.OnRateUsButton, 800, 100, 0, -360);
		// the code turns the toggle on once it shows the saved state
		var notification = StateToggle(root, "Notification", 360, "Off", "On");
		notification.enabled = false;
		top.Set("notificationToggle", notification);
		return Runtime.MakePrefab(root);
	}

	/// <summary>Settings: the player's name, the BGM and SE volumes, the block control, and the way to the other settings.</summary>
	static GameObject OptionSettingsPrefab()
	{
		var root = Build.Node(null, "OptionMenuSettingsPopup", 1000, 1700);
		var settings = root.AddComponent<OptionMenuSettingsPopup>();
		Build.Button(root, "BackButton", settings.OnBack, 200, 80, -380, 800);
		Build.Button(root, "CloseButton", settings.OnClose, 200, 80, 380, 800);
		Build.Button(root, "OtherSettingButton", settings.OnOtherSetting, 800, 100, 0, -600);

		// UserInfo at y 550 holds the display and input parts at the same spot, 900 by 100 each,
		// and ChangeUserNameWithUserInfo gets both.
		var user = Build.Node(root, "UserInfo", 900, 200, 0, 550);
		var userInfo = user.AddComponent<ChangeUserNameWithUserInfo>();
		var display = Build.Node(user, "NameDisplay", 900, 100);
		var input = Build.Node(user, "NameInput", 900, 100);
		// Each part carries its own button at x 350: the display's starts name input, the input's
		// saves the name.
		Build.Button(display, "ChangeNameButton", userInfo.OnStartNameInputButton, 200, 80, 350);
		Build.Button(input, "SaveNameButton", userInfo.OnSaveNameButton, 200, 80, 350);
		// Without textComponent the field shows no typed text.
		var field = Build.Node(input, "NameInputField", 600, 80, -100).AddComponent<InputField>();
		field.textComponent = Build.Text(field.gameObject, "NameInputText");
		userInfo.Set("nameInputParts", input).Set("nameText", Build.Text(display, "PlayerName", "", -100)).Set("nameDisplayParts", display).Set("nameInputArea", field);

		// BGM and SE rows at y 300 and 150 come from one generic helper; only the component type
		// and the name prefix differ.
		Volume<SliderBGM>(root, "Bgm", 300);
		Volume<SliderSE>(root, "Se", 150);
		var block = Build.Node(root, "BlockControl", 900, 100, 0, 0);
		// Only a Toggle named BlockControlLeft is made, and ToggleBlock gets it as toggleL.
		block.AddComponent<ToggleBlock>().Set("toggleL", Build.Node(block, "BlockControlLeft", 200, 80).AddComponent<Toggle>());
		return Runtime.MakePrefab(root);
	}

	static void Volume<T>(GameObject parent, string name, float y) where T : MonoBehaviour
	{
		// The row is named by the prefix plus "Volume", so "Bgm" gives "BgmVolume"; the constraint
		// lets AddComponent<T> and Set apply to T.
		var node = Build.Node(parent, name + "Volume", 900, 100, 0, y);
		// The slider is 600 wide at the row's centre, ending at x 300, and the percent text sits
		// at x 380, to its right.
		node.AddComponent<T>().Set("slider", Build.Node(node, name + "Slider", 600, 60).AddComponent<Slider>()).Set("percent", Build.Text(node, name + "Percent", "", 380));
	}

	/// <summary>Other settings: the block moving speed and the quality, each a three- or two-state toggle wired to its handler.</summary>
	static GameObject OtherSettingsPrefab()
	{
		var root = Build.Node(null, "OptionMenuOthersSettingPopup", 1000, 1700);
		var other = root.AddComponent<OptionMenuOthersSettingPopup>();
		Build.Button(root, "BackButton", other.OnBack, 200, 80, -380, 800);
		Build.Button(root, "CloseButton", other.OnClose, 200, 80, 380, 800);
		Build.Button(root, "SetButton", other.OnSet, 400, 100, 0, -600);
		// Speed has three states, Normal, Fast and Fastest, and quality two, Hd and Sd; each
		// toggle's onValueChanged calls its handler, and the popup also keeps both toggles.
		var speed = StateToggle(root, "BlockMovingSpeed", 300, "Normal", "Fast", "Fastest");
		speed.onValueChanged.AddListener(other.ChangeBlockMovingSpeed);
		var quality = StateToggle(root, "Quality", 100, "Hd", "Sd");
		quality.onValueChanged.AddListener(other.ChangeQuality);
		other.Set("blockMovingSpeed", speed).Set("qualitySelect", quality);
		return Runtime.MakePrefab(root);
	}

	static GameObject LanguagePrefab()
	{
		var root = Build.Node(null, "OptionMenuLanguagePopup", 1000, 1700);
		var language = root.AddComponent<OptionMenuLanguagePopup>();
		Build.Button(root, "BackButton", language.OnBackButton, 200, 80, -380, 800);
		Build.Button(root, "CloseButton", language.OnClose, 200, 80, 380, 800);
		// Each language button's object becomes the parent of its check image.
		var japanese = Build.Button(root, "JapaneseButton", language.OnSelectJ, 800, 100, 0, 300).gameObject;
		var english = Build.Button(root, "EnglishButton", language.OnSelectE, 800, 100, 0, 150).gameObject;
		Build.Button(root, "ApplyButton", language.OnApplyButton, 400, 100, 0, -600);
		// The 60-wide checks at x -350 span -380 to -320, near the left edge of the 800-wide
		// buttons; the popup gets white for the selected state and white at 0.3 alpha for the
		// other.
		language.Set("imageJ", Build.Image(japanese, "JapaneseCheck", "Icon_Check", 60, 60, -350)).Set("imageE", Build.Image(english, "EnglishCheck", "Icon_Check", 60, 60, -350))
			.Set("selectColor", Color.white).Set("noSelectColor", new Color(1f, 1f, 1f, 0.3f));
		return Runtime.MakePrefab(root);
	}

	/// <summary>The confirmation that restarts the game (its text, and the title button's label).</summary>
	static GameObject QuitPrefab()
	{
		var root = Build.Node(null, "QuitPopupMenu", 900, 600);
		var quit = root.AddComponent<QuitPopupMenu>();
		// The title button's object is kept so its label Text can be made on it and given to the
		// popup as text2.
		var title = Build.Button(root, "TitleButton", quit.OnTitle, 300, 100, 200, -200).gameObject;
		Build.Button(root, "CancelButton", quit.OnCancel, 300, 100, -200, -200);
		quit.Set("text", Build.Text(root, "QuitMessage")).Set("text2", Build.Text(title, "Label"));
		return Runtime.MakePrefab(root);
	}

	/// <summary>Support: web links, restore, and the removal of the downloaded packages.</summary>
	static GameObject SupportPrefab()
	{
		var root = Build.Node(null, "OptionMenuSupportPopup", 1000, 1700);
		var support = root.AddComponent<OptionMenuSupportPopup>();
		Build.Button(root, "BackButton", support.OnBack, 200, 80, -380, 800);
		Build.Button(root, "CloseButton", support.OnClose, 200, 80, 380, 800);
		Build.Button(root, "WebSiteButton", support.OnLuminesWebSite, 800, 100, 0, 600);
		Build.Button(root, "TermsOfServiceButton", support.OnTermsOfService, 800, 100, 0, 480);
		Build.Button(root, "ContactUsButton", support.OnContactUS, 800, 100, 0, 360);
		// Only the law button's object is stored; the other link buttons are wired but not kept.
		var law = Build.Button(root, "CommercialTransactionsLawButton", support.OnCommercialTransactionsLaw, 800, 100, 0, 240).gameObject;
		var restore = Build.Button(root, "RestoreButton", support.OnRestore, 800, 100, 0, 0).gameObject;
		// The removal button is 200 high, twice the others, and holds two texts at y 40 and -40.
		var remove = Build.Button(root, "RemoveButton", support.OnRemoveExtraPackages, 800, 200, 0, -300).gameObject;
		support.Set("restore", Build.Text(restore, "Label")).Set("remove1", Build.Text(remove, "Label", "", 0, 40)).Set("remove2", Build.Text(remove, "Description", "", 0, -40))
			.Set("buttonCommercialTransactionsLaw", law);
		return Runtime.MakePrefab(root);
	}

	/// <summary>Game data: the sign-in button (its label shows the signed-in state), the cloud backup toggle and the restore button.</summary>
	static GameObject GameDataPrefab()
	{
		var root = Build.Node(null, "OptionMenuGamedataPopup", 1000, 1700);
		var data = root.AddComponent<OptionMenuGamedataPopup>();
		Build.Button(root, "BackButton", data.OnBack, 200, 80, -380, 800);
		Build.Button(root, "CloseButton", data.OnClose, 200, 80, 380, 800);
		Build.Button(root, "GameDataDownloadButton", data.OnGameDataDownloadButton, 800, 100, 0, 0);
		// The sign-in button starts with no handler; its listener comes from the component added
		// to the same object.
		var signIn = Build.Button(root, "SignInButton", null, 800, 100, 0, 500);
		var sign = signIn.gameObject.AddComponent<AlletraGoogleSignInOut>();
		signIn.onClick.AddListener(sign.OnClickGPGSButton);
		// Both labels are children of the button, stored as offObject ("Sign in") and onObject
		// ("Sign out").
		sign.Set("offObject", Build.Text(signIn.gameObject, "SignInLabel", "Sign in").gameObject).Set("onObject", Build.Text(signIn.gameObject, "SignOutLabel", "Sign out").gameObject).Set("button", signIn);
		var cloud = StateToggle(root, "CloudSave", 300, "Off", "On");
		// Disabled on creation, like the notification toggle.
		cloud.enabled = false;
		data.Set("activeCloudSaveToggle", cloud);
		return Runtime.MakePrefab(root);
	}

	// ---- how to play ----
	static GameObject HowToPlayListPrefab()
	{
		var root = Build.Node(null, "HowToPlayListPopup", 1000, 1700);
		var list = root.AddComponent<HowToPlayListPopup>();
		Build.Button(root, "BackButton", list.OnBack, 200, 80, -380, 800);
		Build.Button(root, "CloseButton", list.OnClose, 200, 80, 380, 800);
		Build.Button(root, "TutorialButton", list.OnTutorial, 800, 100, 0, -500);
		Build.Button(root, "WorldOfLuminesButton", list.OnWorldOfLumines, 800, 100, 0, -620);
		// A null parent makes the row template a separate root object, not part of the popup,
		// before it becomes its own prefab.
		var parts = Build.Node(null, "HowToPlayParts", 800, 100);
		var button = parts.AddComponent<Button>();
		parts.AddComponent<HowToPlayParts>().Set("titleText", Build.Text(parts, "HowToPlayTitle")).Set("button", button);
		list.Set("contents", Build.Node(root, "Contents", 800, 800, 0, 200)).Set("howToPlayPartsPrefab", Runtime.MakePrefab(parts)).Set("introPrefab", IntroPrefab());
		return Runtime.MakePrefab(root);
	}

	static GameObject HowToPlayDescriptionPrefab()
	{
		var root = Build.Node(null, "HowToPlayDescriptionPopup", 1000, 1700);
		var page = root.AddComponent<HowToPlayDescriptionPopup>();
		Build.Button(root, "BackButton", page.OnBack, 200, 80, -380, 800);
		Build.Button(root, "CloseButton", page.OnClose, 200, 80, 380, 800);
		page.Set("titleText", Build.Text(root, "HowToPlayTitle", "", 0, 650)).Set("descriptionText", Build.Text(root, "HowToPlayDescription", "", 0, -300))
			.Set("image", Build.Image(root, "HowToPlayImage", null, 800, 600, 0, 200));
		return Runtime.MakePrefab(root);
	}

	/// <summary>The tutorial: a page's title, text, image and number, with next, previous and close.</summary>
	static GameObject TutorialPrefab()
	{
		var root = Build.Node(null, "TutorialPopup", 1000, 1700);
		var tutorial = root.AddComponent<TutorialPopup>();
		Build.Button(root, "CloseButton", tutorial.OnClose, 200, 80, 380, 800);
		// The next and previous objects are stored, at x 350 and -350, with the page number
		// between them at x 0 on the same row, y -650.
		var next = Build.Button(root, "NextButton", tutorial.OnNext, 200, 100, 350, -650).gameObject;
		var prev = Build.Button(root, "PrevButton", tutorial.OnPrev, 200, 100, -350, -650).gameObject;
		tutorial.Set("titleText", Build.Text(root, "TutorialTitle", "", 0, 650)).Set("descriptionText", Build.Text(root, "TutorialDescription", "", 0, -300))
			.Set("image", Build.Image(root, "TutorialImage", null, 800, 600, 0, 200)).Set("pageText", Build.Text(root, "TutorialPage", "", 0, -650))
			.Set("nextButtonObject", next).Set("prevButtonObject", prev);
		return Runtime.MakePrefab(root);
	}

	// ---- package ----
	/// <summary>A package: logo, cover, description, its skins, owned or not (with the buy button), the description page's button.</summary>
	static GameObject PackagePrefab()
	{
		var root = Build.Node(null, "PackagePopup", 1000, 1700);
		var package = root.AddComponent<PackagePopup>();
		Build.Button(root, "CloseButton", package.OnCloseButton, 200, 80, 380, 800);
		var description = Build.Button(root, "DescriptionButton", package.OnDescriptionButton, 300, 80, 300, -500).gameObject;
		// shows the owned state only: the code sets it, a tap does not change it
		var owned = Build.Node(root, "PurchaseState", 800, 120, 0, -650);
		// NotOwned holds its text and the purchase button, Owned only its text; both are children
		// of PurchaseState, and the toggle is added there after them.
		var notOwned = Build.Node(owned, "NotOwned", 800, 120);
		Build.Text(notOwned, "NotOwnedText", "NOT OWNED", -200);
		Build.Button(notOwned, "PurchaseButton", package.OnClickPurchaseButton, 300, 100, 250);
		Build.Text(Build.Node(owned, "Owned", 800, 120), "OwnedText", "OWNED");
		var toggle = owned.AddComponent<CompositeToggle>();
		toggle.enabled = false;
		// The skin row template is another root object, made into its own prefab and handed to
		// PackageSkinList.
		var skin = Build.Node(null, "PackageSkinDescription", 800, 80);
		skin.AddComponent<PackageSkinDescription>().Set("listNumber", Build.Text(skin, "ListNumber", "", -350)).Set("skinNameText", Build.Text(skin, "SkinName", "", -100)).Set("soundNameText", Build.Text(skin, "SoundName", "", 250));
		var skinList = Build.Node(root, "SkinList", 800, 400, 0, -150).AddComponent<PackageSkinList>().Set("skinContentObj", Runtime.MakePrefab(skin));
		package.Set("logoImage", Build.Image(root, "Logo", null, 400, 150, 0, 700)).Set("packageImage", Build.Image(root, "Cover", null, 800, 400, 0, 400))
			.Set("descriptionText", Build.Text(root, "PackageDescription", "", 0, 150)).Set("skinList", skinList)
			.Set("purcaseToggle", toggle).Set("descriptionButton", description);
		return Runtime.MakePrefab(root);
	}

	/// <summary>The loading popup shown while a game starts.</summary>
	static GameObject LoadPrefab()
	{
		// The loading popup takes the screen size read at build time; it holds only the LoadPopup
		// component and one image.
		var root = Build.Node(null, "LoadPopup", Screen.width, Screen.height);
		root.AddComponent<LoadPopup>();
		Build.Image(root, "LoadImage", "Loading", 300, 300);
		return Runtime.MakePrefab(root);
	}
}
