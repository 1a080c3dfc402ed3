// Stand-in for the iTween plug-in (tweening): ValueTo animates a value from "from" to "to" over "time"
// seconds of engine time (linear), sending it each frame to the target's "onupdate" method, as iTween does.
// The tween is a component on the target and removes itself when done.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	object from, to;
	float time, elapsed;
	string onUpdate;

	/// <summary>A Hashtable from name/value pairs (names are case-insensitive).</summary>
	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i].ToString().ToLowerInvariant()] = args[i + 1];
		return table;
	}

	/// <summary>Tweens a value (float, Vector2 or Vector3) and sends it to the target's "onupdate" method each frame.</summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		var tween = target.AddComponent<iTween>();
		tween.from = args["from"];
		tween.to = args["to"];
		tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.onUpdate = args["onupdate"] as string;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = time <= 0f ? 1f : Mathf.Clamp01(elapsed / time);
		if (!string.IsNullOrEmpty(onUpdate)) gameObject.SendMessage(onUpdate, Interpolate(t));
		if (t >= 1f) Destroy(this);
	}

	object Interpolate(float t)
	{
		switch (from)
		{
			case Vector2 a: return (Vector2)Vector3.Lerp(a, (Vector2)to, t);
			case Vector3 a: return Vector3.Lerp(a, (Vector3)to, t);
			default: return Mathf.Lerp(Convert.ToSingle(from), Convert.ToSingle(to), t);
		}
	}
}
