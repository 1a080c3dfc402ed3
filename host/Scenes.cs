// The scenes that the project's code loads by name, set up as the Unity scene files would hold them:
// the project's components, their references and their values (art is a blank placeholder).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Scenes
{
	public static void Register()
	{
		var s = SceneManager.Setups;
		s["SplashScene"] = Splash;
		s["OutGameScene"] = OutGame;
		RegisterTestScenes(s);
		OutGameUI(s);
		Result(s);
		s["Game"] = Game;
		s["UISingleSkinScene"] = SingleSkinScene;
	}

	static void Splash()
	{
		var canvas = Build.Canvas("SplashCanvas");
		var image = Build.Image(canvas, "SplashImage", null, Screen.width, Screen.height);
		var cover = Build.Image(canvas, "FadeCover", null, Screen.width, Screen.height);
		cover.color = Color.black;
		var splash = canvas.AddComponent<SplashScene>()
			.Set("spriteImage", image)
			.Set("splashSpriteList", new List<Sprite> { Sprite.Named("splash_company_logo"), Sprite.Named("splash_game_logo") })
			.Set("displayTime", 2f).Set("fadeTime", 0.5f).Set("intervalTime", 0.3f)
			.Set("fadeCover", cover);
		Build.Button(canvas, "SkipButton", splash.OnClick, Screen.width, Screen.height);
	}

	static void OutGame()
	{
		var root = new GameObject("OutGameScene");
		root.AddComponent<OutGameScene>();
		var barrier = Build.Canvas("SceneBarrier");
		barrier.GetComponent<Canvas>().sortingOrder = 90;
		barrier.AddComponent<Image>().color = Color.clear;
		OutGameManagers();
	}

	/// <summary>An additive out-game UI scene: its AddSceneTool (with the scene's staging events) on a canvas.</summary>
	static GameObject UIScene(string name, bool footer, bool header)
	{
		var canvas = Build.Canvas(name);
		canvas.AddComponent<AddSceneTool>().Set("sceanName", name).Set("useFooter", footer).Set("useHeader", header);
		return canvas;
	}
}
