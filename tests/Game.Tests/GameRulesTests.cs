using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Trollpants.CloudOnce;
using UnityEngine;
using Xunit;

public class GameRulesTests : IDisposable
{
	public void Dispose() { InGame.Leave(); }

	static int BasicPoint => (int)AvatarManager.GetAvatarScore(PlayerData.GetSelectAvatarId());

	[Fact]
	public void ThreeFourAndFiveSquaresGiveTheBonusesAndBonusesInARowTheCombos()
	{
		InGame.StartUp();
		GameInfomationManager.StartGame();
		GameInfomationManager.StartOrNextSkin();
		int p = BasicPoint;

		var waves = new[] { 2, 3, 4, 5, 3, 3, 2, 3 }.Select(n => (GameInfomationManager.AddScore(n), GameInfomationManager.GetCurrentBonusType(), GameInfomationManager.GetCurrentComboType())).ToList();

		Assert.Equal(new[] {
			(2 * p, Bonus.Type.None, Bonus.Combo.None),
			(3 * p + 3 * p * 4, Bonus.Type.Bonus, Bonus.Combo.None),
			(4 * p + 4 * p * 6 * 2, Bonus.Type.SuperBonus, Bonus.Combo.DoubleBonus),
			(5 * p + 5 * p * 9 * 3, Bonus.Type.UltraBonus, Bonus.Combo.TripleBonus),
			(3 * p + 3 * p * 4 * 4, Bonus.Type.Bonus, Bonus.Combo.QuadrupleBonus),
			(3 * p + 3 * p * 4 * 4, Bonus.Type.Bonus, Bonus.Combo.QuadrupleBonus),
			(2 * p, Bonus.Type.None, Bonus.Combo.None),
			(3 * p + 3 * p * 4, Bonus.Type.Bonus, Bonus.Combo.None) }, waves);
	}

	[Fact]
	public void AChainTakesInItsConnectedColourAndAShuffleRecoloursEveryBlockButTheBroken()
	{
		InGame.Start();
		InGame.Play();
		var create = UnityEngine.Object.FindObjectOfType<CreateBlock>();
		var grid = new LoadedBlock(4, 2);
		string[] rows = { "AABA", "ABAA" };  // bottom row first
		for (int y = 0; y < 2; y++) for (int x = 0; x < 4; x++) grid.SetBlock(create.Create(rows[y][x] == 'A' ? Block.Type.NormalA : Block.Type.NormalB), x, y);
		grid[0, 0].AddSpecialBlockType(Block.SpecialType.Chain);

		grid.ConformChain(0, 0);
		var chained = new[] { (0, 0), (1, 0), (0, 1) };
		for (int y = 0; y < 2; y++)
			for (int x = 0; x < 4; x++)
			{
				bool inChain = chained.Contains((x, y));
				Assert.Equal(inChain ? Block.Status.Selected : Block.Status.Normal, grid[x, y].blockStatus);
				Assert.Equal(inChain, grid[x, y].IsChainCombine);
			}

		grid.ChangeBreakStatus(3, 1);
		UnityEngine.Random.InitState(1);
		grid.Shuffle(Block.Type.NormalB);
		var others = Enumerable.Range(0, 8).Select(i => grid[i % 4, i / 4]).Where(b => b != grid[3, 1]).ToList();
		Assert.All(others, b => Assert.True(b.blockType == Block.Type.NormalA || b.blockType == Block.Type.NormalB));
		Assert.All(others, b => Assert.Equal((Block.Status.Normal, Block.SpecialType.None), (b.blockStatus, b.blockSpecialType)));
		Assert.True(others.Count(b => b.IsNormalBType) > others.Count / 2);
		Assert.Equal((Block.Status.Break, Block.Type.NormalA), (grid[3, 1].blockStatus, grid[3, 1].blockType));
	}

	[Fact]
	public void WhenTheTimeLineClearsASquareTheBlocksAboveFallIntoItsPlace()
	{
		InGame.Start();
		InGame.Play();
		Program.Wait(2f);  // the time line's first sweep has passed the middle columns
		InGame.Next("AA/AA");
		Program.Command("flick down");
		InGame.Next("BA/AB");
		Program.Command("flick down");
		Assert.Equal(new[] { 2, 3 }, InGame.Landed().Where(b => !b.EqualBlockStatus(Block.Status.Selected)).Select(b => b.y).Distinct().OrderBy(y => y));

		InGame.Until(() => InGame.Landed().Count == 4 && InGame.Landed().All(b => b.y < 2), 6f);
		var board = Scenes.Board();
		Assert.Equal("BA/AB", string.Concat(new[] { (5, 1), (6, 1), (5, 0), (6, 0) }.Select(c => board[c.Item1, c.Item2].IsNormalAType ? "A" : "B")).Insert(2, "/"));
	}

	[Fact]
	public void ClearingLeavesOneColourForTheSingleColourBonusAndNothingForTheAllClearBonus()
	{
		InGame.Start();
		InGame.Play();
		int p = BasicPoint;
		Program.Wait(2f);
		InGame.Next("AB/AB");
		InGame.Drop(4);
		InGame.Next("BA/BA");
		InGame.Drop(6);
		var squares = SingletonMonoBehaviour<OneGameInfo>.Instance;
		InGame.Until(() => squares.TotalSquareNum == 1, 8f);
		Assert.Equal(p + 1000, GameInfomationManager.GetScore());
		Assert.All(InGame.Landed(), b => Assert.Equal(Block.Type.NormalA, b.blockType));

		InGame.Next("AA/AA");
		Program.Command("flick down");
		InGame.Until(() => squares.TotalSquareNum == 4, 8f);
		Assert.Equal(p + 1000 + 3 * p + 3 * p * 4 + 10000, GameInfomationManager.GetScore());
		Assert.Empty(InGame.Landed());
	}

	[Fact]
	public void NextSkinFollowsTheLevelsSkinsThenClearsOrGoesRoundOrFollowsTheSingleSkinsRounds()
	{
		InGame.Start(PlayerData.eGameLevel.EASY);
		var skins = SingletonMonoBehaviour<GameSkinManager>.Instance;
		skins.NextSkin();
		Assert.Equal((2, false), (skins.CurrentSkinId, SingletonMonoBehaviour<GameManager>.Instance.GameClearFlag));
		skins.NextSkin();
		Assert.True(SingletonMonoBehaviour<GameManager>.Instance.GameClearFlag);
		Assert.Equal(GameStateManager.eState.End, Scenes.State);
		InGame.Leave();

		InGame.Start(PlayerData.eGameLevel.ENDLESS);
		skins = SingletonMonoBehaviour<GameSkinManager>.Instance;
		skins.NextSkin();
		skins.NextSkin();
		Assert.Equal((3, 1), (skins.CurrentSkinId, GameInfomationManager.RoundNum));
		skins.NextSkin();
		Assert.Equal((1, 2), (skins.CurrentSkinId, GameInfomationManager.RoundNum));
		Assert.False(SingletonMonoBehaviour<GameManager>.Instance.GameClearFlag);
		InGame.Leave();

		InGame.StartSingleSkin(1);
		skins = SingletonMonoBehaviour<GameSkinManager>.Instance;
		Assert.Equal(5, skins.CurrentSkinDetailId);
		skins.NextSkin();
		Assert.Equal(5, skins.CurrentSkinDetailId);
		GameInfomationManager.IncrementRoundNum();
		skins.NextSkin();
		Assert.Equal(6, skins.CurrentSkinDetailId);
		GameInfomationManager.IncrementRoundNum();
		skins.NextSkin();
		Assert.Equal((1, 6), (skins.CurrentSkinId, skins.CurrentSkinDetailId));
	}

	/// <summary>One more game recorded by GameInfomationManager (the Game scene on screen gives its skin) and ended.</summary>
	static void EndAGame(int squares)
	{
		GameInfomationManager.GameMode = PlayerData.eGameMode.SOLO;
		GameInfomationManager.GameLevel = PlayerData.eGameLevel.EASY;
		GameInfomationManager.StartGame();
		GameInfomationManager.StartOrNextSkin();
		GameInfomationManager.StartTimer();
		GameInfomationManager.AddScore(squares);
		GameInfomationManager.EndGame(false);
	}

	[Fact]
	public void AnEndedGameCountsItsSingleColourBonusesInItsHistoryAndTheStatistics()
	{
		InGame.Start();
		InGame.Play();
		UnityEngine.Object.FindObjectOfType<GameScore>().OnlyColorBonus();  // as a sweep that leaves one colour calls it
		SingletonMonoBehaviour<GameManager>.Instance.GameClear();

		var game = FileSaver.Load<List<OneGameScore>>(Global.GameLogPath).Single();
		Assert.Equal((1L, 1L), (game.GetUniClearBounusCount(), GameInfomationManager.GetStatisticsDataAccess().GetUniColorBounusCount()));
	}

	[Fact]
	public void TheHistoryKeepsTheLast20Games()
	{
		InGame.Start();
		for (int i = 1; i <= 21; i++) EndAGame(i % 4);

		var history = FileSaver.Load<List<OneGameScore>>(Global.GameLogPath);
		Assert.Equal(20, history.Count);
		Assert.Equal(Enumerable.Range(0, 20).Select(i => history[0].sequence - i), history.Select(h => h.sequence));
		Assert.Equal(21 % 4 * BasicPoint, history[0].GetScore());
	}

	[Fact]
	public void TheScoreGoesToThePackagesLeaderboardOnlyWhenSignedIn()
	{
		InGame.Start();
		var cloud = AlletraCloud.Instance;
		try
		{
			cloud.Initialize();
			Assert.False(Cloud.IsSignedIn);
			EndAGame(1);
			Assert.Null(Leaderboard("PackHighScore_1"));

			cloud.UpdateAutoSignIn(true);
			cloud.Initialize();
			Assert.True(Cloud.IsSignedIn);
			EndAGame(2);
			Assert.Equal(new[] { 2L * BasicPoint }, Leaderboard("PackHighScore_1"));
		}
		finally { Cloud.SignOut(); }
	}

	static long[] Leaderboard(string id)
	{
		var state = JObject.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "cloudonce.json")));
		return state["leaderboards"]?[id]?.Select(t => (long)t).ToArray();
	}
}
