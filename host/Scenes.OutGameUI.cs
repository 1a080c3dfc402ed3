// The out-game UI scenes as their scene files hold them: title, welcome (name entry), home (package cards),
// mode select (the levels of the chosen package), avatar select, and the common header/footer menu.
// Each UI scene is additive, with its AddSceneTool calling the scene's staging. Art is blank.
using System;
using System.Collections.Generic;
using Mobcast.Coffee.UI;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void OutGameUI(Dictionary<string, Action> s)
	{
		s["UITitleScene"] = Title;
		s["UIWelcomeScene"] = Welcome;
		s["UIHomeScene"] = Home;
		s["UISelectModeScene"] = SelectMode;
		s["UISetAvatarScene"] = SetAvatar;
		s["UICommonMenuScene"] = CommonMenu;
	}

	/// <summary>The UI scene's canvas with its controller, its fade and the AddSceneTool's staging events.</summary>
	static T UIScene<T>(string name, bool footer, bool header) where T : MonoBehaviour, IUIScene
	{
		// The untyped overload supplies the canvas; GetComponent<AddSceneTool>() below returns
		// null unless that canvas already carries an AddSceneTool, so the overload must add one.
		var canvas = UIScene(name, footer, header);
		// The controller and its fade go on the canvas object itself, so scene.gameObject is the
		// canvas, and every builder in this file uses it as the root for its parts.
		var scene = canvas.AddComponent<T>();
		scene.Set("fadeCanvas", canvas.AddComponent<FadeCanvas>());
		// OnEntryScreenStaging and OnExitScreenStaging are not MonoBehaviour members, so they come
		// from IUIScene; that constraint on T is what lets both handlers be bound here on the
		// single AddSceneTool.
		canvas.GetComponent<AddSceneTool>().Set("evEntryScreenStaging", Build.Event(scene.OnEntryScreenStaging)).Set("evExitScreenStaging", Build.Event(scene.OnExitScreenStaging));
		return scene;
	}

	static void Title()
	{
		// Title and welcome pass false for both flags, while home, mode select and avatar select
		// pass true; the flags go to the untyped overload as footer, then header.
		var scene = UIScene<UITitleScene>("UITitleScene", false, false);
		var root = scene.gameObject;
		Build.Image(root, "TitleLogo", "Title_Logo", 900, 400, 0, 300);
		Build.Image(root, "TapToStart", "Title_TapToStart", 600, 100, 0, -500);
		// The full-screen tap button is built after both images, so as the later sibling it draws
		// and takes raycasts on top of them, and a tap anywhere reaches OnTap. Screen.width and
		// Screen.height are read when the scene is built, so sizes fix the screen size of that
		// moment.
		Build.Button(root, "TitleTap", scene.OnTap, Screen.width, Screen.height);
	}

	static void Welcome()
	{
		var scene = UIScene<UIWelcomeScene>("UIWelcomeScene", false, false);
		var root = scene.gameObject;
		Build.Image(root, "WelcomeTitle", "Welcome_EnterName", 900, 300, 0, 400);
		// An InputField shows typed text only through textComponent, so a Text child is made on
		// the field's own object and assigned straight after.
		var input = Build.Node(root, "NameInput", 800, 120).AddComponent<InputField>();
		input.textComponent = Build.Text(input.gameObject, "Text");
		// The button is built first and its object becomes the parent of the "OK" label.
		Build.Text(Build.Button(root, "RegisterButton", scene.OnRegisterButton, 400, 120, 0, -300).gameObject, "Label", "OK");
		scene.Set("nameInputArea", input);
	}

	static void Home()
	{
		var scene = UIScene<UIHomeScene>("UIHomeScene", true, true);
		var root = scene.gameObject;
		// The full-screen background node is left empty here and handed to the controller as
		// backGroundParent.
		var background = Build.Node(root, "BackGround", Screen.width, Screen.height);
		var logo = Build.Image(root, "Logo", null, 600, 200, 0, 700);

		var (scroll, snap) = SnapScroll(root, "PackageScroll", Screen.width, 1000, 0, 0);

		// The count text starts empty; the component is given the Text on its own object.
		var lumi = Build.Text(root, "LumiCount", "", 0, -560).gameObject.AddComponent<PackageLumiCount>();
		lumi.Set("lumiText", lumi.GetComponent<Text>());
		// The info button is kept because the selector sync lists its object; the sandbox button
		// is not referenced again.
		var info = Build.Button(root, "InfoButton", scene.OnInfoButton, 120, 120, 420, -560);
		Build.Button(root, "SandBoxButton", scene.OnSandBox, 120, 120, -420, -560);

		var challenge = Build.Node(root, "NextChallenge", 900, 120, 0, -700);
		var animator = challenge.AddComponent<Animator>();
		// Inside the 120-high challenge node the title sits at y 30, the upper half, while the
		// 60-high mask sits at y -30, the lower half, clipping the same-size text rect that is its
		// child.
		var mask = Build.Node(challenge, "ChallengeMask", 900, 60, 0, -30);
		var rect = Build.Node(mask, "ChallengeRect", 900, 60);
		challenge.AddComponent<NextChallenge>().Set("challengeTitleText", Build.Text(challenge, "ChallengeTitle", "NEXT CHALLENGE", 0, 30))
			.Set("challengeText", Build.Text(rect, "ChallengeText")).Set("challengeRect", rect.transform).Set("challengeMaskRect", mask.transform).Set("animator", animator);

		// Both dots use the same sprite, at x -30 and 30; ScrollGuide gets white and gray as its
		// on and off colours.
		var dots = new List<Image> { Build.Image(root, "GuideDot1", "Home_GuideDot", 30, 30, -30, -480), Build.Image(root, "GuideDot2", "Home_GuideDot", 30, 30, 30, -480) };
		root.AddComponent<ScrollGuide>().Set("snap", snap).Set("imageList", dots).Set("onColor", Color.white).Set("offColor", Color.gray);
		var next = Build.Image(root, "NextArrow", "Home_Arrow_Next", 80, 120, 480, 0).gameObject;
		var prev = Build.Image(root, "PrevArrow", "Home_Arrow_Prev", 80, 120, -480, 0).gameObject;
		var sync = root.AddComponent<SyncSelectorForHome>().Set("selector", scroll).Set("gameObjectList", new List<GameObject> { info.gameObject })
			.Set("nextButtonObject", next).Set("prevButtonObject", prev);
		// The sync is driven by the snap's onValueChanged, while ScrollGuide and the controller
		// are handed the snap itself.
		snap.onValueChanged.AddListener(sync.OnSnap);

		// Built after the other parts, the full-screen tutorial parent is their last sibling and
		// so draws over them.
		var tutorialParent = Build.Node(root, "TutorialParent", Screen.width, Screen.height);
		scene.Set("canvasScaler", root.AddComponent<CanvasScaler>()).Set("selector", snap).Set("offset", 800f).Set("contentPrefab", HomePackagePrefab())
			.Set("logoImage", logo).Set("lumiCount", lumi).Set("nextChallenge", challenge.GetComponent<NextChallenge>()).Set("backGroundParent", background.transform)
			.Set("tutorialPrefab", TutorialWelcomePrefab()).Set("tutorialParent", tutorialParent).Set("scrollRect", scroll);
	}

	/// <summary>A ScrollRect (one direction) with its content, snapped by a ScrollSnap; its image takes the drags, its mask clips the content.</summary>
	static (ScrollRect, ScrollSnap) SnapScroll(GameObject parent, string name, float width, float height, float x, float y)
	{
		var go = Build.Image(parent, name, null, width, height, x, y).gameObject;
		go.AddComponent<RectMask2D>();
		var scroll = go.AddComponent<ScrollRect>();
		// ScrollRect starts with both directions enabled; turning vertical off leaves horizontal
		// scrolling only.
		scroll.vertical = false;
		// The content gets the viewport's own size; the cast to RectTransform throws if the node
		// carries a plain Transform.
		scroll.content = (RectTransform)Build.Node(go, "Content", width, height).transform;
		var snap = go.AddComponent<ScrollSnap>();
		snap.scrollRect = scroll;
		return (scroll, snap);
	}

	/// <summary>A package card: the cover, and the price label that built-in packages hide.</summary>
	static GameObject HomePackagePrefab()
	{
		// A null parent makes the card a root object, which Runtime.MakePrefab then turns into the
		// returned prefab.
		var root = Build.Image(null, "HomePackage", null, 700, 900).gameObject;
		// The Button on the card's root is the card's click target; HomePackage receives it.
		var button = root.AddComponent<Button>();
		// The card is 700 by 900, so the 200 by 80 label at (250, 400) spans x 150 to 350 and y
		// 360 to 440, the card's top-right corner.
		var label = Build.Image(root, "PriceLabel", "Home_PriceLabel", 200, 80, 250, 400);
		root.AddComponent<HomePackage>().Set("coverImage", Build.Image(root, "Cover", null, 680, 880)).Set("button", button)
			.Set("priceLabelImage", label).Set("priceText", Build.Text(label.gameObject, "Price"));
		return Runtime.MakePrefab(root);
	}

	/// <summary>The first-run tutorial on home: a tap closes it.</summary>
	static GameObject TutorialWelcomePrefab()
	{
		var root = Build.Image(null, "TutorialWelcome", "Tutorial_Welcome1", Screen.width, Screen.height).gameObject;
		// No listener is added to this Button here.
		root.AddComponent<Button>();
		root.AddComponent<TutorialWelcome3>();
		return Runtime.MakePrefab(root);
	}

	/// <summary>
	/// The order of this array fixes the page order: page i shows Levels[i], sits at x i *
	/// Screen.width, and its button and lock are the i-th entries of the lists handed to the
	/// controller.
	/// </summary>
	static readonly PlayerData.eGameLevel[] Levels = { PlayerData.eGameLevel.EASY, PlayerData.eGameLevel.NORMAL, PlayerData.eGameLevel.HARD, PlayerData.eGameLevel.ENDLESS };

	static void SelectMode()
	{
		var scene = UIScene<UISelectModeScene>("UISelectModeScene", true, true);
		var root = scene.gameObject;
		var color = Build.Image(root, "LevelColor", null, Screen.width, Screen.height);
		var logo = Build.Image(root, "Logo", null, 600, 200, 0, 700);

		var opener = Build.Node(root, "Opener", Screen.width, Screen.height);
		// The light and the level scroll are children of the opener, and the opener's hideList
		// holds the scroll's object.
		var light = Build.Node(opener, "Light", Screen.width, 200).AddComponent<Animator>();
		var (scroll, snap) = SnapScroll(opener, "LevelScroll", Screen.width, 1100, 0, 0);
		opener.AddComponent<ModeSelectSceneOpener>().Set("lightAnimator", light).Set("hideList", new List<GameObject> { scroll.gameObject });

		List<Button> buttons = new List<Button>();
		List<GameObject> locks = new List<GameObject>();
		for (int i = 0; i < Levels.Length; i++)
		{
			var level = Levels[i];
			// Turns the enum name into a capitalised word for object names: "ENDLESS" gives "E" +
			// "ndless", so "Endless", and its button is named "EndlessButton". The heading text
			// keeps the full upper-case name.
			var name = level.ToString().Substring(0, 1) + level.ToString().Substring(1).ToLower();
			var page = Build.Node(scroll.content.gameObject, name, 900, 1100, i * Screen.width, 0);
			Build.Text(page, "LevelName", level.ToString(), 0, 450);
			// Only ENDLESS gets a round counter in place of the clear bar; the other three levels
			// each get a bar and its meter.
			if (level == PlayerData.eGameLevel.ENDLESS)
			{
				var round = Build.Text(page, "Round", "", 0, 250);
				round.gameObject.AddComponent<RoundCount>().Set("roundNumberText", round);
			}
			else
			{
				var bar = Build.Node(page, "ClearBar", 800, 200, 0, 250);
				List<GameObject> back = new List<GameObject>(), light1 = new List<GameObject>(), light2 = new List<GameObject>();
				// Five segments per bar, centred at -320 + n * 160: -320, -160, 0, 160, 320; with
				// 140-wide backs the row spans -390 to 390 inside the 800-wide bar. Each of the
				// three lists gains one object per n, so index n names the same segment in all
				// three.
				for (int n = 0; n < 5; n++)
				{
					back.Add(Build.Image(bar, "BarBack" + (n + 1), "ModeSelect_BarBack", 140, 60, -320 + n * 160, 0).gameObject);
					light1.Add(Build.Image(bar, "BarLight" + (n + 1), "ModeSelect_BarLight", 140, 60, -320 + n * 160, 0).gameObject);
					light2.Add(Build.Image(bar, "BarFill" + (n + 1), "ModeSelect_BarFill", 120, 40, -320 + n * 160, 0).gameObject);
				}
				bar.AddComponent<ClearBarMeter>().Set("gameLevel", level).Set("clearRateText", Build.Text(bar, "ClearRate", "", 0, -80))
					.Set("lightBackGround", back).Set("light1", light1).Set("light2", light2);
			}
			var lumi = Build.Node(page, "Lumi", 600, 100, 0, 50);
			var lumis = new List<Image>();
			// Three lumi images at x -120, 0 and 120, in list order.
			for (int n = 0; n < 3; n++) lumis.Add(Build.Image(lumi, "Lumi" + (n + 1), "ModeSelect_Lumi", 80, 80, -120 + n * 120, 0));
			lumi.AddComponent<LumiGroupe>().Set("gameLevel", level).Set("lumiList", lumis);
			Build.Text(page, "HiScore", "", 0, -100).gameObject.AddComponent<SettingHiScore>().Set("gameLevel", level);
			locks.Add(Build.Image(page, "Lock", "ModeSelect_Lock", 200, 200, 0, -250).gameObject);
			// The lambda captures this per-iteration local, so each button passes its own level's
			// number to OnLevelButton.
			int value = (int)level;
			buttons.Add(Build.Button(page, name + "Button", () => scene.OnLevelButton(value), 500, 150, 0, -420));
		}

		// The colour is set before ColorChanger is added so EasyColor can reuse it; page 0 is
		// EASY, so the background starts in the first page's colour.
		color.color = new Color(0.2f, 0.8f, 0.4f);
		color.gameObject.AddComponent<ColorChanger>().Set("selector", snap).Set("changeTime", 0.3f).Set("changeFrameTime", 10)
			.Set("EasyColor", color.color).Set("NormalColor", new Color(0.2f, 0.5f, 0.9f)).Set("HardColor", new Color(0.9f, 0.3f, 0.2f))
			.Set("EndlessColor", new Color(0.6f, 0.3f, 0.8f)).Set("UnlockColor", new Color(0.4f, 0.4f, 0.4f));
		Build.Button(root, "BackButton", scene.OnBackButton, 160, 100, -420, -700);
		// Both lists hold one entry per level, four each, in Levels order.
		scene.Set("selector", snap).Set("logoImage", logo).Set("levelButtonList", buttons).Set("lockObjectList", locks);
	}

	static void SetAvatar()
	{
		var scene = UIScene<UISetAvatarScene>("UISetAvatarScene", true, true);
		var root = scene.gameObject;
		scene.Set("avatarImage", Build.Image(root, "Avatar", null, 800, 900, 0, 300))
			.Set("nameText", Build.Text(root, "Name", "", 0, -230)).Set("levelText", Build.Text(root, "Level", "", 0, -300))
			.Set("descriptionText", Build.Text(root, "Description", "", 0, -370))
			.Set("contentParent", Build.Node(root, "AvatarIcons", 900, 200, -360, -600).transform).Set("offset", 240f).Set("contentPrefab", AvatarIconPrefab());
	}

	/// <summary>An avatar's icon button with its "selected" frame.</summary>
	static GameObject AvatarIconPrefab()
	{
		// Built last, the 200 by 200 selected frame covers the 180 by 180 icon with a 10-unit
		// border on each side.
		var root = Build.Image(null, "AvatarIcon", null, 200, 200).gameObject;
		root.AddComponent<SetAvatarIcon>().Set("iconImage", Build.Image(root, "Icon", null, 180, 180)).Set("button", root.AddComponent<Button>())
			.Set("selectObject", Build.Image(root, "Selected", "AvatarIcon_Select", 200, 200).gameObject);
		return Runtime.MakePrefab(root);
	}

	/// <summary>The header (option, achievements, ranking) and the footer (home, single skin, avatar) over the UI scenes.</summary>
	static void CommonMenu()
	{
		// Built with Build.Canvas rather than UIScene, this canvas gets no fade or AddSceneTool
		// staging from this file.
		var canvas = Build.Canvas("UICommonMenuScene");
		// A higher sortingOrder draws this canvas over canvases of lower order on the same sorting
		// layer.
		canvas.GetComponent<Canvas>().sortingOrder = 10;
		var menu = canvas.AddComponent<CommonMenuScene>();
		var header = Build.Node(canvas, "Header", Screen.width, 160, 0, 880);
		// The header buttons are wired but not stored on the menu; only the three footer buttons
		// are.
		Build.Button(header, "OptionButton", menu.OnOptionButton, 160, 120, -420, 0);
		Build.Button(header, "AchievementButton", menu.OnAchievementButton, 160, 120, 240, 0);
		Build.Button(header, "RankingButton", menu.OnRankingButton, 160, 120, 420, 0);
		var footer = Build.Node(canvas, "Footer", Screen.width, 160, 0, -880);
		// Footer buttons are 300 wide at x -360, 0 and 360, so they span -510 to -210, -150 to 150
		// and 210 to 510, with 60 between each pair.
		menu.Set("header", header).Set("footer", footer)
			.Set("homeButton", Build.Button(footer, "HomeButton", menu.OnHomeButton, 300, 140, -360, 0))
			.Set("singleSkinButton", Build.Button(footer, "SingleSkinButton", menu.OnSingleSkinButton, 300, 140, 0, 0))
			.Set("avatarButton", Build.Button(footer, "AvatarButton", menu.OnAvatarButton, 300, 140, 360, 0));
	}
}
