using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A game in the Game scene as the host sets it up, started as mode select starts it, played through the host's touches.</summary>
public static class InGame
{
	/// <summary>A fresh start to its end (the intro's "tap" shows, a tap closes it), the player registered (as the welcome scene does),
	/// the built-in package chosen for a solo game (as home does); the random draws seeded, as the host's --seed does.</summary>
	public static void StartUp()
	{
		// Seeded before Player.Start, so the draws made during start-up also come from the same
		// sequence in every test.
		UnityEngine.Random.InitState(1);
		Player.Start();
		// The limits are in game time; the intro gets a minute to reach its prompt, and its tap
		// must then take it down within five seconds.
		Until(() => GameObject.Find("TapOKText") != null, 60f);
		Program.Command("tap");
		Until(() => GameObject.Find("IntroTap") == null, 5f);
		PlayerData.RegisterPlayer("Player");
		// StartUp sets SkinId back to -1 each time, so StartSingleSkin has to set its skin after
		// calling it.
		GameInfomationManager.PackageId = 1;
		GameInfomationManager.SkinId = -1;
	}

	/// <summary>A solo game of the level chosen on mode select (opened as home opens it), up to the tutorial or the start of play.</summary>
	public static void Start(PlayerData.eGameLevel level = PlayerData.eGameLevel.EASY)
	{
		StartUp();
		SceneChanger.ChangeScene(SceneChanger.eScene.SELECTMODE);
		// Both conditions are needed: mode select is loaded before the title is unloaded, and
		// clicking a level in between would act on a half-changed screen.
		Until(() => Player.Loaded("UISelectModeScene") && !Player.Loaded("UITitleScene"), 5f);
		UnityEngine.Object.FindObjectOfType<UISelectModeScene>().OnLevelButton((int)level);
		Started();
	}

	/// <summary>A single-skin game of the skin (GameStarter, as the single-skin scene calls it).</summary>
	public static void StartSingleSkin(int skinId)
	{
		StartUp();
		// This must come after StartUp, which resets SkinId.
		GameInfomationManager.SkinId = skinId;
		GameInfomationManager.GameLevel = PlayerData.eGameLevel.ENDLESS;
		GameStarter.StartGame(PlayerData.eGameMode.SINGLE_SKIN);
		Started();
	}

	/// <summary>GameStarter is done when it takes the barrier down over the loaded Game scene.</summary>
	static void Started() { Until(() => Player.Loaded("Game") && GameObject.Find("SceneBarrier") == null, 10f); }

	/// <summary>Closes the first-game tutorial: play begins.</summary>
	public static void Play()
	{
		UnityEngine.Object.FindObjectOfType<TutorialPopup>().OnClose();
		// One frame lets the close take effect before the caller touches the piece.
		Program.Run(1);
	}

	/// <summary>Leaves the Game scene as GameManager does when it changes scene (the tests start anew).</summary>
	public static void Leave()
	{
		// Some tests have already left the Game scene by the time Dispose runs (quit, result), so
		// there is nothing to delete.
		if (!Player.Loaded("Game")) return;
		// The pool is emptied before the scene goes, because its blocks outlive the scene and
		// would otherwise turn up in the next test's game.
		BlockPool.ResetBlockPool();
		OutGameScene.DeleteSceneBySceneName("Game");
	}

	/// <summary>
	/// Steps one frame at a time until done holds, and fails once game time passes the limit. When
	/// done already holds, no frame runs.
	/// </summary>
	public static void Until(Func<bool> done, float seconds)
	{
		float end = Time.time + seconds;
		while (!done())
		{
			Assert.True(Time.time < end, "not reached within " + seconds + " s of game time");
			Program.Run(1);
		}
	}

	/// <summary>
	/// Goes column by column, bottom to top within a column, and skips empty cells.
	/// </summary>
	public static IEnumerable<Block> Cells()
	{
		var board = Scenes.Board();
		for (int x = 0; x < board.Width; x++) for (int y = 0; y < board.Height; y++) if (board[x, y] != null) yield return board[x, y];
	}
	public static List<Block> Piece() => Cells().Where(b => b.EqualBlockStatus(Block.Status.Move)).ToList();
	/// <summary>
	/// Everything not moving counts as landed, Selected blocks included.
	/// </summary>
	public static List<Block> Landed() => Cells().Where(b => !b.EqualBlockStatus(Block.Status.Move)).ToList();

	/// <summary>The colours of the falling piece, "top/bottom", left to right.</summary>
	public static string Colours()
	{
		var p = Piece();
		int x = p.Min(b => b.x), y = p.Min(b => b.y);
		// Single throws unless the piece fills a 2x2. For example, a piece at x 5-6, y 10-11 reads
		// (5,11)(6,11)/(5,10)(6,10).
		string C(int dx, int dy) => p.Single(b => b.x == x + dx && b.y == y + dy).IsNormalAType ? "A" : "B";
		return C(0, 1) + C(1, 1) + "/" + C(0, 0) + C(1, 0);
	}

	/// <summary>Waits for the next piece and gives it the colours ("top/bottom", left to right), as a known draw of the game.</summary>
	public static void Next(string colours)
	{
		Until(() => Piece().Count == 4, 5f);
		var p = Piece();
		int x = p.Min(b => b.x), y = p.Min(b => b.y);
		foreach (var b in p)
		{
			// The type is cleared first so the new colour replaces the drawn one instead of adding
			// to it, and the sprite is reset so the piece shows that colour.
			b.ResetType();
			// Top-row blocks read characters 0-1, bottom-row blocks 3-4, past the "/". With
			// "AB/BA", the block at (x+1, y) reads colours[4] = 'A'.
			b.AddBlockType(colours[(b.y == y ? 3 : 0) + b.x - x] == 'A' ? Block.Type.NormalA : Block.Type.NormalB);
			b.ResetBlockSprite();
		}
	}

	/// <summary>Swipes the falling piece to the column (its left one) and flicks it down.</summary>
	public static void Drop(int column)
	{
		int left = Piece().Min(b => b.x);
		// One swipe per column, in the direction of the target. No swipe is made when the piece is
		// already there.
		for (int i = left; i != column; i += Math.Sign(column - left)) Program.Command(column > left ? "swipe right" : "swipe left");
		Program.Command("flick down");
	}
}

public class GameTests : IDisposable
{
	public void Dispose() { InGame.Leave(); }

	[Fact]
	public void ThePieceMovesRotatesByTheBlockControlSettingAndDrops()
	{
		InGame.Start();
		InGame.Play();
		InGame.Next("AB/BB");
		// A new piece appears over columns 5 and 6.
		Assert.Equal(new[] { 5, 6 }, InGame.Piece().Select(b => b.x).Distinct().OrderBy(x => x));

		Program.Command("swipe left");
		Assert.Equal(4, InGame.Piece().Min(b => b.x));
		Program.Command("swipe right");
		Program.Command("swipe right");
		Assert.Equal(6, InGame.Piece().Min(b => b.x));

		// With the block-control setting on, a tap moves the top-left A to the top right. With it
		// off, the next tap turns the piece back.
		Program.Command("tap");
		Assert.Equal("BA/BB", InGame.Colours());
		UserSettings.data.blockControls = false;
		Program.Command("tap");
		Assert.Equal("AB/BB", InGame.Colours());

		Program.Command("flick down");
		Assert.Empty(InGame.Piece());
		// The piece lands where the swipes left it, at columns 6-7, on the floor rows 0 and 1.
		Assert.Equal(new[] { (6, 0), (6, 1), (7, 0), (7, 1) }, InGame.Landed().Select(b => (b.x, b.y)).OrderBy(c => c));
	}

	/// <summary>A fast swipe after a first one: three columns in one frame, three more in the next; the piece takes all six moves.</summary>
	[Fact]
	public void AFastSwipeAfterAnotherMovesThePieceByEveryColumnItCrosses()
	{
		InGame.Start();
		InGame.Play();
		InGame.Next("AB/BB");
		Program.Command("swipe left");
		Assert.Equal(4, InGame.Piece().Min(b => b.x));

		// The moves reach 240 and then 480 px. From column 4, the two bursts of three columns end
		// at 4 + 3 + 3 = 10.
		foreach (var (phase, x) in new[] { (TouchPhase.Began, 0), (TouchPhase.Moved, 240), (TouchPhase.Moved, 480), (TouchPhase.Stationary, 480), (TouchPhase.Stationary, 480), (TouchPhase.Stationary, 480), (TouchPhase.Ended, 480) })
		{
			Input.SetTouch(new Touch { fingerId = 0, phase = phase, position = new Vector2(300 + x, 960) });
			Program.Run(1);
		}
		// A few frames more for the queued moves to be applied.
		Program.Run(5);
		Assert.Equal(10, InGame.Piece().Min(b => b.x));
	}

	[Fact]
	public void ASameColourSquareIsMarkedAndTheTimeLineClearsItForTheScoreOfAddScore()
	{
		InGame.Start();
		InGame.Play();
		// "AB/BA" never forms a square, so it stays on the board. The "AA/AA" in columns 0-1 is
		// the only square.
		InGame.Next("AB/BA");
		InGame.Drop(8);
		InGame.Next("AA/AA");
		InGame.Drop(0);
		var square = InGame.Landed().Where(b => b.x < 2).ToList();
		Assert.Equal(4, square.Count(b => b.EqualBlockStatus(Block.Status.Selected)));

		InGame.Until(() => GameInfomationManager.GetScore() > 0, 8f);
		Assert.Equal(new[] { 8, 9 }, InGame.Landed().Select(b => b.x).Distinct().OrderBy(x => x));
		int basicPoint = (int)AvatarManager.GetAvatarScore(PlayerData.GetSelectAvatarId());
		Assert.Equal(basicPoint, GameInfomationManager.GetScore());
		// For example, 40 points shows as "000,000,040".
		Assert.Equal(string.Format("{0:000,000,000}", basicPoint), GameObject.Find("ScoreText").GetComponent<Text>().text);
	}

	[Fact]
	public void TheSquareGaugeShowsTheSquaresOfTheSweepOutOfEight()
	{
		InGame.Start();
		InGame.Play();
		// Two "AA/AA" stacked in column 0 make a 2x4 of A, which holds three overlapping squares
		// (rows 0-1, 1-2 and 2-3).
		InGame.Next("AA/AA");
		InGame.Drop(0);
		InGame.Next("AA/AA");
		InGame.Drop(0);
		InGame.Until(() => GameInfomationManager.GetScore() > 0, 8f);

		Assert.Equal("3", GameObject.Find("BreakSquareText").GetComponent<Text>().text);
		Assert.Equal(new[] { (3f, 8f), (3f, 8f) }, new[] { "SquareGaugeLeft", "SquareGaugeRight" }.Select(n => GameObject.Find(n).GetComponent<Slider>()).Select(s => (s.value, s.maxValue)));
	}

	[Fact]
	public void StackingToTheTopEndsTheGameAndAsksForTheResultScene()
	{
		InGame.Start();
		InGame.Play();
		// Flicked straight down at the spawn column, "AB/BA" pieces never form a square with each
		// other, so the stack only grows.
		while (Scenes.State == GameStateManager.eState.InGame)
		{
			InGame.Next("AB/BA");
			Program.Command("flick down");
		}

		Assert.Equal(GameStateManager.eState.End, Scenes.State);
		Assert.False(SingletonMonoBehaviour<GameManager>.Instance.GameClearFlag);
		Assert.Contains(InGame.Landed(), b => b.y == Scenes.Board().Height - 1);
		// The result scene is asked for a few seconds after the end.
		Program.Wait(4.5f);
		Assert.Equal(SceneChanger.eScene.RESULT, SceneChanger.CurrentScene);
	}

	[Fact]
	public void PauseStopsTheFallTheMusicAndTheTimerUntilResume()
	{
		InGame.Start();
		InGame.Play();
		Program.Wait(2f);
		Program.Click("PauseButton");
		// y counts up from the floor, so a falling piece's y drops.
		int y = InGame.Piece().Min(b => b.y);
		string time = GameObject.Find("TimeText").GetComponent<Text>().text;

		Program.Wait(5f);
		Assert.Equal(y, InGame.Piece().Min(b => b.y));
		Assert.True(PlaySoundManager.IsPaused());
		Assert.Equal(time, GameObject.Find("TimeText").GetComponent<Text>().text);

		Program.Click("ResumeButton");
		Program.Wait(2f);
		Assert.True(InGame.Piece().Min(b => b.y) < y);
		Assert.False(PlaySoundManager.IsPaused());
		Assert.NotEqual(time, GameObject.Find("TimeText").GetComponent<Text>().text);
	}

	[Fact]
	public void QuitFromPauseGoesBackToModeSelect()
	{
		InGame.Start();
		InGame.Play();
		Program.Click("PauseButton");
		Program.Click("QuitButton");
		Program.Click("QuitYesButton");
		Program.Wait(1f);

		Assert.False(Player.Loaded("Game"));
		Assert.True(Player.Loaded("UISelectModeScene"));
		Assert.Equal(CriAtomExPlayer.Status.Stop, PlaySoundManager.GetBgmStatus());
	}

	[Fact]
	public void TheFirstSoloGameWaitsBehindTheTutorialUntilItIsClosed()
	{
		InGame.Start();
		// Play is not called, so the tutorial is still open.
		Program.Wait(3f);
		Assert.Equal(GameStateManager.eState.BeforeStart, Scenes.State);
		Assert.Equal(CriAtomExPlayer.Status.Stop, PlaySoundManager.GetBgmStatus());
		// While the tutorial is up, the piece waits in the top row.
		Assert.Contains(InGame.Piece(), b => b.y == Scenes.Board().Height - 1);

		Program.Click("CloseButton");
		Assert.Null(UnityEngine.Object.FindObjectOfType<TutorialPopup>());
		Assert.True(GameStateManager.IsInGame());
		Assert.Equal(CriAtomExPlayer.Status.Playing, PlaySoundManager.GetBgmStatus());
	}

	[Fact]
	public void AChargedSkillButtonRunsItsSkillOnce()
	{
		InGame.Start();
		InGame.Play();
		var button = GameObject.Find("SkillButton(Clone)").GetComponent<Button>();
		Assert.True(button.interactable);

		Program.Click("SkillButton(Clone)");
		Assert.False(button.interactable);
		InGame.Next("AB/BA");
		Program.Command("flick down");
		// The skill shows as a chaining block within a second of the next piece landing.
		InGame.Until(() => UnityEngine.Object.FindObjectsOfType<Block>().Any(b => b.IsChain), 1f);
	}

	[Fact]
	public void ReachingTheSkinsClearNumbersChangesTheSkinItsMusicAndBackground()
	{
		InGame.Start();
		InGame.Play();
		var skins = SingletonMonoBehaviour<GameSkinManager>.Instance;
		float end = Time.time + 60f;
		// Bounded by 60 s of game time, so a skin change that never comes fails at the assert
		// instead of looping forever.
		while (skins.CurrentSkinId == 1 && Time.time < end)
		{
			InGame.Next("AA/AA");
			Program.Command("flick down");
			Program.Wait(1.5f);
		}

		Assert.Equal((2, 1), (skins.CurrentSkinId, skins.ClearNum));
		Assert.Equal("BgmSkin002", PlaySoundManager.GetPlayBgmName());
		Assert.Equal("Skin002(Clone)", GameObject.Find("BackGround").transform.GetChild(0).name);
		Assert.Equal("Skin : Blue Wave", GameObject.Find("SkinText").GetComponent<Text>().text);
	}

	[Fact]
	public void TheGameUiTakesThePackagesImagesTheClearGaugesBackgroundToo()
	{
		InGame.Start();
		Assert.Equal(new[] { "UI_Enemy_Gauge_Charge", "UI_Enemy_Gauge_Back" }, new[] { "ClearGauge", "ClearGaugeBack" }.Select(n => GameObject.Find(n).GetComponent<Image>().sprite?.name));
	}

	[Fact]
	public void AClearedGameEndsWithItsHistoryStatisticsAndAchievementsSaved()
	{
		InGame.Start();
		InGame.Play();
		SingletonMonoBehaviour<GameManager>.Instance.GameClear();  // as the level's last skin cleared calls it

		Assert.Equal(GameStateManager.eState.End, Scenes.State);
		// The data folder is emptied at each start, so this cleared game is the only one logged.
		var game = FileSaver.Load<List<OneGameScore>>(Global.GameLogPath).Single();
		Assert.Equal((1, PlayerData.eGameMode.SOLO, PlayerData.eGameLevel.EASY, true), (game.PackageId, game.GameMode, game.GameLevel, game.gameClear));
		Assert.True(File.Exists(Global.statisticsDataPath));
		var statistics = GameInfomationManager.GetStatisticsDataAccess();
		Assert.Equal(1, statistics.GetSoloChallengePlayTimes());
		Assert.True(statistics.GetTutorialClear());
		Assert.True(AchievementManager.IsAchieved(1));
		Assert.True(AchievementManager.IsAchieved(6));
		Assert.Equal(2, AchievementManager.GetCurrentLumiCount());
	}

	/// <summary>The time line's clock: at 120 BPM a bar is 2 s; the bar callback comes each bar, the 2-bar one every second bar after the first.</summary>
	[Fact]
	public void TheBgmsBpmTimesTheBarAndTwoBarCallbacksThatMoveTheTimeLine()
	{
		InGame.Start();
		List<float> bars = new List<float>(), twoBars = new List<float>();
		// These are registered before Play, so the bar that falls at the start of play is caught.
		PlaySoundManager.AddQuantizeBar(even => bars.Add(Time.time));
		PlaySoundManager.AddQuantize2Bar(() => twoBars.Add(Time.time));
		InGame.Play();
		float start = Time.time;
		Program.Wait(9f);

		Assert.Equal(120u, PlaySoundManager.GetBpm());
		float bar = 60f * 4 / PlaySoundManager.GetBpm();
		// Times are in bars since play started, rounded to a tenth. Nine seconds at 2 s a bar
		// gives bars 0 to 4.
		Assert.Equal(new[] { 0f, 1f, 2f, 3f, 4f }, bars.Select(t => (float)Math.Round((t - start) / bar, 1)));
		// No two-bar call at bar 0.
		Assert.Equal(new[] { 2f, 4f }, twoBars.Select(t => (float)Math.Round((t - start) / bar, 1)));
	}
}
