using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The result and reward scenes as the host sets them up, reached from the end of a game in the Game scene.</summary>
public class ResultTests : IDisposable
{
	/// <summary>
	/// xUnit makes a new instance for each test and disposes it afterwards, so InGame.Leave runs
	/// after every test, failed ones too.
	/// </summary>
	public void Dispose() { InGame.Leave(); }

	/// <summary>A game played to its end as the game ends it: the sweeps' score (as GameScore adds it), the rounds passed,
	/// then the last skin cleared (GameManager.GameClear) or the top reached (the End state PlayerBlock sets); up to the result scene, 4 s later.</summary>
	static void EndGame(bool clear, int squares, int rounds = 1)
	{
		// When a TutorialPopup is up, InGame.Play is called before the score and state change.
		// With none up, it is skipped.
		if (UnityEngine.Object.FindObjectOfType<TutorialPopup>() != null) InGame.Play();
		GameInfomationManager.AddScore(squares);
		// The game is already in round 1, so the loop starts at 1. For rounds = 2 it increments
		// once.
		for (int i = 1; i < rounds; i++) GameInfomationManager.IncrementRoundNum();
		if (clear) SingletonMonoBehaviour<GameManager>.Instance.GameClear();
		else GameStateManager.ChangeGameState(GameStateManager.eState.End);
		// The wait is bounded at 6 s against the 4 s delay, which leaves 2 s of slack before the
		// test fails.
		InGame.Until(() => Player.Loaded("UIResultScene") && !Player.Loaded("Game"), 6f);
	}

	/// <summary>The texts of that name on the screen.</summary>
	static string[] Texts(string name) => Program.Active<Text>().Where(t => t.name == name).Select(t => t.text).ToArray();
	/// <summary>
	/// Single throws on none or on more than one text of that name, so a missing or duplicated text
	/// fails the test.
	/// </summary>
	static string Shown(string name) => Texts(name).Single();

	[Fact]
	public void TheResultShowsTheGamesClearRateTimeAndScoreCountingUp()
	{
		InGame.Start();
		EndGame(true, 3);
		int score = GameInfomationManager.GetScore();
		Assert.True(score > 0);

		Program.Wait(0.5f);
		// At 0.5 s the score is still counting up, so it must differ from the final figure. At 4.5
		// s it must have reached it.
		Assert.NotEqual(score.ToString("#,0"), Shown("Score"));
		Program.Wait(4f);
		Assert.Equal(score.ToString("#,0"), Shown("Score"));
		// The high score equals this game's score, the only one played.
		Assert.Equal(score.ToString("#,0"), Shown("HiScore"));
		Assert.Equal("100", Shown("ClearRate"));
		// Adding the span to a zero DateTime lets it format as minutes and seconds. For example,
		// 75 s shows "01:15".
		Assert.Equal(new DateTime(0).Add(GameInfomationManager.GetPlayTimeSpan()).ToString("mm:ss"), Shown("PlayTime"));
		Assert.Equal("EASY", Shown("LevelText"));
		// The solo result shows no round. A single-skin result shows one instead of the clear
		// rate.
		Assert.Empty(Texts("Round"));
		// both skins of EASY cleared: the slider stops on the second one's picture; the level's lumi lit
		Assert.Equal("resultskin_2", GameObject.Find("SkinImage").GetComponent<Image>().sprite.name);
		Assert.Contains("cleared skins 2/2", Scenes.ShowResult());
		Assert.Contains("lumi stars 1/5", Scenes.ShowResult());
		// the result shows no common menu: OutGameScene unloads the one the game faded out
		Assert.False(Player.Loaded("UICommonMenuScene"));
	}

	/// <summary>ResultAvatarLevelUp saves the EXP of score / the level's score value, plus the solo level's clear bonus, or 500 a round in endless.</summary>
	[Theory]
	[InlineData(PlayerData.eGameLevel.EASY, true, 1, 100, 2)]
	[InlineData(PlayerData.eGameLevel.HARD, false, 1, 0, 1)]
	[InlineData(PlayerData.eGameLevel.ENDLESS, false, 2, 1000, 3)]
	public void ATapOnTheResultSavesTheAvatarsExpAndLevel(PlayerData.eGameLevel level, bool clear, int rounds, int bonus, int newLevel)
	{
		InGame.Start(level);
		EndGame(clear, 2, rounds);
		Program.Command("tap");

		var status = PlayerData.GetAvatarStatus(PlayerData.GetSelectAvatarId());
		// The expected EXP takes 100 as the score value at every level. The bonus is 100 for an
		// EASY clear, 0 for a HARD failure, and 2 × 500 for two endless rounds.
		Assert.Equal(GameInfomationManager.GetScore() / 100 + bonus, status.Exp);
		Assert.Equal(newLevel, status.Level);
		Assert.Equal("Lumi", Shown("AvatarName"));
		// Right after the tap the texts still show the level before the gain, though the saved
		// level is already 2 or 3.
		Assert.Equal("Lv.1", Shown("AvatarLevel"));
	}

	[Fact]
	public void AnAvatarAtItsLastLevelKeepsThatLevelsExp()
	{
		InGame.Start();
		// Level 3 is taken as this avatar's last level. Its 300 EXP must stay unchanged through a
		// clear.
		PlayerData.RegisterAvatar(1, 3, 300, false);
		EndGame(true, 2);
		Program.Command("tap");

		var status = PlayerData.GetAvatarStatus(1);
		Assert.Equal((3, 300), (status.Level, status.Exp));
	}

	[Fact]
	public void EachLevelGainedShowsItsLevelUpAndSlidesTheSkillItUnlocksOrRaises()
	{
		InGame.Start(PlayerData.eGameLevel.ENDLESS);
		EndGame(false, 2, 2);
		Program.Command("tap");

		// Each slide is awaited, not timed, and its end must pass before the next level's slide is
		// looked for.
		InGame.Until(() => Texts("SkillSlideTitle").Length > 0, 10f);
		Assert.Equal("Lv.1 → Lv.2", Shown("AvatarLevel"));
		Assert.Contains(Program.Active<Image>(), i => i.name == "LevelUpLogo");
		Assert.Equal("SKILL UNLOCK", Shown("SkillSlideTitle"));
		Assert.Equal(SkillManager.GetSkill(4).SkillName + "が解放されました", Shown("SkillSlideText"));
		Assert.Equal("IMG_Common_SkillIcon_on_4", GameObject.Find("SkillIcon").GetComponent<Image>().sprite.name);
		InGame.Until(() => Texts("SkillSlideTitle").Length == 0, 3f);

		InGame.Until(() => Texts("SkillSlideTitle").Length > 0, 15f);
		Assert.EndsWith("Lv.3", Shown("AvatarLevel"));
		Assert.EndsWith("120", Shown("AvatarScore"));
		Assert.Equal("SKILL LEVEL UP", Shown("SkillSlideTitle"));
		Assert.Equal(SkillManager.GetSkill(6).SkillName + "にレベルアップしました", Shown("SkillSlideText"));
	}

	/// <summary>At a level up the gauge empties for the new level, or stays full at the last level.</summary>
	[Fact]
	public void TheGaugeAtALevelUpIsEmptyBelowTheLastLevelAndFullAtIt()
	{
		InGame.Start(PlayerData.eGameLevel.ENDLESS);
		EndGame(false, 2, 2);
		Program.Command("tap");
		// The same Image is read at both level ups.
		var gauge = GameObject.Find("ExpGauge").GetComponent<Image>();

		InGame.Until(() => Texts("SkillSlideTitle").Length > 0, 10f);
		Assert.Equal("Lv.1 → Lv.2", Shown("AvatarLevel"));
		// Lv.2 is below the last level, so the gauge empties. At Lv.3, the last, it stays full.
		Assert.Equal(0f, gauge.fillAmount);
		InGame.Until(() => Texts("SkillSlideTitle").Length == 0, 3f);
		InGame.Until(() => Texts("SkillSlideTitle").Length > 0, 15f);
		Assert.EndsWith("Lv.3", Shown("AvatarLevel"));
		Assert.Equal(1f, gauge.fillAmount);
	}

	/// <summary>A selected avatar with no saved status gets one at its first level when the result shows its EXP.</summary>
	[Fact]
	public void ASelectedAvatarWithoutAStatusGetsOneOnTheResult()
	{
		InGame.Start();
		PlayerData.ChangeSelectAvatarId(3);
		EndGame(false, 2);
		Program.Command("tap");

		var status = PlayerData.GetAvatarStatus(3);
		Assert.NotNull(status);
		Assert.Equal(AvatarManager.GetAvatarMaster().GetAvatar(3).MinLevel, status.Level);
		Assert.Equal("Rin", Shown("AvatarName"));
	}

	[Fact]
	public void TheRewardScreenShowsTheReachedAchievementsRewardsThenTheirLumiTitles()
	{
		InGame.Start(PlayerData.eGameLevel.HARD);
		EndGame(true, 2);
		Program.Command("tap");
		// The first tap saves the EXP as in the tests above. The second leaves the result for the
		// reward scene.
		Program.Command("tap");
		Program.Wait(1f);

		// HARD clear gives avatar 3 and a lumi, the first game a lumi
		Assert.True(Player.Loaded("UIRewardScene"));
		Assert.False(Player.Loaded("UIResultScene"));
		Assert.Equal(AchievementManager.GetTitle(3), Shown("RewardTitle"));
		Assert.Equal(LocalizeManager.ReplaceIdText("REWARD_UNLOCK_AVATAR", "[AVATAR_NAME]", "Rin"), Shown("RewardUnlock"));
		Assert.Equal("Avatar_Icon_on_3", GameObject.Find("RewardPicture").GetComponent<Image>().sprite.name);
		Assert.Empty(Texts("Title"));

		Program.Command("tap");
		Program.Wait(1f);
		Assert.Empty(Texts("RewardTitle"));
		// Achievement 3 gives both the avatar and a lumi, so its title shows on the reward page
		// and again among the lumi titles.
		Assert.Equal(new[] { 3, 6 }.Select(AchievementManager.GetTitle), Texts("Title"));

		Program.Command("tap");
		Program.Wait(1f);
		Assert.True(Player.Loaded("UISelectModeScene"));
		Assert.False(Player.Loaded("UIRewardScene"));
	}

	/// <summary>Avatar and skin rewards come one a tap, then the lumi rewards' titles five a page.</summary>
	[Fact]
	public void ItemRewardsComeOneByOneThenLumiTitlesInPagesOfFive()
	{
		InGame.Start();
		EndGame(false, 0);
		// besides the first game (6), the achievements reached as CheckAchievement sets them: avatar+lumi (3), skin (5), lumi (1, 2, 4, 7)
		foreach (var id in new[] { 3, 5, 1, 2, 4, 7 }) AchievementManager.SetAchieve(id);
		// one avatar (Rin) and one skin (Red Storm) opened
		Assert.Equal((1, 1), (AchievementManager.GetLastGameAvatarCount(), AchievementManager.GetLastGameSkinCount()));
		Program.Command("tap");
		Program.Command("tap");
		Program.Wait(1f);

		Assert.Equal(LocalizeManager.ReplaceIdText("REWARD_UNLOCK_AVATAR", "[AVATAR_NAME]", "Rin"), Shown("RewardUnlock"));
		Program.Command("tap");
		Program.Wait(1f);
		Assert.Equal(LocalizeManager.ReplaceIdText("REWARD_UNLOCK_SKIN", "[SKIN_NAME]", "Red Storm"), Shown("RewardUnlock"));
		Assert.Equal("IMG_SkinJacket_Skin003_on", GameObject.Find("RewardPicture").GetComponent<Image>().sprite.name);

		Program.Command("tap");
		Program.Wait(1f);
		// The first game's achievement (6) comes first, then the others in the order they were
		// set. Five fill the page, so 7 moves to a second page.
		Assert.Equal(new[] { 6, 3, 1, 2, 4 }.Select(AchievementManager.GetTitle), Texts("Title"));
		Program.Command("tap");
		Program.Wait(1f);
		Assert.Equal(new[] { AchievementManager.GetTitle(7) }, Texts("Title"));
		// After the last page the reward scene stays until another tap.
		Assert.True(Player.Loaded("UIRewardScene"));

		Program.Command("tap");
		Program.Wait(1f);
		Assert.True(Player.Loaded("UISelectModeScene"));
	}

	/// <summary>With no achievement reached the avatar's tap leaves the result: a single-skin game goes back to single skin, whose common menu is loaded anew.</summary>
	[Fact]
	public void WithoutRewardsASingleSkinGameGoesBackToSingleSkinWithItsMenu()
	{
		InGame.StartSingleSkin(2);
		EndGame(false, 1);
		Assert.Equal(SkinManager.GetSkin(2).DisplayName, Shown("LevelText"));
		Assert.Equal("1", Shown("Round"));
		// A single-skin result swaps the clear rate for the round.
		Assert.Empty(Texts("ClearRate"));
		Program.Command("tap");
		Program.Command("tap");
		Program.Wait(1f);

		Assert.False(Player.Loaded("UIRewardScene"));
		Assert.True(Player.Loaded("UISingleSkinScene"));
		Assert.True(Player.Loaded("UICommonMenuScene"));
		// The HomeButton shows the common menu was loaded again.
		Assert.Contains(Program.Active<Button>(), b => b.name == "HomeButton");
	}
}
