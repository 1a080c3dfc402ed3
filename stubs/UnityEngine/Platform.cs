// Stand-in for the Unity engine (UnityEngine): Time, Application, PlayerPrefs, Input, Screen, SystemInfo and friends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		/// <summary>The frame's step; inside FixedUpdate the fixed step, as in Unity.</summary>
		public static float deltaTime => inFixedStep ? fixedDeltaTime : Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 60f;
		internal static bool inFixedStep;
		public static float unscaledDeltaTime => deltaTime;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		/// <summary>
		/// Frame time stands in for wall-clock time in this stub, unlike Unity, where this value
		/// keeps running in real time.
		/// </summary>
		public static float realtimeSinceStartup => time;
		public static float timeSinceLevelLoad => time;
		public static float unscaledTime => time;
		internal static void Advance() { time += deltaTime; frameCount++; }
		internal static void Reset() { time = 0; frameCount = 0; }
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>Set by the host or a test (the device's writable folder).</summary>
		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "game-data");
		public static string temporaryCachePath { get; set; } = Path.Combine(Path.GetTempPath(), "game-cache");
		public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static string dataPath => AppContext.BaseDirectory;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static bool isEditor => false;
		public static bool isMobilePlatform => true;
		public static string version { get; set; } = "1.0.0";
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Japanese;
		/// <summary>The URLs opened (a web browser is not rebuilt: they are recorded and printed).</summary>
		public static readonly List<string> OpenedUrls = new List<string>();
		public static void OpenURL(string url) { OpenedUrls.Add(url); Console.WriteLine("[OpenURL] " + url); }
		public static bool QuitRequested { get; private set; }
		public static void Quit() { QuitRequested = true; Console.WriteLine("[Application.Quit]"); }
	}

	/// <summary>Kept in a file under the persistent data folder.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;
		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");
		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = File.Exists(FilePath) ? Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				}
				return values;
			}
		}
		/// <summary>
		/// Every change writes the file at once in this stub, unlike Unity, which writes to disk on
		/// Save or when the player quits.
		/// </summary>
		static void Set(string key, string v) { Values[key] = v; Save(); }
		/// <summary>Read the file again at the next use (a new start of the player).</summary>
		internal static void Reload() { values = null; }
		public static void Save() { Directory.CreateDirectory(Path.GetDirectoryName(FilePath)); File.WriteAllText(FilePath, Newtonsoft.Json.JsonConvert.SerializeObject(Values)); }
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void SetInt(string key, int value) => Set(key, value.ToString());
		public static int GetInt(string key) => GetInt(key, 0);
		/// <summary>
		/// Values are kept as untyped text, so a string that parses as a number is read back by
		/// GetInt in this stub, unlike Unity, which gives the default for a key stored as another
		/// type.
		/// </summary>
		public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
		public static void SetFloat(string key, float value) => Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : defaultValue;
		public static void SetString(string key, string value) => Set(key, value);
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) ? v : defaultValue;
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>Touches, mouse and keys are set by the host or a test for one frame.</summary>
	public static class Input
	{
		static readonly List<Touch> touchList = new List<Touch>();
		static readonly HashSet<int> mouseHeld = new HashSet<int>();
		static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; set; }
		public static Touch[] touches => touchList.ToArray();
		public static int touchCount => touchList.Count;
		public static Touch GetTouch(int index) => touchList[index];
		public static bool GetMouseButton(int button) => mouseHeld.Contains(button);
		/// <summary>
		/// Mouse presses and releases are never reported, and a pressed key counts as both down and
		/// up in the same frame while GetKey stays false, unlike Unity's per-frame key states.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => false;
		public static bool GetMouseButtonUp(int button) => false;
		public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
		public static bool GetKeyDown(KeyCode key) => keysUp.Contains(key);
		public static bool GetKey(KeyCode key) => false;
		public static bool multiTouchEnabled { get; set; }

		public static void SetTouch(Touch t) { touchList.RemoveAll(x => x.fingerId == t.fingerId); touchList.Add(t); }
		public static void SetMouseButton(int button, bool held) { if (held) mouseHeld.Add(button); else mouseHeld.Remove(button); }
		public static void PressKey(KeyCode key) { keysUp.Add(key); }
		internal static void EndFrame() { touchList.Clear(); keysUp.Clear(); }
		internal static void Reset() { touchList.Clear(); keysUp.Clear(); mouseHeld.Clear(); }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
		public static float dpi => 326f;
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class SystemInfo
	{
		public static string deviceModel => "stand-in device";
		public static string deviceUniqueIdentifier => "0000";
		public static string operatingSystem => "stand-in OS";
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
		public static void SetQualityLevel(int index) { }
	}

	public static class Caching
	{
		public static bool ready => true;
		public static bool ClearCache() => true;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void Log(object message, Object context) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine(message);
		public static void LogWarning(object message, Object context) => Console.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine(message);
		public static void LogError(object message, Object context) => Console.Error.WriteLine(message);
		public static void LogException(Exception e) => Console.Error.WriteLine(e);
		public static void LogException(Exception e, Object context) => Console.Error.WriteLine(e);
		public static void Assert(bool condition) { if (!condition) Console.Error.WriteLine("Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Console.Error.WriteLine("Assertion failed: " + message); }
	}

	/// <summary>Immediate-mode GUI: nothing is drawn; the labels are kept in Drawn (the host calls OnGUI and prints them).</summary>
	public static class GUI { public static readonly List<string> Drawn = new List<string>(); public static void Label(Rect position, string text) { Drawn.Add(text); } }
	public static class GUILayout { public class GUILayoutOption { } public static void Label(string text, params GUILayoutOption[] options) { GUI.Drawn.Add(text); } }
}
