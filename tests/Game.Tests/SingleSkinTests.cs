using System.Linq;
using Mobcast.Coffee.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Single-skin mode as the common menu's footer opens it, played through the host's touches.</summary>
public class SingleSkinTests
{
	static readonly Vector2 Centre = new Vector2(540, 960);

	/// <summary>A fresh start to the title (the intro closed), a registered player (as the welcome scene registers), home, then the footer's single-skin button.</summary>
	static void Open(System.Action beforeHome = null)
	{
		Player.Start();
		// the chosen package and skin and the skins' states are kept for the process; a new process starts with none
		GameInfomationManager.PackageId = 0;
		GameInfomationManager.SkinId = 0;
		// Waits out the splash and the start before the intro takes a tap.
		Program.Wait(22f);
		SkinManager.LoadFile();
		Program.Tap(Centre);            // closes the intro
		Program.Wait(1f);
		// The player is registered before the title's tap, so the title goes to home rather than
		// registration.
		PlayerData.RegisterPlayer("Tester");
		// Runs before home loads, so anything it unlocks is in place when the home and single-skin
		// screens read it.
		beforeHome?.Invoke();
		Program.Tap(Centre);            // the title: home
		Program.Wait(2f);
		Program.Tap(Centre);            // closes home's first-run tutorial
		Program.Click("SingleSkinButton");
		Program.Wait(2f);
	}

	/// <summary>The jacket buttons on the screen (the package shown), in order.</summary>
	static SingleSkin[] Jackets() => Program.Active<SingleSkin>().ToArray();

	/// <summary>
	/// Takes the last text of that name on the screen and throws when there is none.
	/// </summary>
	static string Text(string name) => Program.Active<Text>().Last(t => t.name == name).text;
	static bool Shown(string name) => Program.Active<Transform>().Any(t => t.name == name);
	static bool NewMark() => Program.Active<Image>().Any(i => i.name == "New");

	[Fact]
	public void EnteringUnlocksAndConfirmsTheSkinsThatNoAchievementRewards()
	{
		Open();

		Assert.True(Player.Loaded("UISingleSkinScene"));
		// Skin 3 is the only one an achievement rewards, so it alone stays locked and unconfirmed.
		Assert.Equal(new[] { true, true, false, true, true }, new[] { 1, 2, 3, 4, 5 }.Select(SkinManager.GetUnclockInfoBySkinId));
		Assert.Equal(new[] { true, true, false, true, true }, new[] { 1, 2, 3, 4, 5 }.Select(SkinManager.GetConformInfoBySkinId));
		// Only the first package's three jackets are on screen.
		Assert.Equal(new[] { "IMG_SkinJacket_Skin001_on", "IMG_SkinJacket_Skin002_on", "IMG_SkinJacket_Skin003_off" }, Jackets().Select(j => j.GetNowSkinImage().name));
		Assert.False(NewMark());
		Assert.Equal(("Morning Light", "IntroPack001"), (Text("SkinName"), PlaySoundManager.GetPlayBgmName()));
	}

	[Fact]
	public void ARewardSkinUnlockedByItsAchievementIsNewUntilItsJacketIsTapped()
	{
		// the achievement "clear Blue Wave" reached at a game's end gives Red Storm
		Open(() => { AchievementManager.SetAchieve(5); AchievementManager.DistributeReward(); });

		// Unlocked but not confirmed is what shows the New mark.
		Assert.Equal((true, false), (SkinManager.GetUnclockInfoBySkinId(3), SkinManager.GetConformInfoBySkinId(3)));
		Assert.Equal("IMG_SkinJacket_Skin003_on", Jackets()[2].GetNowSkinImage().name);
		Assert.True(NewMark());

		Program.Click("Jacket3");

		Assert.False(NewMark());
		Assert.True(SkinManager.GetConformInfoBySkinId(3));
		Assert.Equal("Red Storm", Text("SkinName"));
		Assert.True(Shown("PlayButton"));
	}

	[Fact]
	public void ALockedSkinShowsItsUnlockConditionAndNoPlayOrRankingButton()
	{
		Open();
		Program.Click("Jacket3");

		// The condition shown is the description of achievement 5, the one that rewards this skin.
		Assert.Equal(("Red Storm", LocalizeManager.Text("ACHIEVEMENT_DESC_5")), (Text("SkinName"), Text("UnlockCondition")));
		Assert.False(Shown("PlayButton"));
		Assert.False(Shown("SkinRankingButton"));
		Assert.False(Shown("HiScore"));
	}

	[Fact]
	public void TheRankingButtonOpensTheRankingOfTheChosenSkin()
	{
		Open();
		Program.Click("Jacket2");
		Program.Click("SkinRankingButton");

		Assert.Equal("「Blue Wave」", Text("SkinTitle"));
	}

	[Fact]
	public void ChoosingASkinThenPlayStartsItsSingleSkinGameAndQuittingComesBackToIt()
	{
		Open();
		// One swipe left moves to the second package, where Jacket2 is skin 5 (see the assert on
		// SkinId).
		Program.Command("swipe left");
		Program.Wait(1f);
		Program.Click("Jacket2");
		Assert.Equal("IntroPack002", PlaySoundManager.GetPlayBgmName());
		Program.Click("PlayButton");
		try
		{
			// The finally empties the pool even when an assert fails.
			Program.Wait(4f);
			Assert.True(Player.Loaded("Game"));
			Assert.False(Player.Loaded("UISingleSkinScene"));
			Assert.Equal((PlayerData.eGameMode.SINGLE_SKIN, PlayerData.eGameLevel.ENDLESS, 2, 5), (GameInfomationManager.GameMode, GameInfomationManager.GameLevel, GameInfomationManager.PackageId, GameInfomationManager.SkinId));
			Assert.Equal(5, SingletonMonoBehaviour<GameSkinManager>.Instance.CurrentSkinId);

			Program.Click("PauseButton");
			Program.Click("QuitButton");
			Program.Click("QuitYesButton");
			Program.Wait(3f);
		}
		// the blocks of the game are pooled for the process: emptied as GameManager does when it leaves the Game scene
		finally { BlockPool.ResetBlockPool(); }

		// the chosen skin of the second package is kept
		Assert.True(Player.Loaded("UISingleSkinScene"));
		// snapIndex is zero-based, so 1 is the second package.
		Assert.Equal(1, GameObject.Find("SkinScroll").GetComponent<ScrollSnap>().snapIndex);
		Assert.Equal((2, 5), (GameInfomationManager.PackageId, GameInfomationManager.SkinId));
		Assert.Equal("Starlight", Text("SkinName"));
	}

	[Fact]
	public void ASoloRecordIsOnePerPackageAndLevelWhicheverSkinIsChosenAndASingleSkinRecordOnePerSkin()
	{
		// mode select reads the solo records with the skin chosen last (here, by single-skin mode)
		var statistics = new ScoreStatistics();
		statistics.GetPackageDetail(1, PlayerData.eGameMode.SOLO, PlayerData.eGameLevel.EASY, 2).hiScore = 500;
		statistics.GetPackageDetail(1, PlayerData.eGameMode.SINGLE_SKIN, PlayerData.eGameLevel.ENDLESS, 1).hiScore = 700;

		// The solo record was written with skin 2 and is read with skin 1. The skin argument does
		// not split solo records.
		Assert.Equal(500, statistics.GetPackageDetail(1, PlayerData.eGameMode.SOLO, PlayerData.eGameLevel.EASY, 1).hiScore);
		Assert.Equal(700, statistics.GetPackageDetail(1, PlayerData.eGameMode.SINGLE_SKIN, PlayerData.eGameLevel.ENDLESS, 1).hiScore);
		// Single-skin records are split by skin, so skin 2 has none.
		Assert.Equal(0, statistics.GetPackageDetail(1, PlayerData.eGameMode.SINGLE_SKIN, PlayerData.eGameLevel.ENDLESS, 2).hiScore);
	}

	/// <summary>A skin's package file is missing (its download not done): loading the package ends without an error and the Game scene is
	/// loaded, as for a solo game (the Game scene itself then lacks the skin).</summary>
	[Fact]
	public void ASingleSkinGameWhosePackageFileIsMissingEndsItsLoadingWithoutAnError()
	{
		InGame.StartUp();
		// The bundle is deleted after the start so the start itself still sees it.
		System.IO.File.Delete(Global.PackageAssetBundlePath(1));
		var errors = new System.Collections.Generic.List<string>();
		// Kept so the finally can put back the handler other tests rely on.
		var log = Runtime.OnException;
		Runtime.OnException = e => errors.Add(e.ToString());
		try
		{
			GameInfomationManager.SkinId = 1;
			GameInfomationManager.GameLevel = PlayerData.eGameLevel.ENDLESS;
			GameStarter.StartGame(PlayerData.eGameMode.SINGLE_SKIN);
			InGame.Until(() => Player.Loaded("Game"), 10f);
		}
		finally { Runtime.OnException = log; InGame.Leave(); }
		// Only errors from AssetBundlePackageResouces fail the test. Any others are ignored.
		Assert.DoesNotContain(errors, e => e.Contains(nameof(AssetBundlePackageResouces)));
	}
}
