// The project's test scenes, as their scene files hold them: SandBox (the base-score override, reached from home),
// BgmTest (BGM, SE, beats and spectrum panel), AssetBundleTest and CpkTest (a sprite loaded from the server into
// an image) and CloudOneceTest (CloudOnce's state). Art is blank.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Maps scene names to setup actions in the dictionary that Register passes in, so each key
	/// must match the name the scene is loaded by. CloudOneceTest gets no canvas, only a bare
	/// GameObject with its component.
	/// </summary>
	static void RegisterTestScenes(Dictionary<string, Action> s)
	{
		s["SandBoxScene"] = SandBoxScene;
		s["BgmTest"] = BgmTestScene;
		s["AssetBundleTest"] = AssetBundleTestScene;
		s["CpkTest"] = CpkTestScene;
		s["CloudOneceTest"] = () => new GameObject("CloudOneceTest").AddComponent<CloudOneceTest>();
	}

	static void SandBoxScene()
	{
		var canvas = Build.Canvas("SandBox");
		var input = Build.Node(canvas, "BaseScore", 400, 80, 0, 200).AddComponent<InputField>();
		var sandBox = canvas.AddComponent<SandBox>().Set("baseScore", input);
		// The listener is added only after the SandBox component exists, because OnInValue needs
		// that instance; its baseScore reference is already set through Set.
		input.onEndEdit.AddListener(sandBox.OnInValue);
		Build.Button(canvas, "ApplyButton", sandBox.OnApplyButton, 300, 100, -200, 0);
		Build.Button(canvas, "BackButton", sandBox.OnBackButton, 300, 100, 200, 0);
	}

	/// <summary>
	/// Every dropdown sits at x 300 and keeps the options in the given order, so an option's index
	/// equals the dropdown's value.
	/// </summary>
	static Dropdown MakeDropdown(GameObject parent, string name, IEnumerable<string> options, float y)
	{
		var d = Build.Node(parent, name, 400, 80, 300, y).AddComponent<Dropdown>();
		d.AddOptions(options.ToList());
		return d;
	}

	static void BgmTestScene()
	{
		var canvas = Build.Canvas("BgmTest");
		GameObject bgmObject = new GameObject("Bgm"), seObject = new GameObject("Se");
		var bgm = bgmObject.AddComponent<LuminesBgm>().Set("src", bgmObject.AddComponent<CriAtomSource>());
		var se = seObject.AddComponent<LuminesSe>().Set("src", seObject.AddComponent<CriAtomSource>());
		// There is one row per Beat.Type name, stepping down 100 from y 500; the third name (i =
		// 2) sits at y 300. Element i of sld, cnts and flgs belongs to the same beat.
		var beats = Enum.GetNames(typeof(Beat.Type));
		var test = canvas.AddComponent<BgmTest>().Set("bgm", bgm).Set("se", se);
		test.txtBlk = Build.Text(canvas, "Block", "", -300, 800);
		test.txtTime = Build.Text(canvas, "Time", "", -300, 720);
		test.txtBpm = Build.Text(canvas, "Bpm", "", -300, 640);
		test.sld = beats.Select((b, i) => Build.Node(canvas, "Phase" + b, 300, 40, -300, 500 - i * 100).AddComponent<Slider>()).ToArray();
		test.cnts = beats.Select((b, i) => Build.Text(canvas, "Count" + b, "", 0, 500 - i * 100)).ToArray();
		test.flgs = beats.Select((b, i) => Build.Text(canvas, "Flag" + b, "", 300, 500 - i * 100)).ToArray();
		// There are BgmTest.bands spectrum sliders, placed from x -350 in steps of 100; the fourth
		// (i = 3) is at x -50.
		test.specs = Enumerable.Range(0, BgmTest.bands).Select(i => Build.Node(canvas, "Spectrum" + i, 40, 300, -350 + i * 100, -100).AddComponent<Slider>()).ToArray();
		test.acb = MakeDropdown(canvas, "Acb", new[] { "Automations", "OutOfTheBlue" }, -350);
		// The options are the indices "0" up to the count of eInGameId names minus one, so the
		// selected text is the SE index itself. seBeats works the same way over Beat.TypeNum.
		test.seIds = MakeDropdown(canvas, "SeId", Enumerable.Range(0, Enum.GetNames(typeof(SeType.eInGameId)).Length).Select(i => i.ToString()), -450);
		test.seBeats = MakeDropdown(canvas, "SeBeat", Enumerable.Range(0, Beat.TypeNum).Select(i => i.ToString()), -550);
		Build.Button(canvas, "PlayButton", test.OnPlay, 200, 80, -400, -700);
		Build.Button(canvas, "StopButton", test.OnStop, 200, 80, -150, -700);
		Build.Button(canvas, "NextBlockButton", test.OnNextBlock, 200, 80, 100, -700);
		Build.Button(canvas, "PlaySeButton", test.OnPlaySe, 200, 80, -150, -800);
		Build.Button(canvas, "PlaySeOnBeatButton", test.OnPlaySeCallback, 200, 80, 100, -800);
	}

	static void AssetBundleTestScene()
	{
		var canvas = Build.Canvas("AssetBundleTest");
		var test = canvas.AddComponent<AssetBundleTest>();
		test.image = Build.Image(canvas, "Image", null, 720, 960, 0, 200);
		Build.Button(canvas, "LoadImageButton", test.OnLoadImage, 300, 100, -200, -600);
		Build.Button(canvas, "LoadImage2Button", test.OnLoadImage2, 300, 100, 200, -600);
	}

	static void CpkTestScene()
	{
		var canvas = Build.Canvas("CpkTest");
		var test = canvas.AddComponent<CpkTest>();
		test.image = Build.Image(canvas, "Image", null, 720, 960, 0, 200);
		Build.Button(canvas, "InstallButton", test.OnClickInstallButton, 300, 100, 0, -600);
	}

	/// <summary>What the test scenes show beyond texts, buttons and sliders: the OnGUI labels of the screen, the sandbox's
	/// input, the BGM panel's choices, the size of CpkTest's sprite (made in code, it has no name).</summary>
	public static void ShowTestScenes(StringBuilder sb)
	{
		foreach (var mb in Program.Active<MonoBehaviour>())
		{
			// GUI.Drawn is cleared before each OnGUI call so every reported label belongs to that
			// behaviour alone; without the clear, the labels of earlier behaviours would be
			// reported again.
			GUI.Drawn.Clear();
			Runtime.Call(mb, "OnGUI");
			foreach (var label in GUI.Drawn) sb.AppendLine("  " + mb.name + " (OnGUI): " + label);
		}
		// Only input fields in SandBoxScene are reported. The brackets make an empty text show as
		// [].
		foreach (var f in Program.Active<InputField>().Where(f => f.gameObject.scene.name == "SandBoxScene")) sb.AppendLine("  " + f.name + ": [" + f.text + "]");
		foreach (var t in Program.Active<BgmTest>())
			sb.AppendLine("  choices: " + string.Join(", ", new[] { t.acb, t.seIds, t.seBeats }.Select(d => d.name + " " + d.options[d.value].text)));
		// Images without a sprite are skipped. The size is reported instead of a name because a
		// sprite made in code has none.
		foreach (var i in Program.Active<CpkTest>().Select(x => x.image).Where(i => i.sprite != null))
			sb.AppendLine("  " + i.name + ": sprite made from the cpk's image, " + i.sprite.rect.width + "x" + i.sprite.rect.height);
	}
}
