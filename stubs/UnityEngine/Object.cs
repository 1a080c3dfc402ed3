// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		static int nextId;
		readonly int instanceId = ++nextId;
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public int GetInstanceID() => instanceId;
		public override string ToString() => name;

		static bool IsNull(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => o is Object u ? this == u : o is null && IsNull(this);
		public override int GetHashCode() => instanceId;

		public static void Destroy(Object obj) { Runtime.Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Runtime.Destroy(obj, t); }
		public static void DestroyImmediate(Object obj) { Runtime.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target) { Runtime.DontDestroyOnLoad(target); }

		public static T Instantiate<T>(T original) where T : Object => (T)Runtime.Clone(original, null, false);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Runtime.Clone(original, parent, false);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Runtime.Clone(original, parent, worldPositionStays);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Instantiate(original, position, rotation, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			var clone = (T)Runtime.Clone(original, parent, false);
			var go = clone as GameObject ?? (clone as Component)?.gameObject;
			if (go != null) { go.transform.position = position; go.transform.rotation = rotation; }
			return clone;
		}
		public static Object Instantiate(Object original) => Runtime.Clone(original, null, false);

		/// <summary>
		/// Only live components are searched in this stub, so asking for GameObject gives null or
		/// an empty array, unlike Unity, which also finds active GameObjects.
		/// </summary>
		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => Runtime.LiveObjects().OfType<T>().ToArray();
		public static Object FindObjectOfType(Type type) => Runtime.LiveObjects().FirstOrDefault(type.IsInstanceOfType);
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string t) => go.tag == t;
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public T[] GetComponentsInParent<T>() => go.GetComponentsInParent<T>();
		public T[] GetComponentsInParent<T>(bool includeInactive) => go.GetComponentsInParent<T>(includeInactive);
		public void SendMessage(string methodName) => go.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
	}

	public class Behaviour : Component
	{
		bool enabledFlag = true;
		public bool enabled
		{
			get { return enabledFlag; }
			set { if (enabledFlag == value) return; enabledFlag = value; Runtime.EnabledChanged(this); }
		}
		public bool isActiveAndEnabled => enabledFlag && go != null && go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnableCalled;
		internal int order;

		public Coroutine StartCoroutine(IEnumerator routine) => Runtime.StartCoroutine(this, routine);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Runtime.Call(this, methodName));
		public void StopCoroutine(IEnumerator routine) => Runtime.StopCoroutine(this, routine);
		public void StopCoroutine(Coroutine routine) => Runtime.StopCoroutine(routine);
		public void StopAllCoroutines() => Runtime.StopAllCoroutines(this);
		public void Invoke(string methodName, float time) => StartCoroutine(InvokeLater(methodName, time, -1));
		public void InvokeRepeating(string methodName, float time, float repeatRate) => StartCoroutine(InvokeLater(methodName, time, repeatRate));
		public void CancelInvoke() => Runtime.StopInvokes(this);
		IEnumerator InvokeLater(string methodName, float time, float repeat)
		{
			yield return new WaitForSeconds(time);
			do { Runtime.Call(this, methodName); if (repeat >= 0) yield return new WaitForSeconds(repeat); } while (repeat >= 0);
		}
		public static void print(object message) => Console.WriteLine(message);
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// Only OnEnable is called in this stub, unlike Unity, which calls Awake before OnEnable
		/// when a ScriptableObject is created.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject, new() { var so = new T(); Runtime.InitSerialized(so); Runtime.Call(so, "OnEnable"); return so; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal Scene sceneRef;
		public Transform transform { get; internal set; }
		/// <summary>
		/// Any string is accepted in this stub, unlike Unity, which throws when a tag that is not
		/// defined in the project is assigned.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) { this.name = name; Runtime.Register(this, true); }
		public GameObject(string name, params Type[] types) : this(name) { foreach (var t in types) AddComponent(t); }
		internal GameObject(string name, bool withTransform) { this.name = name; Runtime.Register(this, withTransform); }

		public GameObject gameObject => this;
		public Scene scene => sceneRef;
		public bool activeSelf => activeFlag;
		public bool activeInHierarchy => activeFlag && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) { if (activeFlag == value) return; bool was = activeInHierarchy; activeFlag = value; Runtime.ActiveChanged(this, was); }

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) => Runtime.AddComponent(this, type);

		public T GetComponent<T>() => (T)(object)components.FirstOrDefault(c => c is T && !c.destroyed);
		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();
		public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			void Walk(GameObject g) { if (!includeInactive && !g.activeInHierarchy) return; list.AddRange(g.GetComponents<T>()); foreach (var c in g.transform.children.ToList()) Walk(c.gameObject); }
			Walk(this);
			return list.ToArray();
		}
		public T GetComponentInParent<T>() => GetComponentsInParent<T>(false).FirstOrDefault();
		public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			var list = new List<T>();
			for (var t = transform; t != null; t = t.parent) if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
			return list.ToArray();
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		/// <summary>
		/// The options are ignored, so a message with no receiver passes silently in this stub,
		/// unlike Unity, which logs an error under RequireReceiver, the option the shorter
		/// overloads pass.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			foreach (var c in components.OfType<MonoBehaviour>().ToList()) Runtime.Call(c, methodName, value);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains('/')) { var parts = name.Trim('/').Split('/'); var root = Runtime.LiveGameObjects().FirstOrDefault(g => g.name == parts[0] && g.activeInHierarchy); var t = root?.transform; for (int i = 1; t != null && i < parts.Length; i++) t = t.Find(parts[i]); return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null; }
			return Runtime.LiveGameObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		/// <summary>
		/// A tag that is not defined just gives null in this stub, unlike Unity, which throws for a
		/// tag the project does not define.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Runtime.LiveGameObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Runtime.LiveGameObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
	}
}
