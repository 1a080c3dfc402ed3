// Stand-in for the Unity engine (UnityEngine): the player loop — object registry, component lifecycle
// (Awake/OnEnable/Start/Update/LateUpdate/FixedUpdate/OnDisable/OnDestroy), coroutines, destroy at end
// of frame, Instantiate's deep copy and the serialized-field creation of Unity's loader.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using System.Reflection;

namespace UnityEngine
{
	public static class Runtime
	{
		static readonly List<GameObject> gameObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
		static int order;
		internal static int loadingDepth;
		internal static readonly List<GameObject> loadingObjects = new List<GameObject>();
		static float fixedAccumulator;

		/// <summary>Errors thrown by the game's code during a frame (Unity logs them and goes on).</summary>
		/// <summary>Called once a frame after Update, for the plug-in stand-ins that follow the engine's time.</summary>
		public static event Action FrameTick;

		public static Action<Exception> OnException = e => Console.Error.WriteLine("Exception: " + e);

		/// <summary>The objects of the loaded scenes (prefabs, which belong to no scene, are left out).</summary>
		public static IEnumerable<GameObject> LiveGameObjects() => gameObjects.Where(g => !g.destroyed && g.sceneRef.data != null).ToList();

		/// <summary>Makes an object built in code a prefab: an asset in no scene, never woken, that Instantiate copies.</summary>
		public static GameObject MakePrefab(GameObject go)
		{
			foreach (var g in Hierarchy(go).ToList()) { g.sceneRef = default; loadingObjects.Remove(g); }
			return go;
		}
		public static IEnumerable<Object> LiveObjects() => LiveGameObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => !c.destroyed && (!(c is Behaviour b) || b.enabled)).Cast<Object>().ToList();

		/// <summary>Forget every object and scene (a new start of the player, used by tests).</summary>
		public static void Reset()
		{
			foreach (var g in gameObjects.Where(g => g.sceneRef.data != null)) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
			gameObjects.Clear(); behaviours.Clear(); coroutines.Clear(); destroyQueue.Clear(); loadingObjects.Clear();
			loadingDepth = 0; fixedAccumulator = 0;
			SceneManager.Reset();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reload();
			AssetBundle.UnloadAllAssetBundles(false);
			NewStart?.Invoke();
		}

		/// <summary>A new start of the player (Reset): the plug-in stand-ins drop what lived only in the last one.</summary>
		internal static event Action NewStart;

		internal static void Register(GameObject go, bool withTransform)
		{
			gameObjects.Add(go);
			go.sceneRef = loadingDepth > 0 ? SceneManager.loadingScene : SceneManager.GetActiveScene();
			if (loadingDepth > 0) loadingObjects.Add(go);
			if (withTransform) AddComponent(go, typeof(Transform));
		}

		internal static void MoveToScene(GameObject go, Scene scene)
		{
			go.sceneRef = scene;
			foreach (Transform c in go.transform) MoveToScene(c.gameObject, scene);
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			if (c is Transform t)
			{
				var old = go.transform;
				if (old != null)
				{
					t.localPosition = old.localPosition; t.localScale = old.localScale; t.localRotation = old.localRotation;
					t.parentRef = old.parentRef;
					if (old.parentRef != null) old.parentRef.children[old.parentRef.children.IndexOf(old)] = t;
					t.children.AddRange(old.children);
					foreach (var ch in t.children) ch.parentRef = t;
					go.components.Remove(old);
					go.components.Insert(0, t);
				}
				else go.components.Add(t);
				go.transform = t;
				return t;
			}
			go.components.Add(c);
			InitSerialized(c);
			if (c is MonoBehaviour mb)
			{
				mb.order = ++order;
				behaviours.Add(mb);
				if (loadingDepth == 0 && go.activeInHierarchy) Wake(mb);
			}
			return c;
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
			if (mb.enabled && !mb.onEnableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.onEnableCalled = true; Call(mb, "OnEnable"); }
		}

		static void Sleep(MonoBehaviour mb)
		{
			if (mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
		}

		/// <summary>Awake and OnEnable of every behaviour of the objects built while a scene was set up.</summary>
		internal static void FinishLoading(IEnumerable<GameObject> objs)
		{
			foreach (var mb in objs.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).OrderBy(m => m.order).ToList())
				if (!mb.destroyed && mb.gameObject.activeInHierarchy) Wake(mb);
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (loadingDepth > 0) return;
			bool now = go.activeInHierarchy;
			if (now == wasActive) return;
			var list = Hierarchy(go).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			if (now) { foreach (var mb in list) if (!mb.destroyed && mb.gameObject.activeInHierarchy) Wake(mb); }
			else
			{
				foreach (var mb in list) Sleep(mb);
				foreach (var co in coroutines.Where(c => c.owner != null && list.Contains(c.owner)).ToList()) co.Stop();
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (loadingDepth > 0 || !(b is MonoBehaviour mb) || !b.gameObject.activeInHierarchy) return;
			if (b.enabled) Wake(mb); else Sleep(mb);
		}

		static IEnumerable<GameObject> Hierarchy(GameObject go)
		{
			yield return go;
			foreach (var c in go.transform.children.ToList()) foreach (var g in Hierarchy(c.gameObject)) yield return g;
		}

		// ---- messages ----
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			return methods[(type, name)] = m;
		}

		/// <summary>Calls a message by name whatever its access modifier, as Unity does; a returned IEnumerator is given back.</summary>
		public static object Call(object target, string name, object arg = null)
		{
			var m = FindMethod(target.GetType(), name);
			if (m == null) return null;
			try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { OnException(e.InnerException); return null; }
		}

		static void Message(MonoBehaviour mb, string name)
		{
			var r = Call(mb, name);
			if (r is IEnumerator e && !mb.destroyed) StartCoroutine(mb, e);
		}

		// ---- destroy ----
		internal static void Destroy(Object obj, float t)
		{
			if (obj is null || obj.destroyed) return;
			destroyQueue.Add((obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (var c in go.transform.children.ToList()) DestroyNow(c.gameObject);
				foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) DestroyComponent(mb);
				go.transform.parentRef?.children.Remove(go.transform);
				foreach (var c in go.components) c.destroyed = true;
				go.destroyed = true;
				gameObjects.Remove(go);
			}
			else if (obj is Component c)
			{
				// Destroying a Transform takes down its whole GameObject in this stub, unlike
				// Unity, which refuses to destroy a Transform and logs an error.
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				Sleep(mb);
				foreach (var co in coroutines.Where(x => x.owner == mb).ToList()) co.Stop();
				if (mb.awoken) Call(mb, "OnDestroy");
				behaviours.Remove(mb);
			}
			c.destroyed = true;
		}

		internal static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			go.transform.root.gameObject.sceneRef = SceneManager.dontDestroyScene;
			MoveToScene(go.transform.root.gameObject, SceneManager.dontDestroyScene);
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine(owner, routine);
			coroutines.Add(co);
			co.Step();
			return co;
		}
		internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine) { foreach (var co in coroutines.Where(c => c.owner == owner && c.root == routine).ToList()) co.Stop(); }
		internal static void StopCoroutine(Coroutine co) { co?.Stop(); }
		internal static void StopAllCoroutines(MonoBehaviour owner) { foreach (var co in coroutines.Where(c => c.owner == owner).ToList()) co.Stop(); }
		internal static void StopInvokes(MonoBehaviour owner) { foreach (var co in coroutines.Where(c => c.owner == owner && c.root.GetType().Name.Contains("InvokeLater")).ToList()) co.Stop(); }
		internal static void Forget(Coroutine co) { coroutines.Remove(co); }

		// ---- the frame ----
		/// <summary>Runs one frame: scene loads, FixedUpdate steps, Start, Update, coroutines, LateUpdate, destroys; then time advances.</summary>
		public static void Frame()
		{
			SceneManager.ProcessLoads();
			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				foreach (var mb in Running()) if (mb.started) Message(mb, "FixedUpdate");
				Time.inFixedStep = false;
			}
			foreach (var mb in Running()) if (!mb.started && Running().Contains(mb)) { mb.started = true; Message(mb, "Start"); }
			foreach (var mb in Running()) if (mb.started && IsRunning(mb)) Message(mb, "Update");
			FrameTick?.Invoke();
			foreach (var co in coroutines.ToList()) if (!co.done && co.lastFrame != Time.frameCount) co.Step();
			foreach (var t in LiveGameObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<ITicking>()).ToList()) t.Tick();
			foreach (var mb in Running()) if (mb.started && IsRunning(mb)) Message(mb, "LateUpdate");
			foreach (var d in destroyQueue.Where(d => d.time <= Time.time + 1e-6f).ToList()) { destroyQueue.Remove(d); DestroyNow(d.obj); }
			Input.EndFrame();
			Time.Advance();
		}

		static bool IsRunning(MonoBehaviour mb) => !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;
		static List<MonoBehaviour> Running() => behaviours.Where(IsRunning).OrderBy(m => m.order).ToList();

		// ---- serialized fields ----
		static bool IsSerializedField(FieldInfo f) => !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
		static bool IsPlainSerializable(Type t) => t.IsClass && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsArray && !t.IsGenericType;
		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) yield return f;
		}

		/// <summary>Like Unity's loader: plain [Serializable] class fields, lists and arrays are never null.</summary>
		public static void InitSerialized(object o, int depth = 0)
		{
			if (depth > 7) return;
			foreach (var f in Fields(o.GetType()).Where(IsSerializedField))
			{
				if (f.GetValue(o) != null) continue;
				var t = f.FieldType;
				if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(t));
				else if (IsPlainSerializable(t) && !t.IsAbstract && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				{
					var v = Activator.CreateInstance(t, true);
					InitSerialized(v, depth + 1);
					f.SetValue(o, v);
				}
			}
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
		{
			if (original is GameObject g) return CloneGameObject(g, parent, worldPositionStays);
			if (original is Component c) { var go = CloneGameObject(c.gameObject, parent, worldPositionStays); return go.components[c.gameObject.components.IndexOf(c)]; }
			var copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, new Dictionary<object, object>());
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static GameObject CloneGameObject(GameObject original, Transform parent, bool worldPositionStays)
		{
			var map = new Dictionary<object, object>();
			loadingDepth++;
			var loadingBefore = loadingObjects.Count;
			GameObject root;
			try
			{
				root = CopyHierarchy(original, map);
				foreach (var pair in map.ToList()) if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, map);
				root.name = original.name + "(Clone)";
				root.transform.SetParent(parent, worldPositionStays);
				if (parent == null) MoveToScene(root, SceneManager.GetActiveScene());
			}
			finally { loadingDepth--; }
			var created = loadingObjects.Skip(loadingBefore).ToList();
			loadingObjects.RemoveRange(loadingBefore, loadingObjects.Count - loadingBefore);
			if (loadingDepth > 0) { loadingObjects.AddRange(created); return root; }
			if (root.activeInHierarchy) FinishLoading(created);
			return root;
		}

		static GameObject CopyHierarchy(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, activeFlag = src.activeFlag };
			map[src] = go;
			foreach (var c in src.components.Where(c => !c.destroyed))
			{
				var copy = AddComponent(go, c.GetType());
				map[c] = copy;
				if (c is Transform t)
				{
					var ct = (Transform)copy;
					ct.localPosition = t.localPosition; ct.localScale = t.localScale; ct.localRotation = t.localRotation;
					if (t is RectTransform rt) { var crt = (RectTransform)ct; crt.sizeDelta = rt.sizeDelta; crt.pivot = rt.pivot; crt.anchorMin = rt.anchorMin; crt.anchorMax = rt.anchorMax; }
				}
				if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
			}
			foreach (var ch in src.transform.children.Where(c => !c.destroyed).ToList())
			{
				var cc = CopyHierarchy(ch.gameObject, map);
				cc.transform.parentRef = go.transform;
				go.transform.children.Add(cc.transform);
			}
			return go;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (var f in Fields(src.GetType()))
			{
				if (f.IsStatic || f.IsInitOnly) continue;
				// the player loop's own bookkeeping (owner, lifecycle flags) belongs to the copy, not the original
				if (f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(Behaviour) || f.DeclaringType == typeof(MonoBehaviour)) continue;
				if (!IsSerializedField(f) && f.DeclaringType.Assembly != typeof(Object).Assembly) continue;
				f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || depth > 7) return v;
			if (v is Object) return map.TryGetValue(v, out var m) ? m : v;
			// Delegates whose target lies inside the copied hierarchy are rebound to the copy in
			// this stub, unlike Unity, which does not serialize delegate fields and so does not
			// carry them over in Instantiate.
			if (v is Delegate d && d.Target is Object o && map.TryGetValue(o, out var to)) return Delegate.CreateDelegate(d.GetType(), to, d.Method);
			var t = v.GetType();
			if (t.IsArray)
			{
				var a = (Array)v;
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) nl.Add(CopyValue(x, map, depth + 1));
				return nl;
			}
			if (t.IsClass && t.IsSerializable && t != typeof(string) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType)
			{
				var n = Activator.CreateInstance(t, true);
				// Nested [Serializable] objects get every instance field that is not readonly,
				// private and [NonSerialized] ones included, unlike Unity, which copies only
				// serialized fields.
				foreach (var f in Fields(t)) if (!f.IsStatic && !f.IsInitOnly) f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
				return n;
			}
			return v;
		}
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public class WaitForEndOfFrame : YieldInstruction { }
	public class WaitForFixedUpdate : YieldInstruction { }
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}
	public sealed class WaitWhile : CustomYieldInstruction { readonly Func<bool> p; public WaitWhile(Func<bool> predicate) { p = predicate; } public override bool keepWaiting => p(); }
	public sealed class WaitUntil : CustomYieldInstruction { readonly Func<bool> p; public WaitUntil(Func<bool> predicate) { p = predicate; } public override bool keepWaiting => !p(); }
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; } = true;
		/// <summary>
		/// Progress is only 0 or 1 in this stub, unlike Unity, which reports values in between
		/// while an operation runs.
		/// </summary>
		public float progress => isDone ? 1f : 0f;
		public bool allowSceneActivation = true;
		public event Action<AsyncOperation> completed;
		internal void Complete() { isDone = true; completed?.Invoke(this); }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitOn;
		float resumeAt;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; stack.Push(routine); }
		internal void Stop() { done = true; Runtime.Forget(this); }

		bool Waiting()
		{
			switch (waitOn)
			{
				case null: return false;
				// Seconds are counted on Time.time, which advances by the fixed step and ignores
				// timeScale, so WaitForSeconds is not slowed or paused as it is in Unity.
				case WaitForSeconds _: return Time.time + 1e-6f < resumeAt;
				case Coroutine c: return !c.done;
				case AsyncOperation a: return !a.isDone;
				case CustomYieldInstruction y: return y.keepWaiting;
				// WaitForEndOfFrame and WaitForFixedUpdate match no case, so the coroutine resumes
				// at the next frame's coroutine step, unlike Unity, which resumes them at the end
				// of the same frame and after the next FixedUpdate.
				default: return waitOn is IsDoneSource s && !s.IsDone;
			}
		}

		internal int lastFrame = -1;

		internal void Step()
		{
			if (done || Waiting()) return;
			lastFrame = Time.frameCount;
			waitOn = null;
			while (stack.Count > 0)
			{
				if (owner != null && (owner.destroyed || !owner.gameObject.activeInHierarchy)) { Stop(); return; }
				var top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Runtime.OnException(e); Stop(); return; }
				if (!more) { stack.Pop(); continue; }
				var y = top.Current;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
				waitOn = y;
				if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
				return;
			}
			done = true;
			Runtime.Forget(this);
		}
	}

	/// <summary>Something a coroutine can wait on until it is done (WWW, requests).</summary>
	public interface IsDoneSource { bool IsDone { get; } }
}
