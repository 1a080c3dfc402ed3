// The start: does Unity's part. It sets the scenes up, loads the first scene, runs frames, turns typed
// commands into touches, clicks and keys, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Everything is static; Main creates the patch server before it calls Start, so PATCH_SERVER_URL
/// is already set when the first scene is loaded.
/// </summary>
public static class Program
{
	const string Help = "commands: tap [X Y] | swipe left|right|up|down | flick down | click NAME [N] | type NAME TEXT|VALUE | back | frames N | wait SECONDS | show | server stop|start | quit";

	/// <summary>The patch server stand-in; the variable PATCH_SERVER_URL points the game's download URLs at it.</summary>
	public static PatchServer Server;

	/// <summary>
	/// Returns 2 after printing usage for an unknown option or an option missing its value, before
	/// any setup. Otherwise it returns 0 once input ends, "quit" is read or the game asks to quit.
	/// </summary>
	public static int Main(string[] args)
	{
		string data = Environment.GetEnvironmentVariable("GAME_DATA_DIR"), script = null, scene = "SplashScene";
		for (int i = 0; i < args.Length; i++)
		{
			// An option given last, such as a bare "--seed", fails the i + 1 check and lands in
			// the usage branch. --fresh and --no-server take no value and are read later through
			// args.Contains.
			if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
			else if (args[i] == "--script" && i + 1 < args.Length) script = args[++i];
			else if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
			else if (args[i] == "--seed" && i + 1 < args.Length) UnityEngine.Random.InitState(int.Parse(args[++i]));
			else if (args[i] == "--fresh" || args[i] == "--no-server") { }
			else { Console.WriteLine("usage: Host [--data FOLDER] [--fresh] [--no-server] [--script FILE] [--scene NAME] [--seed N]\n" + Help); return 2; }
		}
		data = Path.GetFullPath(data ?? Path.Combine(Path.GetTempPath(), "game-host-data"));
		if (args.Contains("--fresh") && Directory.Exists(data)) Directory.Delete(data, true);
		CriAtomSource.PrintPlays = true;
		// The server object exists even with --no-server, because its Url goes into the variable
		// and is printed below; "server start" can bring it up later.
		StartPatchServer(!args.Contains("--no-server"));
		Start(data, scene);
		Console.WriteLine("persistent data: " + data);
		Console.WriteLine("patch server: " + Server.Url + (args.Contains("--no-server") ? " (not started)" : ""));
		Console.WriteLine(Help);
		Run(1);
		var input = script != null ? new StreamReader(script) : Console.In;
		string line;
		while ((line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			// a handler's exception is logged as the frame loop logs it, and the next command is read
			try { if (line == "quit" || !Command(line)) break; }
			catch (Exception e) { Runtime.OnException(e); }
			// This is checked after each command, so a quit requested during a command's frames
			// ends the loop before the next line is read.
			if (Application.QuitRequested) break;
		}
		return 0;
	}

	/// <summary>Sets the player up as Unity would at launch: data folders, scenes, the first scene (another scene: as the editor opens it).</summary>
	public static void Start(string persistentData, string firstScene = "SplashScene")
	{
		Runtime.Reset();
		Application.persistentDataPath = persistentData;
		Application.temporaryCachePath = Path.Combine(persistentData, "cache");
		Directory.CreateDirectory(persistentData);
		Scenes.Register();
		SceneManager.sceneLoaded += (s, m) => Console.WriteLine("[scene] loaded " + s.name + (m == LoadSceneMode.Additive ? " (additive)" : ""));
		SceneManager.sceneUnloaded += s => Console.WriteLine("[scene] unloaded " + s.name);
		SceneManager.LoadScene(firstScene);
	}

	/// <summary>Chooses the patch server's port and points the game at it; starts it unless told not to.</summary>
	public static void StartPatchServer(bool start)
	{
		Server = new PatchServer();
		Environment.SetEnvironmentVariable("PATCH_SERVER_URL", Server.Url);
		if (start) Server.Start();
	}

	public static void Run(int frames) { for (int i = 0; i < frames; i++) Runtime.Frame(); }
	/// <summary>
	/// Rounds up to whole frames and always runs at least one: with a deltaTime of 0.02, "wait
	/// 0.05" runs ceil(2.5) = 3 frames and "wait 0" runs 1.
	/// </summary>
	public static void Wait(float seconds) { Run(Math.Max(1, (int)Math.Ceiling(seconds / Time.deltaTime))); }

	/// <summary>Runs one typed command; false when it is not known.</summary>
	public static bool Command(string line)
	{
		// The line splits into at most three parts, so in "type NAME TEXT" the text keeps its
		// inner spaces. Main skips empty lines, so w[0] exists; a missing argument throws, and
		// Main logs it.
		var w = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		switch (w[0])
		{
			case "frames": Run(int.Parse(w[1])); break;
			case "wait": Wait(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture)); break;
			case "tap": Tap(w.Length > 2 ? new Vector2(float.Parse(w[1]), float.Parse(w[2])) : new Vector2(Screen.width / 2f, Screen.height / 2f)); break;
			case "swipe": Drag(w[1], 150f, 0.2f); break;
			case "flick": Drag(w[1], 300f, 0.05f); break;
			// The name is taken from the line after "click ", so a name with spaces stays whole
			// and a trailing number is left for Click to read as an index.
			case "click": if (!Click(line.Substring(6).Trim())) Console.WriteLine("no active button named " + line.Substring(6).Trim()); break;
			case "type": SetText(w[1], w.Length > 2 ? w[2] : ""); break;
			case "back": Input.PressKey(KeyCode.Escape); Run(1); break;
			case "show": Console.Write(Show()); break;
			case "server": if (w.Length > 1 && w[1] == "stop") Server.Stop(); else Server.Start(); break;
			// Unknown words print the help but return true, so they do not end Main's loop.
			default: Console.WriteLine(Help); return true;
		}
		return true;
	}

	// ---- input ----
	static void Touch(TouchPhase phase, Vector2 pos, Vector2 delta)
	{
		// Finger 0 and the mouse move together. The left button is down for Began and Moved and up
		// on Ended, and every call advances one frame.
		Input.SetTouch(new Touch { fingerId = 0, phase = phase, position = pos, deltaPosition = delta, deltaTime = Time.deltaTime, tapCount = 1 });
		Input.mousePosition = pos;
		Input.SetMouseButton(0, phase != TouchPhase.Ended);
		Runtime.Frame();
	}

	public static void Tap(Vector2 pos)
	{
		// The element under the point is found before the touch frames. Its button, reached
		// through GetComponentInParent from a label or image inside it, is clicked after the
		// release frame.
		var hit = Hit(pos);
		EventSystem.PointerOverUI = hit != null;
		Touch(TouchPhase.Began, pos, Vector2.zero);
		Touch(TouchPhase.Ended, pos, Vector2.zero);
		EventSystem.PointerOverUI = false;
		var button = hit?.GetComponentInParent<Button>();
		if (button != null) { button.OnPointerClick(new PointerEventData { position = pos }); Run(1); }
	}

	/// <summary>
	/// Every drag starts at the screen's centre, and the step count is truncated but at least one.
	/// With a deltaTime of 0.02, a swipe makes 10 moves of 15 px and a flick makes 2 moves of 150
	/// px.
	/// </summary>
	static void Drag(string dir, float length, float seconds)
	{
		var d = dir == "left" ? new Vector2(-1, 0) : dir == "right" ? new Vector2(1, 0) : dir == "up" ? new Vector2(0, 1) : new Vector2(0, -1);
		var pos = new Vector2(Screen.width / 2f, Screen.height / 2f);
		int steps = Math.Max(1, (int)(seconds / Time.deltaTime));
		var target = Hit(pos);
		var handlers = target == null ? new List<MonoBehaviour>() : target.GetComponentsInParent<MonoBehaviour>().Where(m => m is IDragHandler || m is IEndDragHandler || m is IBeginDragHandler).ToList();
		EventSystem.PointerOverUI = target != null;
		Touch(TouchPhase.Began, pos, Vector2.zero);
		// OnBeginDrag follows the Began frame, each OnDrag comes just before its Moved frame, and
		// OnEndDrag comes before the Ended frame.
		foreach (var h in handlers.OfType<IBeginDragHandler>()) h.OnBeginDrag(new PointerEventData { position = pos });
		for (int i = 0; i < steps; i++)
		{
			var step = d * (length / steps); pos += step;
			foreach (var h in handlers.OfType<IDragHandler>()) h.OnDrag(new PointerEventData { position = pos, delta = step });
			Touch(TouchPhase.Moved, pos, step);
		}
		foreach (var h in handlers.OfType<IEndDragHandler>()) h.OnEndDrag(new PointerEventData { position = pos });
		Touch(TouchPhase.Ended, pos, Vector2.zero);
		EventSystem.PointerOverUI = false;
	}

	/// <summary>Clicks the topmost button, toggle or click handler of that name that a touch reaches ("NAME N": the N-th of that name on the screen).</summary>
	public static bool Click(string name)
	{
		var w = name.Split(' ');
		// A trailing number counts only when it parses to more than zero. "SkillSlot 2" looks for
		// the second "SkillSlot", while "Name 0" looks for an object named "Name 0".
		int n = w.Length > 1 && int.TryParse(w[^1], out var i) ? i : 0;
		if (n > 0) name = string.Join(" ", w[..^1]);
		// as a touch reaches it: not under a group that blocks touches, the canvas drawn on top last
		var named = Active<MonoBehaviour>().Where(x => x.name == name && (x is Selectable || x is IPointerClickHandler) && x.GetComponentsInParent<CanvasGroup>().All(cg => cg.blocksRaycasts))
			.OrderBy(x => x.GetComponentInParent<Canvas>()?.sortingOrder ?? 0).ToList();
		// OrderBy is stable, so within one sortingOrder the walk order of Visible is kept and
		// later objects count as higher. N counts from the bottom; without N the topmost is taken.
		var b = n > 0 ? named.ElementAtOrDefault(n - 1) : named.LastOrDefault();
		// A toggle is flipped through isOn rather than clicked. The result is false when nothing
		// matches or when the match is none of the three kinds.
		if (b is Toggle t) t.isOn = !t.isOn;
		else if (b is Button button) button.OnPointerClick(new PointerEventData());
		else if (b is IPointerClickHandler h) h.OnPointerClick(new PointerEventData());
		else return false;
		Run(1);
		return true;
	}

	/// <summary>
	/// Tries a slider, then a dropdown, then an input field, taking the last visible one of each,
	/// so a slider wins over a field of the same name. A slider value is read in invariant culture;
	/// a dropdown takes an option index.
	/// </summary>
	static void SetText(string name, string text)
	{
		var s = Active<Slider>().LastOrDefault(x => x.name == name);
		if (s != null) { s.value = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture); Run(1); return; }
		var d = Active<Dropdown>().LastOrDefault(x => x.name == name);
		if (d != null) { d.value = int.Parse(text); Run(1); return; }
		var f = Active<InputField>().LastOrDefault(x => x.name == name);
		if (f == null) { Console.WriteLine("no active input field, slider or dropdown named " + name); return; }
		f.text = text;
		f.onEndEdit.Invoke(text);
		Run(1);
	}

	// ---- the screen ----
	static IEnumerable<GameObject> Walk(GameObject g) { yield return g; foreach (Transform c in g.transform) foreach (var x in Walk(c.gameObject)) yield return x; }
	static IEnumerable<GameObject> Visible()
	{
		var scenes = Enumerable.Range(0, SceneManager.sceneCount).Select(SceneManager.GetSceneAt).ToList();
		// Takes the roots of every loaded scene plus the parentless DontDestroyOnLoad objects,
		// walking each parent before its children and siblings in transform order. An object
		// counts only if it is active, its nearest CanvasGroup's alpha is above zero, its x scale
		// is not zero and no mask clips it.
		return scenes.SelectMany(s => s.GetRootGameObjects()).Concat(Runtime.LiveGameObjects().Where(g => g.scene.name == "DontDestroyOnLoad" && g.transform.parent == null)).SelectMany(Walk).Where(g => g.activeInHierarchy && (g.GetComponentInParent<CanvasGroup>()?.alpha ?? 1f) > 0f && g.transform.lossyScale.x != 0f && !Clipped(g));
	}

	/// <summary>Wholly outside the rect of a mask above it (a scroll view's viewport): not seen.</summary>
	static bool Clipped(GameObject g)
	{
		if (!(g.transform is RectTransform rt)) return false;
		var (x, y, w, h) = WorldRect(rt);
		// Only masks on ancestors count, and a shared edge already clips: an element spanning x 0
		// to 100 under a mask at 100 to 200 meets x + w <= mx.
		return g.GetComponentsInParent<UIBehaviour>().Any(m => (m is Mask || m is RectMask2D) && m.gameObject != g && m.transform is RectTransform mr
			&& WorldRect(mr) is var (mx, my, mw, mh) && (x + w <= mx || mx + mw <= x || y + h <= my || my + mh <= y));
	}
	/// <summary>
	/// The bottom-left corner is the position minus size times pivot, where size is sizeDelta times
	/// lossyScale; rotation is ignored. Pivot (0.5, 0.5), position (540, 960) and size 200 x 100 at
	/// scale 1 give (440, 910, 200, 100).
	/// </summary>
	static (float x, float y, float w, float h) WorldRect(RectTransform rt)
	{
		var s = rt.lossyScale; var c = rt.position;
		float w = rt.sizeDelta.x * s.x, h = rt.sizeDelta.y * s.y;
		return (c.x - w * rt.pivot.x, c.y - h * rt.pivot.y, w, h);
	}
	/// <summary>
	/// Components that are not Behaviours have no enabled flag and always pass. The order of
	/// Visible is kept, so LastOrDefault gives the topmost.
	/// </summary>
	public static List<T> Active<T>() => Visible().SelectMany(g => g.GetComponents<T>()).Where(c => !(c is Behaviour b) || b.enabled).ToList();

	static bool Contains(RectTransform rt, Vector2 p)
	{
		var s = rt.lossyScale; var c = rt.position;
		float w = rt.sizeDelta.x * s.x, h = rt.sizeDelta.y * s.y;
		return p.x >= c.x - w * rt.pivot.x && p.x <= c.x + w * (1 - rt.pivot.x) && p.y >= c.y - h * rt.pivot.y && p.y <= c.y + h * (1 - rt.pivot.y);
	}

	/// <summary>The topmost UI element under the point that takes touches (what the EventSystem's raycast finds).</summary>
	static GameObject Hit(Vector2 p)
	{
		var list = Visible().ToList();
		// A candidate takes touches through an enabled raycast-target Graphic or any Selectable,
		// and no CanvasGroup above it may block them. Between equal sortingOrders, the later walk
		// position wins.
		return list.Where((g, i) => g.transform is RectTransform rt && Contains(rt, p)
				&& (g.GetComponent<Graphic>() is Graphic gr && gr.enabled && gr.raycastTarget || g.GetComponent<Selectable>() != null)
				&& g.GetComponentsInParent<CanvasGroup>().All(cg => cg.blocksRaycasts))
			.OrderBy(g => g.GetComponentInParent<Canvas>()?.sortingOrder ?? 0).ThenBy(g => list.IndexOf(g)).LastOrDefault();
	}

	public static string Show()
	{
		var sb = new System.Text.StringBuilder();
		var scenes = Enumerable.Range(0, SceneManager.sceneCount).Select(SceneManager.GetSceneAt).Select(s => s.name).ToList();
		sb.AppendLine("== scenes: " + string.Join(", ", scenes) + "  (time " + Time.time.ToString("F1") + "s)");
		// One object can give several lines, one per kind of component it has. The board and the
		// equalizer are left to ShowGame.
		foreach (var g in Visible().Where(g => !Scenes.Unlisted(g)))
		{
			var t = g.GetComponent<Text>();
			if (t != null && t.enabled && !string.IsNullOrEmpty(t.text)) sb.AppendLine("  " + g.name + ": " + t.text.Replace("\n", " / "));
			var i = g.GetComponent<Image>();
			// An image without a sprite is listed only when partly transparent, so opaque and
			// invisible blanks stay out: no sprite at alpha 0.5 prints "[blank alpha 0.50]".
			if (i != null && i.enabled && (i.sprite != null || i.color.a > 0f && i.color.a < 1f)) sb.AppendLine("  " + g.name + ": [" + (i.sprite?.name ?? "blank") + (i.color.a < 1f ? $" alpha {i.color.a:F2}" : "") + "]");
			var b = g.GetComponent<Button>();
			if (b != null && b.enabled) sb.AppendLine("  " + g.name + ": (button" + (b.interactable ? "" : ", off") + ")");
			var tg = g.GetComponent<Toggle>();
			if (tg != null && tg.enabled) sb.AppendLine("  " + g.name + ": (toggle " + (tg.isOn ? "on" : "off") + ")");
			var sl = g.GetComponent<Slider>();
			if (sl != null && sl.enabled) sb.AppendLine("  " + g.name + ": (slider " + sl.value + " of " + sl.maxValue + ")");
		}
		Scenes.ShowTestScenes(sb);
		sb.Append(Scenes.ShowGame());
		sb.Append(Scenes.ShowResult());
		return sb.ToString();
	}
}
