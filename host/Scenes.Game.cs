// The Game scene as its scene file holds it: the background, the board (grid, blocks, drop guide, time line, the
// queue of next pieces), the managers and their references, the score, time, skin, round, square and clear gauges,
// the avatars, the skill buttons, the pause button with its option and quit windows, the effect sets; art is blank.
// The sound (PlaySoundManager with LuminesBgm, LuminesSe and SoundSequenceHandler) is OutGameScene's, which stays
// loaded under the Game scene. Also the board as text for `show`.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>One cell of the 12 x 14 grid: a swipe of the host (150 px) crosses one column.</summary>
	const float Cell = 80f;

	/// <summary>
	/// Builds the scene in dependency order: each component is added after the objects its Set
	/// calls hand it, and GameManager comes last, once every reference exists. Later siblings count
	/// as drawn above earlier ones.
	/// </summary>
	static void Game()
	{
		var canvas = Build.Canvas("GameCanvas");
		var system = new GameObject("GameSystem");
		var backGround = Build.Node(canvas, "BackGround", Screen.width, Screen.height).AddComponent<BackGround>();

		// the board: grid, blocks, guide, time line and block effects share the grid's coordinates
		var board = Build.Node(canvas, "Board", 12 * Cell, 14 * Cell, 0, -100);
		// Twelve by fourteen cells of 80 px make a 960 x 1120 board, centred 100 px below the
		// middle. GridBg, Guide, TimeLine and the equalizer bars go through Flat, so Hit passes
		// over them to what lies beneath.
		var gridBg = Flat(Build.Image(board, "GridBg", null, 12 * Cell, 14 * Cell));
		var grid = Build.Node(board, "Grid", 12 * Cell, 14 * Cell).AddComponent<Grid>();
		grid.gridBgRect = gridBg.rectTransform;
		var blocks = Build.Node(board, "Blocks", 12 * Cell, 14 * Cell);
		// The guide is two cells wide, as wide as a piece, and twelve cells tall, set one cell
		// below the board's centre.
		var guideImage = Flat(Build.Image(board, "Guide", null, 2 * Cell, 12 * Cell, 0, -Cell));
		var guide = guideImage.gameObject.AddComponent<Guide>().Set("guideImage", guideImage);
		// The time line is an 8 px strip as tall as the board.
		var timeLineImage = Flat(Build.Image(board, "TimeLine", null, 8, 14 * Cell));
		var timeLine = timeLineImage.gameObject.AddComponent<TimeLine>().Set("timeaLineImg", timeLineImage).Set("grid", grid);
		var blockEffects = Build.Node(board, "BlockEffects", 12 * Cell, 14 * Cell);

		var ui = Build.Node(canvas, "GameUI", Screen.width, Screen.height);
		var scoreBack = Build.Image(ui, "ScoreBack", null, 600, 100, 0, 880);
		var scoreText = Build.Text(ui, "ScoreText", "000,000,000", 0, 880);
		// The score text gets a one-second "ScoreUp" clip, plus a second, empty text 60 px lower.
		var gameScore = scoreText.gameObject.AddComponent<GameScore>().Set("scoreText", scoreText).Set("addScoreText", Build.Text(ui, "AddScoreText", "", 0, 820))
			.Set("animator", Animated(scoreText.gameObject, "ScoreUp", 1f));
		var timeText = Build.Text(ui, "TimeText", "00:00:00", -380, 880);

		var skinInfoNode = Build.Node(ui, "SkinInfo", 600, 60, 0, 760);
		var skinText = Build.Text(skinInfoNode, "SkinText", "", 0, 15);
		var soundText = Build.Text(skinInfoNode, "SoundText", "", 0, -15);
		// The skin panel's animator holds a four-second clip, and the node's own transform is
		// passed as maskRect.
		var skinInfo = skinInfoNode.AddComponent<SkinInfo>().Set("skinText", skinText).Set("skinRect", skinText.rectTransform).Set("soundText", soundText)
			.Set("soundRect", soundText.rectTransform).Set("animator", Animated(skinInfoNode, "SkinInfo", 4f)).Set("maskRect", skinInfoNode.transform);
		var roundNode = Build.Node(ui, "Round", 200, 60, 380, 760);
		var round = roundNode.AddComponent<Round>().Set("RoundNumText", Build.Text(roundNode, "RoundNum", "1"));

		// the enemy's panel (name, clear gauge, avatar) and the player's
		var enemy = Build.Node(ui, "Enemy", 400, 300, 320, 560);
		var enemyBack = Build.Image(enemy, "EnemyBack", null, 400, 300);
		var clearGaugeBack = Build.Image(enemy, "ClearGaugeBack", null, 300, 30, 0, -120);
		var clearGauge = Build.Image(enemy, "ClearGauge", null, 300, 30, 0, -120);
		// ClearGauge is made after ClearGaugeBack at the same place and size, so it is drawn over
		// it.
		var clearCondition = enemy.AddComponent<ClearCondition>().Set("clearGage", clearGauge).Set("clearPersentage", Build.Text(enemy, "ClearPercentage", "0", 0, -80));
		var enemyData = enemy.AddComponent<GameEnemyData>().Set("nameText", Build.Text(enemy, "EnemyName", "", 0, 120)).Set("charaImage", Build.Image(enemy, "EnemyChara", null, 200, 200))
			.Set("clearCondition", clearCondition);
		var enemyAvatar = Build.Node(enemy, "EnemyAvatar", 200, 200);
		var enemyPurified = Build.Node(enemy, "EnemyPurifiedEffect", 200, 200);
		var player = Build.Node(ui, "Player", 400, 300, -320, 560);
		var playerBack = Build.Image(player, "PlayerBack", null, 400, 300);
		var playerAvatar = Build.Node(player, "PlayerAvatar", 200, 200);
		var purified = Build.Node(ui, "PurifiedEffect", 400, 400);
		// Inactive at first, so Visible and show skip it until the game turns it on.
		purified.SetActive(false);
		var avatars = system.AddComponent<GameAvatarManager>().Set("playerParent", playerAvatar.transform).Set("enemyParent", enemyAvatar.transform)
			.Set("enemyPurifiedEffectAnimator", Animated(enemyPurified, "EnemyPurified", 1f)).Set("uiPurifiedEffect", Animated(purified, "Purified", 1f));

		// squares cleared in this sweep, the square gauge, the equalizer
		var squareCount = Build.Image(ui, "SquareCount", null, 160, 100, -420, 400);
		var breakSquareText = Build.Text(squareCount.gameObject, "BreakSquareText", "0");
		// Two 20 x 1000 gauges flank the board at x -510 and 510, just outside its 480 px half
		// width. Each image gets a Slider, and SquareGauge takes both as one array.
		var squareCounter = new[] { Build.Image(ui, "SquareGaugeLeft", null, 20, 1000, -510, -100), Build.Image(ui, "SquareGaugeRight", null, 20, 1000, 510, -100) };
		var squareGauge = ui.AddComponent<SquareGauge>().Set("slider", squareCounter.Select(i => i.gameObject.AddComponent<Slider>()).ToArray());
		var spectrumNode = Build.Node(ui, "Spectrum", 12 * Cell, 100, 0, -740);
		// One bar per column: x = (i - 5.5) * 80 puts bar 0 at -440 and bar 11 at 440, the centres
		// of the outer columns. The strip's top at -690 lies below the board's bottom edge at
		// -660.
		var equalizer = Enumerable.Range(0, 12).Select(i => Flat(Build.Image(spectrumNode, "Equalizer" + i, null, Cell, 100, (i - 5.5f) * Cell))).ToArray();
		var spectrum = spectrumNode.AddComponent<Spectrum>().Set("spectrum", equalizer.Select(i => i.gameObject.AddComponent<Slider>()).ToArray());

		// the next pieces wait at the top left, the first one lowest
		var waitBlock = blocks.AddComponent<WaitBlock>().Set("waitBlockPosition", new[] { new Vector3(-400, 640), new Vector3(-400, 740), new Vector3(-400, 840), new Vector3(-400, 940) });
		// CreateBlock gets the block prefab, the Blocks node as parent, the queue and the grid.
		var createBlock = blocks.AddComponent<CreateBlock>().Set("blockPrefab", BlockPrefab()).Set("blockParent", blocks.transform).Set("waitBlock", waitBlock).Set("grid", grid);

		// touches on the board (nothing over the board takes touches)
		var input = Build.Node(canvas, "InputScreen", Screen.width, Screen.height);
		// The input node spans the whole screen and comes after Board and GameUI in the canvas, so
		// it follows them in the walk order that Hit uses. Its InputEvent goes to PlayerBlock.
		input.AddComponent<InputScreen>().Set("grid", grid);
		var inputEvent = input.AddComponent<InputEvent>();

		var playerBlock = board.AddComponent<PlayerBlock>().Set("inputEvent", inputEvent).Set("gameScore", gameScore).Set("grid", grid).Set("guide", guide)
			.Set("createBlock", createBlock).Set("squareGauge", squareGauge).Set("breakSquareText", breakSquareText);
		// WaitBlock and PlayerBlock refer to each other, so the queue's reference can be filled in
		// only after PlayerBlock exists.
		waitBlock.Set("playerBlock", playerBlock);

		var skills = Build.Node(ui, "SkillButtonGroup", 600, 160, 0, -860);
		skills.AddComponent<SkillButtonGroup>().Set("gridGameObject", new List<GameObject> { Build.Node(skills, "SkillSlot1", 160, 160, -120), Build.Node(skills, "SkillSlot2", 160, 160, 120) })
			.Set("skillButtonPrefab", SkillButtonPrefab());

		// pause: the option window (resume, quit), the quit window (yes, no); the pause window
		var quitWindow = Window(canvas, "QuitWindow").AddComponent<QuitWindow>();
		// The quit window is built first because both the option window and the pause window take
		// it. The Yes and No buttons call its handlers directly.
		Build.Button(quitWindow.gameObject, "QuitYesButton", quitWindow.OnQuitButton, 300, 100, 200, -100);
		Build.Button(quitWindow.gameObject, "QuitNoButton", quitWindow.OnCancelButton, 300, 100, -200, -100);
		var optionWindow = Window(canvas, "OptionWindow").AddComponent<OptionWindow>().Set("quitWindow", quitWindow);
		Build.Button(optionWindow.gameObject, "ResumeButton", optionWindow.OnCloseButton, 400, 100, 0, 100);
		Build.Button(optionWindow.gameObject, "QuitButton", optionWindow.OnQuitButton, 400, 100, 0, -100);
		var pauseWindow = Window(canvas, "PauseWindow");
		pauseWindow.AddComponent<PauseWindow>().Set("modeText", Build.Text(pauseWindow, "ModeText", "", 0, 300)).Set("pauseClearBarText", Build.Text(pauseWindow, "PauseClearBarText", "", 0, 200))
			.Set("hightScoreNumText", Build.Text(pauseWindow, "HighScoreNumText", "", 0, 100)).Set("optionWindow", optionWindow).Set("quitWindow", quitWindow);
		// Built with no listener; PauseButton's handler is added next. The button starts
		// non-interactable, so show lists it as "(button, off)".
		var pauseButton = Build.Button(canvas, "PauseButton", null, 120, 120, 460, 880);
		var pause = pauseButton.gameObject.AddComponent<PauseButton>().Set("optionWindow", optionWindow);
		pauseButton.onClick.AddListener(pause.OnOptionButton);
		pauseButton.interactable = false;

		system.AddComponent<GameStateManager>();
		system.AddComponent<GameSkinManager>();
		system.AddComponent<OneGameInfo>();
		system.AddComponent<Timer>().Set("timeText", timeText);
		system.AddComponent<EffectManager>().Set("effect", Effects()).Set("uiBaseParent", ui.transform).Set("blockEffectParent", blockEffects.transform);
		system.AddComponent<StateEffectManager>().Set("gameUITranform", ui.transform).Set("stateEffectSet", StateEffects());
		system.AddComponent<SkillStarter>().Set("createBlock", createBlock).Set("playerBlock", playerBlock).Set("timeLine", timeLine);
		system.AddComponent<UiManager>().Set("gridBgImage", gridBg).Set("guideImage", guideImage).Set("timeLineImage", timeLineImage).Set("squareCountImage", squareCount)
			.Set("playerBgImage", playerBack).Set("enemyBgImage", enemyBack).Set("clearGuageImage", clearGauge).Set("clearGuageBgImage", clearGaugeBack).Set("scoreBack", scoreBack)
			.Set("squareCounter", squareCounter).Set("equalizerImage", equalizer).Set("changeColorTextList", new List<Text> { scoreText, timeText, breakSquareText });
		// GameManager takes references from every part built above, so it is added after all of
		// them.
		system.AddComponent<GameManager>().Set("backGround", backGround).Set("grid", grid).Set("timeline", timeLine).Set("createBlock", createBlock).Set("playerBlock", playerBlock)
			.Set("enemyData", enemyData).Set("gameAvatarManager", avatars).Set("skinInfo", skinInfo).Set("round", round).Set("spectrum", spectrum).Set("pauseButton", pauseButton);
	}

	/// <summary>A picture on the board: it lets touches through to the board.</summary>
	static Image Flat(Image image) { image.raycastTarget = false; return image; }

	/// <summary>
	/// The controller holds a single clip that has only a name and a length; ShowGame matches these
	/// names against the current state to name the background's scene.
	/// </summary>
	static Animator Animated(GameObject go, string clip, float length)
	{
		var animator = go.AddComponent<Animator>();
		animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = clip, length = length } } };
		return animator;
	}

	/// <summary>A window hidden by a zero scale, as the game shows and hides it.</summary>
	static GameObject Window(GameObject canvas, string name)
	{
		var window = Build.Node(canvas, name, 800, 800);
		Build.Image(window, name + "Back", null, 800, 800);
		// The window stays active, but its children inherit the zero scale, so Visible drops them
		// and Click cannot reach their buttons until the game scales the window up.
		window.transform.localScale = Vector3.zero;
		return window;
	}

	/// <summary>One cell: its picture, the chain/shuffle mark over it (hidden), the broken-block picture; no colour until CreateBlock gives one.</summary>
	static GameObject BlockPrefab()
	{
		var root = Build.Node(null, "Block", Cell, Cell);
		var special = Flat(Build.Image(root, "Special", null, Cell, Cell));
		// Special starts disabled, and both pictures are Flat, so a block never becomes a touch
		// target.
		special.enabled = false;
		root.AddComponent<Block>().Set("blockType", Block.Type.None).Set("blockImg", Flat(root.AddComponent<Image>())).Set("breakSprite", Sprite.Named("Block_Break"))
			.Set("specialBlock", special.gameObject.AddComponent<SpecialBlock>().Set("image", special));
		return Runtime.MakePrefab(root);
	}

	static GameObject SkillButtonPrefab()
	{
		var root = Build.Node(null, "SkillButton", 160, 160);
		// The Button is on the root, so a tap on the On or Off image reaches it through
		// GetComponentInParent in Tap.
		root.AddComponent<Button>();
		root.AddComponent<SkillButton>().Set("offImage", Build.Image(root, "Off", null, 160, 160)).Set("onImage", Build.Image(root, "On", null, 160, 160));
		return Runtime.MakePrefab(root);
	}

	/// <summary>An effect: its particles or its animation clip; its pictures let touches through.</summary>
	static GameObject Effect(string name, bool particle = false, float clip = 0f, System.Action<GameObject> build = null)
	{
		// Each effect is two cells square. particle adds a ParticleSystem, and a positive clip
		// adds an Animator whose clip is named after the effect. build runs before raycastTarget
		// is cleared, so the pictures it adds are covered too, inactive ones included.
		var root = Build.Node(null, name, Cell * 2, Cell * 2);
		if (particle) root.AddComponent<ParticleSystem>();
		if (clip > 0f) Animated(root, name, clip);
		build?.Invoke(root);
		foreach (var graphic in root.GetComponentsInChildren<Graphic>(true)) graphic.raycastTarget = false;
		return Runtime.MakePrefab(root);
	}

	/// <summary>EffectManager's set, by EffectManager.EffectId.</summary>
	static EffectSet Effects()
	{
		// effectId is the array index, so the order sets the ids: Conform 0, DisBlock1 1,
		// DisBlock2 2, SquareConform 3, LvUp 4, SkillCutIn 5, FallBlock 6, Chain 7, Shuffle 8,
		// Slow 9, Stop 10. Inserting one shifts every later id.
		var prefabs = new[] {
			Effect("Conform", true, 0f, e => e.AddComponent<EffectParticleLifeTime>()),
			Effect("DisBlock1", true), Effect("DisBlock2", true),
			Effect("SquareConform", false, 0f, e => e.AddComponent<Image>()),
			Effect("LvUp", false, 1f),
			Effect("SkillCutIn", false, 2f, e => { e.AddComponent<SkillCutIn>().Set("cutInAvatarImage", Build.Image(e, "CutInAvatar", null, 400, 400)); Build.Text(e, "SkillName"); }),
			Effect("FallBlock"), Effect("Chain", false, 1f), Effect("Shuffle", false, 1f), Effect("Slow"), Effect("Stop") };
		var set = ScriptableObject.CreateInstance<EffectSet>();
		set.presets = prefabs.Select((p, i) => new EffectData { effectId = i, prefab = p }).ToArray();
		// OnEnable is called after presets is filled, so whatever it builds from them sees all
		// eleven.
		set.OnEnable();
		return set;
	}

	static StateEffectSet StateEffects()
	{
		var set = ScriptableObject.CreateInstance<StateEffectSet>();
		// Only the Start state effect exists, as a 3.3 s animation.
		set.stateEffectSet = new[] { new StateEffect { id = StateEffectSet.eStateEffectId.Start, effectObject = Effect("StartEffect", false, 3.3f) } };
		set.OnEnable();
		return set;
	}

	// ---- the board as text ----
	/// <summary>The board's cells and the equalizer are printed as the board, not one by one.</summary>
	public static bool Unlisted(GameObject g) => g.scene.name == "Game" && g.GetComponentsInParent<Transform>().Any(t => t.name == "Board" || t.name == "Spectrum");

	/// <summary>
	/// Reads an instance or static non-public field by name through reflection. Public fields are
	/// not searched, and a wrong name makes GetField return null so that GetValue throws.
	/// </summary>
	static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic).GetValue(o);

	/// <summary>The board of the game on screen (PlayerBlock's grid of landed and falling blocks), or null.</summary>
	public static LoadedBlock Board() { var p = Object.FindObjectOfType<PlayerBlock>(); return p == null ? null : Field<LoadedBlock>(p, "loadedBlock"); }

	/// <summary>GameStateManager's state (static, as the game keeps it between scenes).</summary>
	public static GameStateManager.eState State => (GameStateManager.eState)typeof(GameStateManager).GetField("currentGameState", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

	/// <summary>The game's state, score, time, skin, round, clear gauge, music, and the board: A/B landed blocks by colour,
	/// a/b the falling piece, # marked (a square), x broken by the time line, + chain, ~ shuffle; ^ the time line's column.</summary>
	public static string ShowGame()
	{
		var loaded = Board();
		// With no PlayerBlock nothing is printed; otherwise Timer, GameSkinManager,
		// ClearCondition, BackGround and WaitBlock are looked up and expected to be there.
		if (loaded == null) return "";
		var playerBlock = Object.FindObjectOfType<PlayerBlock>();
		var sb = new StringBuilder();
		var skins = Object.FindObjectOfType<GameSkinManager>();
		var clear = Object.FindObjectOfType<ClearCondition>();
		sb.AppendLine($"  game: {State} | {GameInfomationManager.GameMode} {GameInfomationManager.GameLevel} | score {GameInfomationManager.GetScore()} | time {Field<Text>(Object.FindObjectOfType<Timer>(), "timeText").text}"
			+ $" | skin {SkinManager.GetSkin(skins.CurrentSkinId).DisplayName} (cleared {skins.ClearNum}/{GameInfomationManager.GetSkinCount(GameInfomationManager.PackageId, GameInfomationManager.GameLevel)})"
			+ $" | round {GameInfomationManager.RoundNum} | clear {Field<Text>(clear, "clearPersentage").text}% | squares {Field<int>(playerBlock, "breakSquareNum")}");
		var bg = Object.FindObjectOfType<BackGround>();
		// The skin's object is the background's first child. Its scene is the first clip whose
		// name the current state of layer 0 matches, or null when none matches.
		var skinObject = bg.transform.childCount > 0 ? bg.transform.GetChild(0).GetComponent<Animator>() : null;
		var scene = skinObject?.runtimeAnimatorController.animationClips.Select(c => c.name).FirstOrDefault(n => skinObject.GetCurrentAnimatorStateInfo(0).IsName(n));
		var bgm = Field<LuminesBgm>(SingletonMonoBehaviour<PlaySoundManager>.Instance, "bgm");
		// Playback time is in milliseconds and clamped at zero: 12340 prints 12.34 s, and -1
		// prints 0.00 s.
		sb.AppendLine($"  music: {PlaySoundManager.GetPlayBgmName()} {PlaySoundManager.GetBpm()} BPM, block {PlaySoundManager.GetCurrentBgmBlock()} at {Mathf.Max(0, bgm.playback.GetTime()) / 1000f:F2} s, {(PlaySoundManager.IsPaused() ? "paused" : PlaySoundManager.GetBgmStatus().ToString())} | background {skinObject?.name} {scene}");
		var queue = Field<List<SquareBlock>>(Object.FindObjectOfType<WaitBlock>(), "waitBlockList");
		// Each piece prints its upper pair over its lower, q[3] q[2] / q[1] q[0]. With q[0] A,
		// q[1] B, q[2] A and q[3] a chain A, it prints "A+A/BA".
		sb.AppendLine("  next: " + string.Join("  ", queue.Select(q => Next(q[3]) + Next(q[2]) + "/" + Next(q[1]) + Next(q[0]))));
		var timeLine = Object.FindObjectOfType<TimeLine>();
		int column = Field<int>(timeLine, "gridLineNum");
		sb.AppendLine("  board (A/B landed, a/b falling, # marked, x broken, + chain, ~ shuffle; ^ time line):");
		// Rows run from the top down; each starts with its number right-aligned in four
		// characters, followed by three characters per cell.
		for (int y = loaded.Height - 1; y >= 0; y--)
		{
			var row = new StringBuilder(y.ToString().PadLeft(4) + " ");
			for (int x = 0; x < loaded.Width; x++) row.Append(CellText(loaded[x, y]));
			sb.AppendLine(row.ToString().TrimEnd());
			// The dashed line follows row Height - SKIP_ROW, so exactly the top SKIP_ROW rows lie
			// above it. Were Height 16 and SKIP_ROW 2, those would be rows 15 and 14.
			if (y == loaded.Height - Grid.SKIP_ROW) sb.AppendLine("     " + string.Concat(Enumerable.Repeat("---", loaded.Width)));
		}
		// The caret sits in the middle of its column's three characters. A column below zero, or
		// at Width and beyond, prints no caret but a note.
		sb.AppendLine("     " + string.Concat(Enumerable.Range(0, loaded.Width).Select(x => x == column ? " ^ " : "   ")).TrimEnd() + (column < 0 ? "(time line at the left edge)" : column >= loaded.Width ? "(time line past the board)" : ""));
		return sb.ToString();
	}

	/// <summary>
	/// NormalA is tested first, and a block with neither normal type prints "?".
	/// </summary>
	static string Colour(Block b) => b.HasBlockType(Block.Type.NormalA) ? "A" : b.HasBlockType(Block.Type.NormalB) ? "B" : "?";
	/// <summary>
	/// Chain and chain-combine share "+", and chain takes precedence over shuffle.
	/// </summary>
	static string Special(Block b) => b.IsChain || b.IsChainCombine ? "+" : b.IsShuffle ? "~" : "";
	static string Next(Block b) => Colour(b) + Special(b);

	static string CellText(Block b)
	{
		if (b == null) return " . ";
		var colour = Colour(b);
		if (b.EqualBlockStatus(Block.Status.Move)) colour = colour.ToLowerInvariant();
		// Selected outranks Break, which outranks the special mark. A moving NormalB chain block
		// prints " b+", a landed selected NormalA prints " A#", and an empty cell prints " . ".
		var mark = b.EqualBlockStatus(Block.Status.Selected) ? "#" : b.EqualBlockStatus(Block.Status.Break) ? "x" : Special(b);
		return " " + colour + (mark == "" ? " " : mark);
	}
}
