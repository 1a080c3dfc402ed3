/*
 * Opens the out-game popups straight through PopupMenuLoader and answers them with clicks and the
 * back command. OnlineStart gives every test a fresh launch with 30 s of game time to start, then
 * clears the recorded opened URLs. Texts, Text and Shown look only at active objects from
 * Program.Active, so hidden popups count as closed. Tests cover dialogs and the back-key stack,
 * the package popup and purchase, achievements, rankings and sharing, the option screens,
 * how-to-play and the player name. Rankings are seeded by writing into the private statistics
 * through reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Mobcast.Coffee.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>The popups as PopupMenuLoader opens them from the out-game screens.</summary>
public class PopupTests
{
	static void OnlineStart()
	{
		Player.Start();
		Program.Wait(30f);
		Application.OpenedUrls.Clear();
	}

	/// <summary>The texts of that name on the screen, in screen order.</summary>
	static List<string> Texts(string name) => Program.Active<Text>().Where(t => t.name == name).Select(t => t.text).ToList();
	/// <summary>
	/// Takes the last match in screen order, so with popups stacked the last one's text is read;
	/// gives null when no active text has the name.
	/// </summary>
	static string Text(string name) => Texts(name).LastOrDefault();
	static bool Shown(string name) => Program.Active<Transform>().Any(t => t.name == name);
	static void Back() => Program.Command("back");

	// ---- J26 dialogs and back key ----
	[Fact]
	public void AnOkDialogAndAYesNoDialogAnswerAndClose()
	{
		OnlineStart();
		var answers = new List<string>();

		// With a single callback the dialog has one button, NoButton, labelled OK; clicking it
		// runs the callback and closes the dialog.
		PopupMenuLoader.LoadDialogPopup("T", "M", () => answers.Add("ok"));
		Program.Run(1);
		Assert.Equal(("T", "M"), (Text("Title"), Text("Message")));
		Assert.Equal(new[] { "OK" }, Texts("Label"));
		Program.Click("NoButton");
		Assert.False(Shown("DialogPopup"));

		// The yes callback closes the dialog itself through CloseTopMenu. The no callback never
		// runs, so the answers end as ok then yes.
		PopupMenuLoader.LoadSelectDialogPopup("T", "Q", () => answers.Add("no"), () => { answers.Add("yes"); PopupMenuLoader.CloseTopMenu(); });
		Program.Run(1);
		Assert.Equal(new[] { "No", "Yes" }, Texts("Label"));
		Program.Click("YesButton");
		Assert.False(Shown("DialogPopup"));

		Assert.Equal(new[] { "ok", "yes" }, answers);
		Assert.False(GameObject.Find("PopupGround").GetComponent<Image>().enabled);
	}

	[Fact]
	public void ASecondPopupStacksAndTheBackKeyRunsTheTopOnesBackAction()
	{
		OnlineStart();
		PopupMenuLoader.LoadPopupMenu(PopupMenuLoader.ePopupType.OptionTop);
		Program.Run(1);
		Program.Click("SettingsButton");
		PopupMenuLoader.LoadDialogPopup("T", "M");
		Program.Run(1);
		Assert.True(Shown("OptionMenuTopPopup") && Shown("OptionMenuSettingsPopup") && Shown("DialogPopup"));

		// Each back press removes only the top of the three-deep stack while the one under it
		// stays shown, and the ground image goes off after the last.
		Back();
		Assert.False(Shown("DialogPopup"));
		Assert.True(Shown("OptionMenuSettingsPopup"));
		Back();
		Assert.False(Shown("OptionMenuSettingsPopup"));
		Assert.True(Shown("OptionMenuTopPopup"));
		Back();
		Assert.False(Shown("OptionMenuTopPopup"));
		Assert.False(GameObject.Find("PopupGround").GetComponent<Image>().enabled);
	}

	// ---- J8 package popup and purchase ----
	static CompositeToggle OpenPackage(int id)
	{
		// Runs one frame so the popup is built, then returns its PurchaseState toggle, whose value
		// follows whether the package is owned.
		PopupMenuLoader.LoadPackagePopup(id);
		Program.Run(1);
		return GameObject.Find("PurchaseState").GetComponent<CompositeToggle>();
	}

	[Fact]
	public void ThePackagePopupShowsTheUnownedPackageAndThePurchaseRefusedByTheStoreLeavesItLocked()
	{
		OnlineStart();
		TestStore.PurchaseRequests.Clear();
		var owned = OpenPackage(2);
		Assert.Equal(LocalizeManager.Text("PACKAGE_DESC_2"), Text("PackageDescription"));
		Assert.Equal(new[] { "Night Drive", "Starlight" }, Texts("SkinName"));
		Assert.Equal(new[] { "Night Drive/Example Sound", "Starlight/Example Sound" }, Texts("SoundName"));
		Assert.False(owned.booleanValue);

		// With PurchasesSucceed left false the store refuses: a result dialog opens, and the
		// package stays unpaid, shown unowned and without a purchase file.
		Program.Click("PurchaseButton");
		Assert.Equal(new[] { "com.example.puzzle.pack002" }, TestStore.PurchaseRequests);
		Assert.Equal("faliede", Text("Title"));
		Assert.False(PackageManager.isPaied(2));
		Assert.False(owned.booleanValue);
		Assert.False(File.Exists(Global.purchasedPackagePath));
	}

	[Fact]
	public void APurchaseTheStorePaysSetsThePackagePaidAndSavedAndShowsItOwned()
	{
		OnlineStart();
		var owned = OpenPackage(2);
		TestStore.PurchasesSucceed = true;
		// PurchasesSucceed is static; the finally sets it back even if the click throws, so later
		// tests get refused purchases again.
		try { Program.Click("PurchaseButton"); }
		finally { TestStore.PurchasesSucceed = false; }

		Assert.Equal("success", Text("Title"));
		Assert.True(PackageManager.isPaied(2));
		Assert.True(owned.booleanValue);
		Assert.True(File.Exists(Global.purchasedPackagePath));
	}

	[Fact]
	public void ABuiltInPackageShowsOwnedWithoutItsDescriptionPageButton()
	{
		OnlineStart();
		// Package 1 is built in, so it shows owned, has no description page button and lists its
		// three skins.
		Assert.True(OpenPackage(1).booleanValue);
		Assert.False(Shown("DescriptionButton"));
		Assert.Equal(3, Texts("SkinName").Count);
	}

	// ---- J21 achievements ----
	[Fact]
	public void TheAchievementsPopupListsEveryAchievementInViewOrderWithMarksAndCountsAndATapConfirmsIt()
	{
		OnlineStart();
		// Two achievements are set before the popup opens; ten frames let it build all eight
		// icons.
		AchievementManager.SetAchieve(6);
		AchievementManager.SetAchieve(1);
		PopupMenuLoader.LoadPopupMenu(PopupMenuLoader.ePopupType.Achievement);
		Program.Run(10);

		var icons = Program.Active<AchievementIcon>();
		Assert.Equal(8, icons.Count);
		Assert.Equal(new[] { "Icon_Achievement_Clear", "Icon_Achievement_Clear", "Icon_Achievement_Clear", "Icon_Achievement_Score", "Icon_Achievement_Skin", "Icon_Achievement_Play", "Icon_Achievement_Score", "Icon_Achievement_Clear" },
			icons.Select(i => i.GetComponent<Image>().sprite.name));
		// Gives L when the icon's LockMark child carries an Image and N when its NewMark does; the
		// two achieved icons show N and the rest L.
		string Marks(AchievementIcon i) => (i.transform.Find("LockMark").GetComponent<Image>() != null ? "L" : "") + (i.transform.Find("NewMark").GetComponent<Image>() != null ? "N" : "");
		Assert.Equal(new[] { "N", "L", "L", "L", "L", "N", "L", "L" }, icons.Select(Marks));
		Assert.Equal("2 of 8 unlocked", Text("UnlockedText"));
		Assert.Equal("0 of 7 got Lumi", Text("LumiText"));

		// Tapping the first icon, achievement 1, shows its title and description and removes its
		// new mark.
		Program.Click("AchievementIcon(Clone) 1");
		Assert.Equal(LocalizeManager.Text("ACHIEVEMENT_TITLE_1"), Text("AchievementTitle"));
		Assert.Equal(LocalizeManager.Text("ACHIEVEMENT_DESC_1"), Text("AchievementDescription"));
		Assert.Equal("", Marks(icons[0]));

		// InitializeLocalData reloads the saved state: 1 is confirmed by the tap, while 6, never
		// tapped, is not.
		AchievementManager.InitializeLocalData();
		Assert.True(AchievementManager.IsConfirmed(1));
		Assert.False(AchievementManager.IsConfirmed(6));
	}

	[Fact]
	public void ALockedAchievementTappedShowsItsDescriptionButIsNotConfirmed()
	{
		OnlineStart();
		PopupMenuLoader.LoadPopupMenu(PopupMenuLoader.ePopupType.Achievement);
		Program.Run(10);
		Program.Click("AchievementIcon(Clone) 2");
		Assert.Equal(LocalizeManager.Text("ACHIEVEMENT_TITLE_2"), Text("AchievementTitle"));
		Assert.False(AchievementManager.IsConfirmed(2));
		Assert.False(File.Exists(Global.AchievementStatePath));
	}

	[Fact]
	public void EveryAchievementIsListedWhenTheFileOfAPackageNotBoughtIsMissing()
	{
		OnlineStart();
		// The bundle of package 2 is deleted and the cached icon atlas dropped, so the popup must
		// read its icons again without that file; all eight still list, with none unlocked.
		File.Delete(Global.PackageAssetBundlePath(2));
		// the icons are read from the package files once a process
		AtlasCache.DeleteAtlasByAtlasPath(Global.achievementIconAtlasImage);
		PopupMenuLoader.LoadPopupMenu(PopupMenuLoader.ePopupType.Achievement);
		Program.Run(10);
		Assert.Equal(8, Program.Active<AchievementIcon>().Count);
		Assert.Equal("0 of 8 unlocked", Text("UnlockedText"));
	}

	// ---- J22 rankings and share ----
	/// <summary>A local ranking as finished games leave it in the statistics.</summary>
	static void LocalRanking(int packageId, PlayerData.eGameMode mode, PlayerData.eGameLevel level, int skinId, params int[] scores)
	{
		// Reaches the private static statistics object and its private statistics field through
		// reflection. A new Ranking takes each score with the same other values, and the
		// dictionary entry for its key is replaced.
		var statistics = typeof(GameInfomationManager).GetField("statistics", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		var data = (ScoreStatistics.Statistics)typeof(ScoreStatistics).GetField("statistics", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(statistics);
		var ranking = new ScoreStatistics.Ranking(packageId, mode, level, skinId);
		foreach (var s in scores) ranking.Update(s, 50, 2, TimeSpan.FromSeconds(75), 1, "Me", skinId);
		data.rankingDictionaly[ScoreStatistics.PackageDetailKey.CreateKey(packageId, mode, level, skinId)] = ranking;
	}

	static List<string> Rows(string text, int page) => GameObject.Find("RankingPopupData(Clone)" + page).GetComponentsInChildren<Text>().Where(t => t.name == text).Select(t => t.text).ToList();

	[Fact]
	public void TheRankingPagesMergeTheLocalTopScoresWithTheDefaultRankingSortedByScore()
	{
		OnlineStart();
		// Four local EASY scores for package 1, one NORMAL, one for package 2 and one single-skin
		// score put rows on different pages and tabs.
		LocalRanking(1, PlayerData.eGameMode.SOLO, PlayerData.eGameLevel.EASY, 1, 5000, 9000, 2000, 1000);
		LocalRanking(1, PlayerData.eGameMode.SOLO, PlayerData.eGameLevel.NORMAL, 1, 99999);
		LocalRanking(2, PlayerData.eGameMode.SOLO, PlayerData.eGameLevel.EASY, 4, 88888);
		LocalRanking(1, PlayerData.eGameMode.SINGLE_SKIN, PlayerData.eGameLevel.EASY, 1, 6000);
		PopupMenuLoader.LoadPopupMenu(PopupMenuLoader.ePopupType.Ranking);
		Program.Run(1);

		// pages: package 1 EASY, NORMAL, HARD, ENDLESS, package 2 EASY...; five rows a page
		Assert.Equal(new[] { "9,000", "8,000", "5,000", "3,000", "2,000" }, Rows("Score", 0));
		// Page 0 sorts the local scores in among the default rows, highest first. The local 1000
		// falls below the fifth row and is not shown.
		Assert.Equal(new[] { "Me", "Alice", "Me", "Bob", "Me" }, Rows("PlayerName", 0));
		Assert.Equal(new[] { "50%", "2%", "50%", "1%", "50%" }, Rows("Clear", 0));
		Assert.Equal("00:01:15", Rows("Time", 0)[0]);
		// The NORMAL score goes to page 1 and package 2's to page 4, and page 5 has no rows.
		Assert.Equal(new[] { "99,999", "12,000" }, Rows("Score", 1));
		Assert.Equal(new[] { "30,000" }, Rows("Score", 3));
		Assert.Equal(new[] { "2" }, Rows("Round", 3));
		Assert.Equal(new[] { "88,888", "9,000" }, Rows("Score", 4));
		Assert.Empty(Rows("Score", 5));

		Program.Click("SingleTab");
		Assert.Equal(new[] { "6,000", "5,000" }, Texts("Score"));
		Assert.Equal(new[] { "2", "3" }, Texts("Round"));
		Assert.Equal("「Morning Light」", Text("SkinTitle"));
	}

	[Fact]
	public void TheRankingOfASkinOpensOnItsTabAndPageTheTabsSwitchAndSnsButtonsHandTheShareToTheSocialManager()
	{
		OnlineStart();
		// Opening a skin's ranking directly starts on the single tab at that skin, where no
		// Challenge text shows.
		PopupMenuLoader.LoadRankingPopup(PlayerData.eGameMode.SINGLE_SKIN, 2);
		Program.Run(1);
		Assert.Equal("「Blue Wave」", Text("SkinTitle"));
		Assert.Empty(Texts("Challenge"));

		// The share button on the single tab opens no URL; on the pack tab the same button opens
		// one share URL.
		Program.Click("TwitterButton");
		Assert.Empty(Application.OpenedUrls);

		Program.Click("PackTab");
		Assert.Equal("Challenge(EASY)", Text("Challenge"));
		Assert.Empty(Texts("SkinTitle"));
		Program.Click("TwitterButton");
		Assert.Equal(new[] { "https://twitter.com/intent/tweet?text=%23LUMINES&url=https%3A%2F%2Fexample.com%2F" }, Application.OpenedUrls);
	}

	// ---- J23 options ----
	[Fact]
	public void TheSettingsSaveAndApplyTheVolumesAndSaveBlockControlSpeedAndQuality()
	{
		OnlineStart();
		PopupMenuLoader.LoadPopupMenu(PopupMenuLoader.ePopupType.OptionTop);
		Program.Run(1);
		Program.Click("SettingsButton");
		Assert.Equal(new[] { "30", "30" }, new[] { Text("BgmPercent"), Text("SePercent") });

		// A slider value of 7 shows 70% and sets the source volume to 0.7.
		Program.Command("type BgmSlider 7");
		Program.Command("type SeSlider 2");
		Program.Click("BlockControlLeft");
		Program.Click("OtherSettingButton");
		// Two clicks step the moving speed to Fastest, one click sets quality to Sd, and
		// BlockControlLeft turned blockControls off.
		Program.Click("BlockMovingSpeed");
		Program.Click("BlockMovingSpeed");
		Program.Click("Quality");
		Program.Click("SetButton");

		Assert.Equal(new[] { "70", "20" }, new[] { Text("BgmPercent"), Text("SePercent") });
		var sound = GameObject.Find("PlaySoundManager");
		Assert.Equal((0.7f, 0.2f), (sound.transform.Find("Bgm").GetComponent<CriAtomSource>().volume, sound.transform.Find("Se").GetComponent<CriAtomSource>().volume));
		// LoadFile reads the file again, so these are the values SetButton saved, not only those
		// held in memory.
		UserSettings.LoadFile();
		var saved = UserSettings.data;
		Assert.Equal((0.7f, 0.2f, false, UserSettings.eBlockMovingSpeed.Fastest, UserSettings.eQuality.Sd),
			(saved.bgmVolume, saved.seVolume, saved.blockControls, saved.blockMovingSpeed, saved.quality));
	}

	[Fact]
	public void EnglishChosenIsAppliedAtTheRestartAndKeptAfterIt()
	{
		OnlineStart();
		PopupMenuLoader.LoadPopupMenu(PopupMenuLoader.ePopupType.OptionTop);
		Program.Run(1);
		Program.Click("LanguageButton");
		Program.Click("EnglishButton");
		Program.Click("ApplyButton");
		// The choice applies only at the restart: Apply asks to quit, and TitleButton goes back to
		// the splash scene.
		Assert.Equal(LocalizeManager.Text("OPTION_LANGUAGE_QUIT"), Text("QuitMessage"));
		Program.Click("TitleButton");
		Assert.True(Player.Loaded("SplashScene"));

		Program.Wait(25f);
		PopupMenuLoader.LoadPopupMenu(PopupMenuLoader.ePopupType.OptionTop);
		Program.Run(1);
		Program.Click("SupportButton");
		// The expected labels come from the English dictionary in Resources rather than from
		// LocalizeManager, so matching them shows LocalizeManager now gives English.
		var english = Resources.Load<LangDictionary>("Common/LocalizeData/English").CreateDictionary();
		Assert.Equal(new[] { english["OPTION_SUPPORT_RESTORE"], english["OPTION_SUPPORT_REMOVE1"] }, Texts("Label"));
		Back();         // one press closes the support popup only
		Assert.True(Shown("OptionMenuTopPopup"));
		Program.Click("LanguageButton");
		Assert.Equal(1f, GameObject.Find("EnglishCheck").GetComponent<Image>().color.a);
		Assert.True(GameObject.Find("JapaneseCheck").GetComponent<Image>().color.a < 1f);
	}

	[Fact]
	public void SupportLinksOpenTheWebPagesAndRemovingTheExtraPackagesAsksThenCleansAndRestarts()
	{
		OnlineStart();
		PopupMenuLoader.LoadPopupMenu(PopupMenuLoader.ePopupType.OptionTop);
		Program.Run(1);
		Program.Click("StaffButton");
		Program.Click("SupportButton");
		Program.Click("WebSiteButton");
		Program.Click("TermsOfServiceButton");
		Program.Click("ContactUsButton");
		Assert.Equal(new[] { "https://example.com/credit", "https://example.com/", "https://example.com/terms", "https://example.com/contact" }, Application.OpenedUrls);
		Assert.False(Shown("CommercialTransactionsLawButton"));

		Program.Click("RemoveButton");
		Assert.Equal(LocalizeManager.Text("DATA_DELETE_ASK_DESC"), Text("QuitMessage"));
		// Cancel leaves the package folder as it is. A second Remove followed by TitleButton
		// empties the package and sound folders and restarts to the splash scene.
		Program.Click("CancelButton");
		Assert.NotEmpty(Directory.GetFileSystemEntries(Global.PackageDirPath));
		Program.Click("RemoveButton");
		Program.Click("TitleButton");
		Assert.Empty(Directory.GetFileSystemEntries(Global.PackageDirPath));
		Assert.Empty(Directory.GetFileSystemEntries(Global.soundBaseDir));
		Assert.True(Player.Loaded("SplashScene"));
	}

	[Fact]
	public void HowToPlayListsThePagesOpensOneAndTheTutorialPagesThrough()
	{
		OnlineStart();
		PopupMenuLoader.LoadPopupMenu(PopupMenuLoader.ePopupType.OptionTop);
		Program.Run(1);
		Program.Click("HowToPlayButton");
		Program.Run(1);
		var titles = Enumerable.Range(1, 4).Select(i => LocalizeManager.Text("HOWTOPLAY_TITLE_" + i)).ToArray();
		Assert.Equal(titles, Texts("HowToPlayTitle"));

		// Opening part 3 shows its description and image, and the back key then closes only that
		// popup.
		Program.Click("HowToPlayParts(Clone) 3");
		Assert.Equal(LocalizeManager.Text("HOWTOPLAY_DESC_3"), Text("HowToPlayDescription"));
		Assert.Equal("HowToPlay_TimeLine", GameObject.Find("HowToPlayImage").GetComponent<Image>().sprite.name);
		Back();
		Assert.False(Shown("HowToPlayDescriptionPopup"));

		Program.Click("TutorialButton");
		Program.Run(1);
		// The tutorial starts at 1/4 without PrevButton; Next goes to page 2, and Close returns to
		// the list.
		Assert.Equal(("1/4", titles[0]), (Text("TutorialPage"), Text("TutorialTitle")));
		Assert.False(Shown("PrevButton"));
		Program.Click("NextButton");
		Assert.Equal(("2/4", titles[1]), (Text("TutorialPage"), Text("TutorialTitle")));
		Program.Click("CloseButton");
		Assert.False(Shown("TutorialPopup"));
		Assert.True(Shown("HowToPlayListPopup"));
	}

	// ---- J24 player name ----
	[Fact]
	public void ThePlayerNameIsChangedAndSavedAndAnEmptyNameShowsTheErrorDialog()
	{
		OnlineStart();
		PopupMenuLoader.LoadPopupMenu(PopupMenuLoader.ePopupType.OptionTop);
		Program.Run(1);
		Program.Click("SettingsButton");
		Program.Click("ChangeNameButton");
		// The command with no text leaves the field empty, which gives the no-name error; after
		// NoButton the name editor is still open.
		Program.Command("type NameInputField");
		Program.Click("SaveNameButton");
		Assert.Equal((LocalizeManager.Text("ERROR_NO_NAME_TITLE"), LocalizeManager.Text("ERROR_NO_NAME_DESCRIPTION")), (Text("Title"), Text("Message")));
		Program.Click("NoButton");
		Assert.True(Shown("SaveNameButton"));

		Program.Command("type NameInputField Player One");
		Program.Click("SaveNameButton");
		Assert.Equal("Player One", Text("PlayerName"));
		Assert.False(Shown("SaveNameButton"));
		PlayerData.Initialize();
		Assert.Equal("Player One", PlayerData.GetPlayerName());
	}
}
