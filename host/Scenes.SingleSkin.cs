// The single-skin scene as its scene file holds it: the chosen package's background and logo, one page of skin
// jackets per package in a snapping scroll view (the page prefab holds a jacket per skin of the largest package,
// the frame on the chosen one), the chosen skin's details (jacket, name, music; unlocked: hi-score, round and
// lumi; locked: its unlock condition), the play, ranking, recording and back buttons. Art is blank.
using System.Collections.Generic;
using Mobcast.Coffee.UI;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>Jackets on a package's page: as many as the skins of the largest package.</summary>
	const int JacketsPerPage = 3;

	static void SingleSkinScene()
	{
		var scene = UIScene<UISingleSkinScene>("UISingleSkinScene", true, true);
		var root = scene.gameObject;
		var back = Build.Image(root, "BackImage", null, Screen.width, Screen.height);
		var logo = Build.Image(root, "Logo", null, 600, 160, 0, 720);
		var (_, snap) = SnapScroll(root, "SkinScroll", Screen.width, 560, 0, 200);
		var next = Build.Image(root, "NextArrow", "SingleSkin_Arrow_Next", 60, 120, 510, 280).gameObject;
		var prev = Build.Image(root, "PrevArrow", "SingleSkin_Arrow_Prev", 60, 120, -510, 280).gameObject;
		snap.onValueChanged.AddListener(scene.OnSnap);

		var view = Build.Node(root, "SkinView", 1000, 460, 0, -320);
		var on = Build.Node(view, "OnText", 600, 240, 150, -90);
		var lumi = new Image[3];
		for (int i = 0; i < lumi.Length; i++) { lumi[i] = Build.Image(on, "Lumi" + (i + 1), "SingleSkin_Lumi", 60, 60, -120 + i * 120, -80); lumi[i].enabled = false; }
		var off = Build.Node(view, "OffText", 600, 240, 150, -90);
		view.AddComponent<SingleSkinView>().Set("skinImage", Build.Image(view, "SkinJacket", null, 260, 260, -330, 20))
			.Set("skinStageName", Build.Text(view, "SkinName", "", 150, 150)).Set("soundDesc", Build.Text(view, "SoundDetail", "", 150, 90))
			.Set("highScore", Build.Text(on, "HiScore", "", 0, 80)).Set("round", Build.Text(on, "Round", "", 0, 20)).Set("lumi", lumi)
			.Set("unlockText", Build.Text(off, "UnlockCondition", "", 0, 50)).Set("onTextObject", on).Set("offTextObject", off);

		var play = Build.Button(root, "PlayButton", scene.OnPlayButton, 400, 120, 0, -640).gameObject;
		var ranking = Build.Button(root, "SkinRankingButton", scene.OnRankingButton, 200, 120, 360, -640).gameObject;
		var rec = Build.Node(root, "RecButton", 200, 120, -360, -640);
		foreach (var state in new[] { "Off", "On", "FaceCam" }) Build.Text(rec, "Rec" + state, "REC " + state.ToUpper());
		var recToggle = rec.AddComponent<CompositeToggle>();
		recToggle.onValueChanged.AddListener(scene.OnRecButton);
		Build.Button(root, "BackButton", scene.OnBackButton, 160, 80, -420, -750);

		scene.Set("selector", snap).Set("offset", (float)Screen.width).Set("singleSkinView", view.GetComponent<SingleSkinView>())
			.Set("contentPrefab", SkinPagePrefab()).Set("recButtonToggle", recToggle).Set("backImage", back).Set("logoImage", logo)
			.Set("playButtonObject", play).Set("recButtonObject", rec).Set("rankingButtonObject", ranking)
			.Set("partticle", Build.Node(root, "PlayParticle", Screen.width, Screen.height).AddComponent<ParticleSystem>())
			.Set("nextButtonObject", next).Set("prevButtonObject", prev);
	}

	/// <summary>A package's page: the jacket buttons (their back image shown for the package's skins; the jacket, and the "new" mark of an unlocked skin not yet seen) and the frame on the chosen one.</summary>
	static GameObject SkinPagePrefab()
	{
		var root = Build.Node(null, "SkinPage", Screen.width, 560);
		var jackets = new List<RectTransform>();
		for (int i = 0; i < JacketsPerPage; i++)
		{
			var slot = Build.Image(root, "Jacket" + (i + 1), "SingleSkin_JacketBack", 300, 300, -330 + i * 330, 80);
			slot.enabled = false;
			var mark = Build.Image(slot.gameObject, "New", "SingleSkin_New", 80, 80, 110, 110);
			mark.enabled = false;
			slot.gameObject.AddComponent<SingleSkin>().Set("skinImage", Build.Image(slot.gameObject, "Jacket", null, 280, 280)).Set("newImage", mark)
				.Set("button", slot.gameObject.AddComponent<Button>());
			mark.transform.SetAsLastSibling();
			jackets.Add(slot.rectTransform);
		}
		var frame = Build.Image(root, "Frame", "SingleSkin_Frame", 320, 320, -330, 80);
		root.AddComponent<SingleSkinListView>().Set("contentsTransformList", jackets).Set("frameTransform", frame.rectTransform);
		return Runtime.MakePrefab(root);
	}
}
