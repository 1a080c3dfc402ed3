/*
 * Drives the out-game screens from a fresh start by taps, clicks and waits in game time. ToTitle
 * empties the data folder through Player.Start and gets past the intro. Register and
 * OpenModeSelect each continue from the screen the previous helper left, so they run in that
 * order. Tests cover registration, a registered player's launch, the package list on home, an
 * unowned package's popup, mode select, level unlocks and avatar choice. Process-wide state a test
 * changes, such as a package's order or the block pool, is put back by that test.
 */
using System.Linq;
using Mobcast.Coffee.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OutGameTests
{
	/// <summary>
	/// One tap point serves every screen, and what it hits depends on the screen that is up, so
	/// each helper's waits must let the previous screen settle.
	/// </summary>
	static readonly Vector2 Centre = new Vector2(540, 960);

	/// <summary>A fresh start up to the title, the intro closed.</summary>
	static void ToTitle()
	{
		Player.Start();
		// the chosen package is kept for the process; a new process starts with none
		GameInfomationManager.PackageId = 0;
		Program.Wait(22f);
		Program.Tap(Centre);
		Program.Wait(1f);
	}

	/// <summary>From the title: the welcome scene, a name, then home.</summary>
	static void Register()
	{
		Program.Tap(Centre);
		Program.Wait(1f);
		Program.Command("type NameInput Tester");
		Program.Click("RegisterButton");
		Program.Wait(2f);
	}

	/// <summary>From the first home: the tutorial closed, the built-in package tapped.</summary>
	static void OpenModeSelect()
	{
		Program.Tap(Centre);            // closes the first-run tutorial
		Program.Tap(Centre);            // the built-in package
		Program.Wait(2.5f);
	}

	/// <summary>
	/// Waits 2 s after the click so that lookups which follow find the new scene's objects.
	/// </summary>
	static void Footer(string button)
	{
		Program.Click(button);
		Program.Wait(2f);
	}

	/// <summary>
	/// GameObject.Find returns null for a missing or inactive object, so looking one up fails with
	/// a NullReferenceException rather than an assertion.
	/// </summary>
	static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

	[Fact]
	public void RegistrationNeedsANameThenGivesTheFirstAvatarsAndIsSaved()
	{
		ToTitle();
		Program.Tap(Centre);
		Program.Wait(1f);
		Assert.True(Player.Loaded("UIWelcomeScene"));

		// An empty name gives the no-name error dialog and leaves the player unregistered;
		// NoButton closes that dialog so a name can be typed.
		Program.Click("RegisterButton");
		Assert.Equal(LocalizeManager.Text("ERROR_NO_NAME_DESCRIPTION"), Find<Text>("Message").text);
		Assert.False(PlayerData.IsPlayerRegistered());
		Program.Click("NoButton");

		Program.Command("type NameInput Tester");
		Program.Click("RegisterButton");
		Program.Wait(2f);

		Assert.True(Player.Loaded("UIHomeScene"));
		Assert.False(Player.Loaded("UIWelcomeScene"));
		var saved = PlayerData.Player.Load();
		Assert.True(saved.registered);
		Assert.Equal("Tester", saved.PlayerName);
		Assert.Equal(new[] { (1, 1), (2, 1) }, saved.avatarInfo.Select(a => (a.AvatarId, a.Level)));
	}

	[Fact]
	public void ARegisteredPlayerGoesFromTheTitleStraightToHome()
	{
		ToTitle();
		Register();

		// Restarts without Player.Start's emptying of the data folder, so the title reads the
		// saved registration and one tap leads home instead of to the welcome scene.
		GlobalInitializer.ReStart();
		Program.Wait(15f);
		Assert.True(Player.Loaded("UITitleScene"));
		Program.Tap(Centre);
		Program.Wait(2f);

		Assert.True(Player.Loaded("UIHomeScene"));
		Assert.False(Player.Loaded("UIWelcomeScene"));
	}

	[Fact]
	public void HomeListsThePackagesInOrderAndKeepsTheChosenOne()
	{
		ToTitle();
		// the Night Pack first by its Order (the masters are kept for the process: put back at the end)
		var order = typeof(PackageMaster.Package).GetField("order", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
		order.SetValue(PackageManager.GetPackage(2), 0);
		try { HomeWithTheNightPackFirst(); }
		finally { order.SetValue(PackageManager.GetPackage(2), 2); }
	}

	static void HomeWithTheNightPackFirst()
	{
		Register();

		var content = Find<ScrollRect>("PackageScroll").content;
		// Package 2 is listed first because its order is now 0, and home opens on it, so its logo
		// shows.
		Assert.Equal(new[] { 2, 1 }, content.Cast<Transform>().Select(t => t.GetComponent<HomePackage>().PackageId));
		Assert.Equal("Logo_Pack002", Find<Image>("Logo").sprite.name);
		Assert.NotNull(GameObject.Find("TutorialWelcome"));
		Program.Tap(Centre);
		Assert.Null(GameObject.Find("TutorialWelcome"));

		Footer("AvatarButton");
		Footer("HomeButton");
		Assert.Null(GameObject.Find("TutorialWelcome"));
		Program.Command("swipe left");
		Program.Wait(1f);

		// Swiping left snaps to the second entry, package 1, which becomes the chosen package: its
		// logo, background and intro music replace package 2's.
		Assert.Equal(1, GameInfomationManager.PackageId);
		Assert.Equal("Logo_Pack001", Find<Image>("Logo").sprite.name);
		Assert.NotNull(GameObject.Find("BackGround_Pack001(Clone)"));
		Assert.Equal("IntroPack001", PlaySoundManager.GetPlayBgmName());

		Footer("AvatarButton");
		Footer("HomeButton");
		Assert.Equal(1, Find<ScrollSnap>("PackageScroll").snapIndex);
		Assert.Equal("Logo_Pack001", Find<Image>("Logo").sprite.name);
	}

	[Fact]
	public void ClosingThePopupOfAPackageNotOwnedLeavesHomeTakingTouches()
	{
		ToTitle();
		Register();
		// This tap closes the first-home tutorial; the swipe and tap below open the popup of
		// package 2, which is not owned, so it shows PurchaseButton.
		Program.Tap(Centre);
		Footer("AvatarButton");
		Footer("HomeButton");
		Program.Command("swipe left");
		Program.Wait(1f);
		Program.Tap(Centre);
		Program.Wait(1f);
		Assert.NotNull(GameObject.Find("PurchaseButton"));
		Program.Click("CloseButton");
		Program.Wait(1f);

		// Once the popup is closed, a swipe and a footer tap must still reach home: the choice
		// goes back to package 1 and the avatar screen opens.
		Program.Command("swipe right");
		Program.Wait(1f);
		Assert.Equal(1, GameInfomationManager.PackageId);
		Program.Tap(new Vector2(900, 80));       // the footer's avatar button
		Program.Wait(2f);
		Assert.True(Player.Loaded("UISetAvatarScene"));
	}

	[Fact]
	public void ModeSelectStartsASoloGameAtTheChosenLevel()
	{
		ToTitle();
		Register();
		OpenModeSelect();
		Assert.True(Player.Loaded("UISelectModeScene"));
		Assert.Equal(1, GameInfomationManager.PackageId);

		Program.Click("EasyButton");
		try
		{
			Assert.Equal((PlayerData.eGameMode.SOLO, PlayerData.eGameLevel.EASY), (GameInfomationManager.GameMode, GameInfomationManager.GameLevel));
			Program.Wait(2f);

			Assert.Equal(SceneChanger.eScene.Game, SceneChanger.CurrentScene);
			Assert.False(Player.Loaded("UISelectModeScene"));
			Assert.Equal(0f, Find<CanvasGroup>("UICommonMenuScene").alpha);
		}
		// the blocks of the game are pooled for the process: emptied as GameManager does when it leaves the Game scene
		finally { BlockPool.ResetBlockPool(); }
	}

	[Fact]
	public void ModeSelectOpensTheUnlockedLevelsAndShowsANewlyUnlockedOneOnce()
	{
		ToTitle();
		// Called before Register, so package 1 already has Normal unlocked when mode select first
		// opens.
		PackageStateManager.UnLockLevel(1);
		Register();
		OpenModeSelect();

		var levels = new[] { "Easy", "Normal", "Hard", "Endless" };
		Assert.Equal(new[] { true, true, false, false }, levels.Select(l => Find<Button>(l + "Button").interactable));
		Assert.Equal(new[] { false, false, true, true }, levels.Select(l => GameObject.Find(l).transform.Find("Lock").gameObject.activeSelf));
		// Snap index 1 is the newly unlocked Normal. After going back and reopening, the scroll
		// starts at 0, so that level is shown only once.
		Assert.Equal(1, Find<ScrollSnap>("LevelScroll").snapIndex);

		Program.Click("BackButton");
		Program.Wait(2f);
		Program.Tap(Centre);
		Program.Wait(2.5f);
		Assert.Equal(0, Find<ScrollSnap>("LevelScroll").snapIndex);
	}

	[Fact]
	public void LevelsUnlockInOrderEasyNormalHardEndlessPerPackageAndAreSaved()
	{
		ToTitle();
		var levels = new[] { PackageStateManager.GetUnLockLevel(1) }.ToList();
		// Each call raises package 1 one level from Easy; the fifth value shows the level stays at
		// Endless once it is reached.
		for (int i = 0; i < 4; i++)
		{
			PackageStateManager.UnLockLevel(1);
			levels.Add(PackageStateManager.GetUnLockLevel(1));
		}

		Assert.Equal(new[] { PlayerData.eGameLevel.EASY, PlayerData.eGameLevel.NORMAL, PlayerData.eGameLevel.HARD, PlayerData.eGameLevel.ENDLESS, PlayerData.eGameLevel.ENDLESS }, levels);
		Assert.False(PackageStateManager.IsDoneUnlockEffect(1));
		Assert.Equal(PlayerData.eGameLevel.EASY, PackageStateManager.GetUnLockLevel(2));
		PackageStateManager.Load();
		Assert.Equal(PlayerData.eGameLevel.ENDLESS, PackageStateManager.GetUnLockLevel(1));
	}

	[Fact]
	public void AvatarSelectShowsTheOwnedAvatarsAndSavesTheChosenOne()
	{
		ToTitle();
		Register();
		Program.Tap(Centre);
		Footer("AvatarButton");

		Assert.False(Find<Button>("AvatarButton").interactable);
		Assert.True(Find<Button>("HomeButton").interactable);
		var icons = Object.FindObjectsOfType<SetAvatarIcon>().OrderBy(i => i.AvatarId).ToList();
		Assert.Equal(new[] { 1, 2 }, icons.Select(i => i.AvatarId));
		Assert.Equal("Lumi", Find<Text>("Name").text);

		// Icons were sorted by id because FindObjectsOfType gives no set order. Choosing the
		// second one saves id 2 at once, changes the name and large image, and moves the Selected
		// mark to it.
		icons[1].GetComponent<Button>().OnPointerClick(null);
		Assert.Equal(2, PlayerData.GetSelectAvatarId());
		Assert.Equal(2, PlayerData.Player.Load().SelectAvatarId);
		Assert.Equal(("Kai", "Avatar_Avatar002_L"), (Find<Text>("Name").text, Find<Image>("Avatar").sprite.name));
		Assert.Equal(new[] { false, true }, icons.Select(i => i.transform.Find("Selected").gameObject.activeSelf));

		Footer("HomeButton");
		Assert.True(Player.Loaded("UIHomeScene"));
		Assert.False(Player.Loaded("UISetAvatarScene"));
	}
}
