// Stand-in for the Unity engine (UnityEngine): Animator and Animation. Clip lengths, loops and animation events come
// from data (the prefab's controller); a clip passing an event's time sends the event's method to the GameObject.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[Serializable]
	public class AnimationEvent { public float time; public string functionName; public string stringParameter; public int intParameter; public float floatParameter; }

	public class AnimationClip : Object
	{
		public float length = 1f;
		public bool isLooping;
		public AnimationEvent[] events = new AnimationEvent[0];
	}

	/// <summary>The clips of a controller, and which state a trigger or a true bool leads to.</summary>
	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips = new AnimationClip[0];
		public Dictionary<string, string> transitions = new Dictionary<string, string>();
	}

	public struct AnimatorStateInfo
	{
		internal string stateName;
		public float length { get; internal set; }
		public float normalizedTime { get; internal set; }
		public int fullPathHash => Animator.StringToHash(stateName ?? "");
		public int shortNameHash => fullPathHash;
		public bool IsName(string name) => name == stateName;
		public bool loop { get; internal set; }
	}

	internal interface ITicking { void Tick(); }

	public class Animator : Behaviour, ITicking
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		string state;
		float stateTime;

		/// <summary>
		/// This hash differs from Unity's. A hash taken from the real engine finds no clip here.
		/// </summary>
		public static int StringToHash(string name) { unchecked { int h = 17; foreach (var ch in name) h = h * 31 + ch; return h; } }

		AnimationClip Clip(string s) => runtimeAnimatorController?.animationClips.FirstOrDefault(c => c.name == s);
		string State => state ?? runtimeAnimatorController?.animationClips.FirstOrDefault()?.name;

		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			state = stateName;
			var c = Clip(stateName);
			stateTime = (c?.length ?? 0f) * (float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
		}
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			var c = runtimeAnimatorController?.animationClips.FirstOrDefault(x => StringToHash(x.name) == stateNameHash);
			if (c != null) Play(c.name, layer, normalizedTime);
		}
		public void Stop() { speed = 0f; }
		public void Rebind() { state = null; stateTime = 0; }
		public void SetBool(string name, bool value) { parameters[name] = value; if (value) Follow(name); }
		public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
		/// <summary>
		/// The trigger is acted on at once and never stored, so ResetTrigger has nothing to clear.
		/// Unity keeps a trigger until a transition uses it.
		/// </summary>
		public void SetTrigger(string name) { Follow(name); }
		public void ResetTrigger(string name) { }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
		public void SetInteger(string name, int value) { parameters[name] = value; Follow(name + "=" + value); }
		public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
		void Follow(string key) { if (runtimeAnimatorController != null && runtimeAnimatorController.transitions.TryGetValue(key, out var s)) Play(s); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			var c = Clip(State);
			float len = c?.length ?? 1f;
			// Tick wraps a looping clip's time, so a 2 s loop at 5 s reads 0.5 here. Unity's
			// normalizedTime keeps counting loops and gives 2.5.
			return new AnimatorStateInfo { stateName = State, length = len, loop = c?.isLooping ?? false, normalizedTime = len > 0 ? stateTime / len : 1f };
		}

		void ITicking.Tick()
		{
			if (!enabled) return;
			var c = Clip(State);
			if (c == null) return;
			float before = stateTime;
			stateTime += Time.deltaTime * speed;
			foreach (var e in c.events)
			{
				var arg = e.stringParameter ?? (object)e.intParameter;
				if (e.time > before && e.time <= stateTime || (before == 0f && e.time == 0f && stateTime > 0f)) gameObject.SendMessage(e.functionName, arg);
				// a looping clip passes the event again after it wraps
				if (c.isLooping && c.length > 0 && stateTime > c.length && e.time <= stateTime - c.length) gameObject.SendMessage(e.functionName, arg);
			}
			if (c.isLooping && c.length > 0 && stateTime > c.length) stateTime -= c.length;
		}
	}

	public class Animation : Behaviour, ITicking
	{
		public AnimationClip clip;
		public bool isPlaying { get; private set; }
		float t;
		public bool Play() { isPlaying = clip != null; t = 0; return isPlaying; }
		public void Stop() { isPlaying = false; }
		void ITicking.Tick() { if (isPlaying && (t += Time.deltaTime) >= clip.length && !clip.isLooping) isPlaying = false; }
	}
}
