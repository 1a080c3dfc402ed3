// Stand-in for the Unity engine (UnityEngine): Resources, AssetBundle and WWW, reading assets in the plainest form.
// An asset is JSON: a serialized object's fields by name ("$type" names the class when the caller's type is a base),
// a sprite placeholder ({} or a name), an atlas (a list of sprite names) or a prefab
// ({"name", "active", "components": [{"$type", fields…}], "children": […], "clips": […], "transitions": {…}}).
// A bundle (.lab) is one JSON object whose keys are the asset names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class AssetData
	{
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		public static Type FindType(string name)
		{
			if (types.TryGetValue(name, out var t)) return t;
			t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(x => x != null)
				?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); } }).FirstOrDefault(x => x.FullName == name || x.Name == name);
			return types[name] = t;
		}

		/// <summary>Reads one asset of the wanted type; <paramref name="resolve"/> finds other assets by name for references.</summary>
		public static object Read(JToken token, Type type, string name, Func<string, Type, object> resolve)
		{
			if (token == null || token.Type == JTokenType.Null) return null;
			if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Texture))
			{
				var n = token.Type == JTokenType.String ? (string)token : (string)token["name"] ?? name;
				var s = Sprite.Named(n);
				return type == typeof(Sprite) ? (object)s : s.texture;
			}
			if (type == typeof(GameObject)) return ReadPrefab((JObject)token, resolve);
			if (type == typeof(TextAsset)) return new TextAsset { name = name, text = token.Type == JTokenType.String ? (string)token : token.ToString() };
			if (token is JObject o && o["$type"] != null) type = FindType((string)o["$type"]) ?? type;
			if (typeof(Object).IsAssignableFrom(type) && token.Type == JTokenType.String) return resolve?.Invoke((string)token, type);
			var obj = (Object)Activator.CreateInstance(type, true);
			obj.name = name;
			Runtime.InitSerialized(obj);
			Populate(obj, (JObject)token, resolve);
			if (obj is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
			if (obj is ScriptableObject) Runtime.Call(obj, "OnEnable");
			return obj;
		}

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) yield return f;
		}

		public static void Populate(object target, JObject o, Func<string, Type, object> resolve)
		{
			foreach (var p in o.Properties())
			{
				if (p.Name.StartsWith("$")) continue;
				var f = Fields(target.GetType()).FirstOrDefault(x => x.Name == p.Name && !x.IsStatic);
				if (f != null) { f.SetValue(target, Value(p.Value, f.FieldType, resolve)); continue; }
				var prop = target.GetType().GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (prop != null && prop.CanWrite) prop.SetValue(target, Value(p.Value, prop.PropertyType, resolve));
			}
		}

		public static object Value(JToken v, Type t, Func<string, Type, object> resolve)
		{
			if (v.Type == JTokenType.Null) return null;
			if (typeof(Object).IsAssignableFrom(t))
			{
				if (v.Type == JTokenType.String) return resolve?.Invoke((string)v, t) ?? (t == typeof(Sprite) ? Sprite.Named((string)v) : null);
				return Read(v, t, (string)v["name"] ?? "", resolve);
			}
			if (t.IsEnum) return v.Type == JTokenType.String ? Enum.Parse(t, (string)v) : Enum.ToObject(t, (int)v);
			if (t.IsArray)
			{
				var items = ((JArray)v).Select(x => Value(x, t.GetElementType(), resolve)).ToArray();
				var a = Array.CreateInstance(t.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++) a.SetValue(items[i], i);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(t);
				foreach (var x in (JArray)v) l.Add(Value(x, t.GetGenericArguments()[0], resolve));
				return l;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return v.ToObject(t);
			if (t == typeof(Vector2)) return new Vector2((float)v["x"], (float)v["y"]);
			if (t == typeof(Vector3)) return new Vector3((float)v["x"], (float)v["y"], (float?)v["z"] ?? 0f);
			if (t == typeof(Color)) return new Color((float)v["r"], (float)v["g"], (float)v["b"], (float?)v["a"] ?? 1f);
			if (t == typeof(Color32)) return new Color32((byte)v["r"], (byte)v["g"], (byte)v["b"], (byte?)v["a"] ?? 255);
			if ((t.IsClass || (t.IsValueType && !t.IsPrimitive)) && v is JObject o && t != typeof(string) && t != typeof(decimal) && t != typeof(DateTime))
			{
				var x = t.IsClass && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null ? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);
				if (t.IsClass) Runtime.InitSerialized(x);
				Populate(x, o, resolve);
				return x;
			}
			return v.ToObject(t);
		}

		/// <summary>Builds a prefab: an inactive-in-no-scene template that Instantiate copies.</summary>
		public static GameObject ReadPrefab(JObject o, Func<string, Type, object> resolve)
		{
			Runtime.loadingDepth++;
			try { return Runtime.MakePrefab(Build(o, null, resolve)); }
			finally { Runtime.loadingDepth--; }
		}

		static GameObject Build(JObject o, Transform parent, Func<string, Type, object> resolve)
		{
			var go = new GameObject((string)o["name"] ?? "GameObject");
			if (o["rect"] != null) go.AddComponent<RectTransform>();
			go.transform.SetParent(parent, false);
			go.activeFlag = (bool?)o["active"] ?? true;
			foreach (var ch in (o["children"] as JArray ?? new JArray()).OfType<JObject>()) Build(ch, go.transform, resolve);
			var pending = new List<(Component, JObject)>();
			foreach (var c in (o["components"] as JArray ?? new JArray()).OfType<JObject>())
			{
				var type = FindType((string)c["$type"]) ?? throw new Exception("unknown component type " + c["$type"]);
				var comp = typeof(Transform).IsAssignableFrom(type) ? go.AddComponent(type) : go.GetComponent(type) != null && type == typeof(RectTransform) ? go.GetComponent(type) : go.AddComponent(type);
				pending.Add((comp, c));
			}
			Func<string, Type, object> local = (n, t) =>
			{
				if (typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject))
				{
					var target = n == "." ? go.transform : go.transform.Find(n);
					if (target != null) return t == typeof(GameObject) ? target.gameObject : (object)target.GetComponent(t);
				}
				return resolve?.Invoke(n, t);
			};
			foreach (var (comp, c) in pending)
			{
				Populate(comp, c, local);
				if (comp is Animator an && c["clips"] is JArray clips)
				{
					an.runtimeAnimatorController = new RuntimeAnimatorController
					{
						animationClips = clips.Select(x => (AnimationClip)Read(x, typeof(AnimationClip), (string)x["name"], null)).ToArray(),
						transitions = c["transitions"]?.ToObject<Dictionary<string, string>>() ?? new Dictionary<string, string>()
					};
				}
			}
			return go;
		}
	}

	public class ResourceRequest : AsyncOperation { public Object asset { get; internal set; } }

	/// <summary>Reads JSON files under Resources/ next to the program.</summary>
	public static class Resources
	{
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
		static JToken Token(string path) { var f = Path.Combine(Root, path + ".json"); return File.Exists(f) ? JToken.Parse(File.ReadAllText(f)) : null; }
		public static Object Load(string path) => Load(path, typeof(Object));
		public static Object Load(string path, Type type)
		{
			var tok = Token(path);
			if (tok == null) return null;
			if (type == typeof(Object)) type = tok is JObject o && o["$type"] != null ? AssetData.FindType((string)o["$type"]) : tok is JObject p && p["components"] != null ? typeof(GameObject) : typeof(TextAsset);
			return (Object)AssetData.Read(tok, type, Path.GetFileName(path), null);
		}
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static T[] LoadAll<T>(string path) where T : Object
		{
			var tok = Token(path);
			if (tok is JArray a) return a.Select(x => (T)AssetData.Read(x, typeof(T), (string)x, null)).ToArray();
			if (tok != null) return new[] { (T)AssetData.Read(tok, typeof(T), Path.GetFileName(path), null) };
			var dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new T[0];
			return Directory.GetFiles(dir, "*.json").Select(f => Load<T>(Path.Combine(path, Path.GetFileNameWithoutExtension(f)))).Where(x => x != null).ToArray();
		}
		/// <summary>
		/// The asset is loaded before the request is returned. Unity loads it in the background.
		/// </summary>
		public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest { asset = Load<T>(path) };
		public static ResourceRequest LoadAsync(string path) => new ResourceRequest { asset = Load(path) };
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
		/// <summary>
		/// These do nothing here. Unity frees the memory of the assets.
		/// </summary>
		public static void UnloadAsset(Object asset) { }
	}

	public class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }
	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset => allAssets.FirstOrDefault();
		public Object[] allAssets { get; internal set; } = new Object[0];
	}

	public class AssetBundleManifest : Object
	{
		public string[] bundles = new string[0];
		public string[] GetAllAssetBundles() => bundles;
	}

	/// <summary>A bundle file (.lab): one JSON object whose keys are the asset names.</summary>
	public class AssetBundle : Object
	{
		static readonly List<AssetBundle> loaded = new List<AssetBundle>();
		JObject assets;
		readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static AssetBundle LoadFromFile(string path)
		{
			if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
			return LoadFromMemory(File.ReadAllBytes(path), Path.GetFileName(path));
		}
		public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
		public static AssetBundle LoadFromMemory(byte[] data) => LoadFromMemory(data, "memory");
		internal static AssetBundle LoadFromMemory(byte[] data, string name)
		{
			// Two bundles clash here when their names match. A file's bundle is named after the
			// file, and every LoadFromMemory(byte[]) is named "memory". So a second in-memory load
			// fails until the first is unloaded, whatever the bytes hold. Unity refuses only a
			// bundle whose files are already loaded.
			if (loaded.Any(b => b.name == name)) { Debug.LogError("The AssetBundle '" + name + "' can't be loaded because another AssetBundle with the same files is already loaded."); return null; }
			var b = new AssetBundle { name = name, assets = JObject.Parse(System.Text.Encoding.UTF8.GetString(data)) };
			loaded.Add(b);
			return b;
		}

		JToken Find(string n) => assets[n] ?? assets[Path.GetFileNameWithoutExtension(n)] ?? assets.Properties().FirstOrDefault(p => string.Equals(p.Name, n, StringComparison.OrdinalIgnoreCase) || string.Equals(Path.GetFileNameWithoutExtension(p.Name), n, StringComparison.OrdinalIgnoreCase))?.Value;

		object Resolve(string n, Type t)
		{
			if (cache.TryGetValue(n + "|" + t.Name, out var o)) return o;
			var tok = Find(n);
			if (tok == null) return null;
			return cache[n + "|" + t.Name] = (Object)AssetData.Read(tok, t, n, Resolve);
		}

		public string[] GetAllAssetNames() => assets.Properties().Select(p => p.Name.ToLowerInvariant()).ToArray();
		public bool Contains(string n) => Find(n) != null;
		public T LoadAsset<T>(string n) where T : Object => LoadAsset(n, typeof(T)) as T;
		public Object LoadAsset(string n) => LoadAsset(n, typeof(Object));
		public Object LoadAsset(string n, Type t)
		{
			var tok = Find(n);
			if (tok == null) return null;
			if (t == typeof(Object)) t = tok is JObject o && o["components"] != null ? typeof(GameObject) : tok is JObject j && j["$type"] != null ? AssetData.FindType((string)j["$type"]) : typeof(TextAsset);
			return (Object)Resolve(n, t);
		}
		public AssetBundleRequest LoadAssetAsync<T>(string n) where T : Object { var a = LoadAsset<T>(n); return new AssetBundleRequest { allAssets = a == null ? new Object[0] : new Object[] { a } }; }
		public T[] LoadAssetWithSubAssets<T>(string n) where T : Object
		{
			var tok = Find(n);
			if (tok is JArray a) return a.Select(x => (T)AssetData.Read(x, typeof(T), (string)x, Resolve)).ToArray();
			var one = LoadAsset<T>(n);
			return one == null ? new T[0] : new[] { one };
		}
		public AssetBundleRequest LoadAssetWithSubAssetsAsync<T>(string n) where T : Object => new AssetBundleRequest { allAssets = LoadAssetWithSubAssets<T>(n) };
		/// <summary>
		/// The bundle is only forgotten, so its name can be loaded again. The argument is ignored
		/// and assets already loaded stay alive, whereas Unity destroys them when the argument is
		/// true.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { loaded.Remove(this); }
		public static void UnloadAllAssetBundles(bool unloadAllObjects) { loaded.Clear(); }
	}

	/// <summary>A real HTTP GET (HttpClient); done from the next frame on, once the answer has come (the frame waits for it).</summary>
	public class WWW : IDisposable, IEnumerator, IsDoneSource
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		readonly int frame = Time.frameCount;
		public string url { get; }
		public byte[] bytes { get; private set; } = new byte[0];
		public string error { get; private set; }
		public WWW(string url)
		{
			this.url = url;
			task = Task.Run(async () =>
			{
				try
				{
					var r = await client.GetAsync(url);
					if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
					else bytes = await r.Content.ReadAsByteArrayAsync();
				}
				catch (Exception e) { error = e.InnerException?.Message ?? e.Message; }
			});
		}
		public bool isDone => Time.frameCount > frame && task.Wait(TimeSpan.FromSeconds(31));
		bool IsDoneSource.IsDone => isDone;
		/// <summary>
		/// Progress jumps from 0 to 1. Unity reports the fraction downloaded.
		/// </summary>
		public float progress => isDone ? 1f : 0f;
		public int bytesDownloaded => bytes.Length;
		public string text => System.Text.Encoding.UTF8.GetString(bytes);
		AssetBundle bundle;
		/// <summary>The bundle of the answer, loaded once and named after the URL's file (each bundle file has its own name).</summary>
		public AssetBundle assetBundle => bundle ?? (bundle = isDone && error == null ? AssetBundle.LoadFromMemory(bytes, Path.GetFileName(new Uri(url).AbsolutePath)) : null);
		/// <summary>
		/// A new blank 1×1 texture is returned on every read, and the downloaded bytes are ignored.
		/// Unity decodes the image data.
		/// </summary>
		public Texture2D texture => new Texture2D(1, 1);
		public void Dispose() { }
		object IEnumerator.Current => null;
		bool IEnumerator.MoveNext() => !isDone;
		void IEnumerator.Reset() { }
	}
}
