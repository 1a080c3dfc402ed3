// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are set up by code that the host registers
// under the scene's name; a load completes at the next frame as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal SceneData data;
		public string name => data?.name;
		public bool isLoaded => data != null && data.loaded;
		public bool IsValid() => data != null;
		public int buildIndex => data?.buildIndex ?? -1;
		public GameObject[] GetRootGameObjects() { var d = data; return Runtime.LiveGameObjects().Where(g => g.sceneRef.data == d && g.transform.parent == null).ToArray(); }
		public static bool operator ==(Scene a, Scene b) => a.data == b.data;
		public static bool operator !=(Scene a, Scene b) => a.data != b.data;
		public override bool Equals(object o) => o is Scene s && s == this;
		public override int GetHashCode() => data?.GetHashCode() ?? 0;
	}

	internal class SceneData { public string name; public bool loaded; public int buildIndex; }

	public static class SceneManager
	{
		/// <summary>What each scene holds: set up by the host (scene name → code that builds its objects).</summary>
		public static readonly Dictionary<string, Action> Setups = new Dictionary<string, Action>();
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;

		static readonly List<SceneData> scenes = new List<SceneData>();
		static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();
		static SceneData active;
		internal static Scene loadingScene;
		internal static Scene dontDestroyScene = new Scene { data = new SceneData { name = "DontDestroyOnLoad", loaded = true, buildIndex = -1 } };

		internal static void Reset() { scenes.Clear(); pending.Clear(); active = null; sceneLoaded = null; sceneUnloaded = null; }

		public static int sceneCount => scenes.Count;
		public static Scene GetActiveScene() => new Scene { data = active };
		public static bool SetActiveScene(Scene scene) { if (!scene.isLoaded) return false; active = scene.data; return true; }
		public static Scene GetSceneByName(string name) => new Scene { data = scenes.LastOrDefault(s => s.name == name) };
		public static Scene GetSceneAt(int index) => new Scene { data = scenes[index] };

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }
		public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			// An unregistered name throws ArgumentException here, unlike Unity, which logs an
			// error instead, and whose async call then returns null.
			if (!Setups.ContainsKey(sceneName)) throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
			var op = new AsyncOperation { isDone = false };
			pending.Add((sceneName, mode, op));
			return op;
		}

		[Obsolete("Use SceneManager.UnloadSceneAsync.")]
		public static bool UnloadScene(string sceneName) { var s = GetSceneByName(sceneName); if (!s.isLoaded) return false; Unload(s.data); return true; }
		/// <summary>
		/// The scene's objects are destroyed at once, before this returns, while Unity unloads over
		/// later frames.
		/// </summary>
		public static AsyncOperation UnloadSceneAsync(string sceneName) { var s = GetSceneByName(sceneName); if (s.isLoaded) Unload(s.data); return new AsyncOperation(); }

		static void Unload(SceneData data)
		{
			foreach (var g in Runtime.LiveGameObjects().Where(g => g.sceneRef.data == data && g.transform.parent == null).ToList()) Runtime.DestroyNow(g);
			data.loaded = false;
			scenes.Remove(data);
			if (active == data) active = scenes.LastOrDefault();
			sceneUnloaded?.Invoke(new Scene { data = data });
		}

		/// <summary>Completes the loads asked for since the last frame.</summary>
		internal static void ProcessLoads()
		{
			var batch = pending.ToList();
			pending.Clear();
			foreach (var (name, mode, op) in batch)
			{
				if (mode == LoadSceneMode.Single)
				{
					foreach (var g in Runtime.LiveGameObjects().Where(g => g.sceneRef.data != dontDestroyScene.data && g.transform.parent == null).ToList()) Runtime.DestroyNow(g);
					foreach (var s in scenes.ToList()) { s.loaded = false; sceneUnloaded?.Invoke(new Scene { data = s }); }
					scenes.Clear();
				}
				// The build index is the scene's position among the scenes loaded at that moment,
				// not its place in the build settings as in Unity.
				var data = new SceneData { name = name, loaded = true, buildIndex = scenes.Count };
				scenes.Add(data);
				if (mode == LoadSceneMode.Single || active == null) active = data;
				loadingScene = new Scene { data = data };
				Runtime.loadingDepth++;
				int before = Runtime.loadingObjects.Count;
				try { Setups[name](); }
				finally { Runtime.loadingDepth--; }
				var created = Runtime.loadingObjects.Skip(before).ToList();
				Runtime.loadingObjects.RemoveRange(before, Runtime.loadingObjects.Count - before);
				Runtime.FinishLoading(created);
				op.Complete();
				sceneLoaded?.Invoke(new Scene { data = data }, mode);
			}
		}
	}
}
