// The result and reward UI scenes as their scene files hold them. The result: the level's label, the package's
// background and logo, clear rate (solo) or round (endless), time, score and hi-score counting up, the lumi stars and
// the cleared-skin slider (animator clips whose events step them), and the avatar's EXP and level-up panel over it.
// The reward: the avatar/skin rewards sliding in one by one, then the lumi rewards' titles in rows of five.
// Neither shows the common menu (useFooter/useHeader off): the result unloads the one the game faded out, and the
// screen after the reward (mode select, single skin) loads it anew. Art is blank.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void Result(Dictionary<string, Action> s)
	{
		s["UIResultScene"] = ResultScene;
		s["UIRewardScene"] = RewardScene;
	}

	/// <summary>An animator with one clip whose events call OnAnimationEvent at the given times.</summary>
	static Animator EventClip(GameObject go, string clip, float length, params float[] times)
	{
		var animator = go.AddComponent<Animator>();
		animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = clip, length = length,
			events = times.Select(t => new AnimationEvent { time = t, functionName = "OnAnimationEvent" }).ToArray() } } };
		return animator;
	}

	static void ResultScene()
	{
		var scene = UIScene<UIResultScene>("UIResultScene", false, false);
		var root = scene.gameObject;
		var back = Build.Image(root, "BackImage", null, Screen.width, Screen.height);
		back.raycastTarget = false;
		var logo = Build.Image(root, "Logo", null, 600, 200, 0, 780);

		GameObject Level(string name, string label) { var go = Build.Node(root, name, 600, 80, 0, 640); Build.Text(go, "LevelText", label); return go; }
		scene.Set("gameLevelEasy", Level("LevelEasy", "EASY")).Set("gameLevelNormal", Level("LevelNormal", "NORMAL"))
			.Set("gameLevelHard", Level("LevelHard", "HARD")).Set("gameLevelEndless", Level("LevelEndless", "ENDLESS"));

		// solo: the clear rate and the slider over the level's skins (one step an event, the skin's picture with it)
		var solo = Build.Node(root, "SoloChallenge", Screen.width, 500, 0, 300);
		Build.Text(solo, "ClearRateLabel", "CLEAR", -200, 200);
		var percent = Build.Text(solo, "ClearRate", "", 200, 200);
		var slider = Build.Node(solo, "ClearSlider", 960, 200, 0, 0);
		var slots = Enumerable.Range(1, 8).Select(i => Build.Image(slider, "SkinSlot" + i, "Result_SkinSlot", 110, 110, -420 + (i - 1) * 120, 0).gameObject).ToArray();
		EventClip(slider, "ClearSliderAnime", 2.8f, Enumerable.Range(0, 9).Select(i => 0.3f * i).ToArray());
		var stoper = slider.AddComponent<SlideStoper>().Set("backGroundObj", slots);
		var skin = Build.Node(solo, "ResultSkin", 400, 200, 0, -180).AddComponent<ResultSkin>();
		skin.Set("skinImage", Build.Image(skin.gameObject, "SkinImage", null, 400, 200));
		// endless: the round
		var endless = Build.Node(root, "Endless", Screen.width, 500, 0, 300);
		Build.Text(endless, "RoundLabel", "ROUND", -200, 200);
		var round = Build.Text(endless, "Round", "", 200, 200);
		scene.Set("soloCharengeObject", solo).Set("endlessObject", endless).Set("backImage", back).Set("logoImage", logo);

		var view = Build.Node(root, "Description", Screen.width, 700, 0, -250).AddComponent<ResultDescriptionView>();
		var info = view.gameObject;
		Build.Text(info, "TimeLabel", "TIME", -200, 250);
		var time = Build.Text(info, "PlayTime", "", 200, 250);
		time.gameObject.AddComponent<ResultPlayTimeView>();
		Build.Text(info, "ScoreLabel", "SCORE", -200, 170);
		var score = Counter(info, "Score", 0, 170);
		Build.Text(info, "HiScoreLabel", "HI-SCORE", -200, 90);
		var hiScore = Counter(info, "HiScore", 1, 90);
		// the lumi stars: one lit an event, up to the game's lumi
		var lumi = Build.Node(info, "Lumi", 600, 100, 0, 0);
		EventClip(lumi, "StarArray", 1.8f, Enumerable.Range(0, 6).Select(i => 0.3f * i).ToArray());
		view.Set("percentNumberText", percent).Set("roundNumberText", round).Set("playTimeText", time).Set("scoreText", score).Set("highScoreText", hiScore)
			.Set("lumiCounter", lumi.AddComponent<LumiCountStoper>()).Set("slideStoper", stoper).Set("resultSkin", skin);

		// a tap anywhere but on the buttons shows the avatar's panel
		Build.Button(root, "ResultTap", scene.OnTouch, Screen.width, Screen.height);
		scene.Set("recordingObject", RecordingAndShare(root, scene.OnStopRecording, scene.OnSNSClick));
		scene.Set("avatarLevelUp", AvatarLevelUp(root));
	}

	/// <summary>A score text counting up (ScoreCounter's kind: 0 the game's score, 1 the hi-score).</summary>
	static Text Counter(GameObject parent, string name, int kind, float y)
	{
		var text = Build.Text(parent, name, "", 200, y);
		var kindType = typeof(ScoreCounter).GetNestedType("eScoreKind", BindingFlags.NonPublic);
		text.gameObject.AddComponent<ScoreCounter>().Set("ScoreKind", Enum.ToObject(kindType, kind));
		return text;
	}

	/// <summary>The replay button (shown when recording is on) and the share buttons.</summary>
	static GameObject RecordingAndShare(GameObject root, UnityEngine.Events.UnityAction replay, Action<int> share)
	{
		var recording = Build.Node(root, "Recording", 300, 100, -380, -860);
		Build.Button(recording, "ReplayButton", replay, 300, 100);
		Build.Button(root, "FacebookButton", () => share((int)SocialManager.Type.Facebook), 140, 100, 100, -860);
		Build.Button(root, "TwitterButton", () => share((int)SocialManager.Type.Twitter), 140, 100, 260, -860);
		Build.Button(root, "LineButton", () => share((int)SocialManager.Type.Line), 140, 100, 420, -860);
		return recording;
	}

	/// <summary>The avatar's panel over the result: picture, name, level, score value, EXP gauge, level-up logo and the skill slide; a tap leaves.</summary>
	static ResultAvatarLevelUp AvatarLevelUp(GameObject root)
	{
		var panel = Build.Image(root, "AvatarLevelUp", null, Screen.width, Screen.height);
		panel.color = new Color(0f, 0f, 0f, 0.8f);
		var levelUp = panel.gameObject.AddComponent<ResultAvatarLevelUp>();
		var go = panel.gameObject;
		var avatar = Build.Image(go, "AvatarImage", null, 800, 900, 0, 350);
		Text Outlined(string name, float y, out Outline outline) { var t = Build.Text(go, name, "", 0, y); outline = t.gameObject.AddComponent<Outline>(); return t; }
		var name = Outlined("AvatarName", -200, out var nameOutline);
		var level = Outlined("AvatarLevel", -280, out var levelOutline);
		var score = Outlined("AvatarScore", -360, out var scoreOutline);
		var gauge = Build.Image(go, "ExpGauge", "Result_ExpGauge", 800, 40, 0, -440);
		var logo = Build.Image(go, "LevelUpLogo", "Result_LevelUp", 600, 150, 0, -120);
		var growth = go.AddComponent<Animator>();
		growth.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "Avatargrowth_levelup", length = 1f } } };
		var slide = Build.Node(go, "SkillSlide", 900, 200, 0, -650);
		var slideAnimator = slide.AddComponent<Animator>();
		slideAnimator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "SkillSlide", length = 2f } } };
		levelUp.Set("expGauge", gauge).Set("nameText", name).Set("nameOutline", nameOutline).Set("levelText", level).Set("levelOutline", levelOutline)
			.Set("scoreText", score).Set("scoreOutline", scoreOutline).Set("levelUpImage", logo).Set("avatarGrowthAnimator", growth).Set("avatarImage", avatar)
			.Set("slideRewardObject", slide).Set("slideRewardAnimator", slideAnimator).Set("slideRewardImage", Build.Image(slide, "SkillIcon", null, 150, 150, -350, 0))
			.Set("slideRewardLevelText", Build.Text(slide, "SkillSlideTitle", "", 100, 40)).Set("slideRewardText", Build.Text(slide, "SkillSlideText", "", 100, -40));
		Build.Button(go, "AvatarTap", levelUp.OnTouch, Screen.width, Screen.height);
		return levelUp;
	}

	static void RewardScene()
	{
		var scene = UIScene<UIRewardScene>("UIRewardScene", false, false);
		var root = scene.gameObject;
		Build.Text(root, "RewardHeader", "REWARD", 0, 780);

		// an avatar or skin reward slides in from the right, and out to the left at a tap
		var image = Build.Node(root, "RewardImage", Screen.width, 1000, 0, 100);
		image.AddComponent<RectMask2D>();
		var slide = Build.Node(image, "SlideReward", 900, 1000);
		scene.Set("uiRewardImage", image.AddComponent<UIRewardImage>()).Set("slideRewardImage", slide.transform)
			.Set("rewardImage", Build.Image(slide, "RewardPicture", null, 600, 600, 0, 150)).Set("titleText", Build.Text(slide, "RewardTitle", "", 0, 400))
			.Set("unlockText", Build.Text(slide, "RewardUnlock", "", 0, -250));

		// the lumi rewards' titles, five rows sliding in one after another
		var rows = Build.Node(root, "RewardText", Screen.width, 1000, 0, 100);
		rows.AddComponent<RectMask2D>();
		var list = new List<RewardText>();
		for (int i = 0; i < 5; i++)
		{
			var row = Build.Node(rows, "RewardRow" + (i + 1), 900, 120, 0, 300 - i * 150);
			var lumi = Build.Image(row, "Lumi", "Reward_Lumi", 100, 100, -380, 0).gameObject;
			list.Add(row.AddComponent<RewardText>().Set("text", Build.Text(row, "Title", "", 50, 0)).Set("lumi", lumi));
		}
		scene.Set("uiRewardText", rows.AddComponent<UIRewardText>().Set("rewardTextList", list));
		Build.Button(root, "RewardTap", scene.OnTap, Screen.width, Screen.height);
		scene.Set("recordingObject", RecordingAndShare(root, scene.OnStopRecording, scene.OnSNSClick));
	}

	/// <summary>What the result's animators show: the lumi stars lit and the skins the slider has passed (the clips' events, counted by the stoppers).</summary>
	public static string ShowResult()
	{
		var lumi = UnityEngine.Object.FindObjectOfType<LumiCountStoper>();
		if (lumi == null) return "";
		int Count(object o) => (int)o.GetType().GetField("cnt", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
		var sb = new StringBuilder();
		sb.AppendLine($"  result: lumi stars {Math.Max(0, Count(lumi))}/5");
		var slider = UnityEngine.Object.FindObjectOfType<SlideStoper>();
		if (slider != null) sb.AppendLine($"  result: cleared skins {Math.Max(0, Count(slider))}/{GameInfomationManager.GetSkinCount(GameInfomationManager.PackageId, GameInfomationManager.GameLevel)}");
		return sb.ToString();
	}
}
