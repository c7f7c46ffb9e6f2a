// Stand-in for iTween: each call adds an iTween component to the target that moves, scales,
// rotates, fades or counts a value over engine time in Update (after its delay, with the easing
// asked for), then removes itself. The callbacks onstart, onupdate and oncomplete go out as
// SendMessage to their "...target" object (the tweened one if unset), with their "...params".
// Keys of the argument table are read without regard to case, as iTween reads them.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInQuart, easeOutExpo, easeOutCirc, easeInBack, spring }

	string kind;	// move, scale, rotate, fade, value
	string method;	// to, from, add
	Hashtable args;
	float time, delay, clock;
	EaseType ease;
	bool isLocal, begun, paused, stopped;
	Vector3 from, to, applied;
	Vector3[] path;
	float fromValue, toValue;
	Renderer[] renderers;

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		for (int i = 0; i < args.Length - 1; i += 2) table.Add(args[i], args[i + 1]);
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
	public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, "move", "from"); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", "to"); }
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, "rotate", "add"); }
	/// <summary>Fades the alpha of the renderers' colours under the object ("alpha" or "amount").</summary>
	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, "fade", "to"); }
	/// <summary>Counts "from" to "to", sending each value to the onupdate method.</summary>
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", "to"); }

	public static void Stop(GameObject target) { Stop(target, null); }

	/// <summary>Stops the object's tweens of the kind ("move", "scale", ...), all of them for null.</summary>
	public static void Stop(GameObject target, string type)
	{
		foreach (iTween t in target.GetComponents<iTween>())
		{
			if (type != null && t.kind != type.ToLowerInvariant()) continue;
			t.stopped = true;
			Destroy(t);
		}
	}

	public static void Pause(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.paused = true;
	}

	public static void Resume(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.paused = false;
	}

	static void Launch(GameObject target, Hashtable source, string kind, string method)
	{
		var args = new Hashtable();
		foreach (DictionaryEntry e in source)
			args[e.Key is string ? ((string)e.Key).ToLowerInvariant() : e.Key] = e.Value;
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.method = method;
		t.args = args;
		t.time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
		t.delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		t.ease = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
		t.isLocal = args.Contains("islocal") && (bool)args["islocal"];
	}

	void Update()
	{
		if (stopped || paused || args == null) return;
		clock += Time.deltaTime;
		if (clock + 0.0001f < delay) return;
		if (!begun)
		{
			begun = true;
			Prepare();
			Callback("onstart", null);
		}
		float p = time > 0f ? Mathf.Clamp01((clock - delay) / time) : 1f;
		float e = Ease(ease, p);
		Apply(e);
		Callback("onupdate", kind == "value" ? (object)Mathf.LerpUnclamped(fromValue, toValue, e) : null);
		if (p < 1f) return;
		stopped = true;
		Callback("oncomplete", null);
		Destroy(this);
	}

	/// <summary>Reads the start and end values when the tween begins (after its delay).</summary>
	void Prepare()
	{
		Transform tr = transform;
		switch (kind)
		{
			case "move":
				from = isLocal ? tr.localPosition : tr.position;
				to = Target(from, "position");
				if (args.Contains("path"))
				{
					Vector3[] nodes = (Vector3[])args["path"];
					path = new Vector3[nodes.Length + 1];
					path[0] = from;
					nodes.CopyTo(path, 1);
					to = path[path.Length - 1];
				}
				if (method == "from")
				{
					Vector3 swap = from;
					from = to;
					to = swap;
				}
				if (args.Contains("speed")) time = PathLength() / Convert.ToSingle(args["speed"]);
				break;
			case "scale":
				from = tr.localScale;
				to = Target(from, "scale");
				break;
			case "rotate":
				if (method == "add")
				{
					to = Target(Vector3.zero, "amount");
					break;
				}
				from = isLocal ? tr.localEulerAngles : tr.eulerAngles;
				to = Target(from, "rotation");
				// each angle turns the short way round
				to = new Vector3(from.x + Mathf.DeltaAngle(from.x, to.x), from.y + Mathf.DeltaAngle(from.y, to.y), from.z + Mathf.DeltaAngle(from.z, to.z));
				break;
			case "fade":
				renderers = GetComponentsInChildren<Renderer>();
				fromValue = renderers.Length > 0 ? renderers[0].material.color.a : 1f;
				toValue = Convert.ToSingle(args.Contains("alpha") ? args["alpha"] : args["amount"]);
				break;
			case "value":
				fromValue = Convert.ToSingle(args["from"]);
				toValue = Convert.ToSingle(args["to"]);
				break;
		}
	}

	/// <summary>The end point: a whole vector under the key, else x, y, z over the start.</summary>
	Vector3 Target(Vector3 start, string key)
	{
		if (args.Contains(key))
		{
			object v = args[key];
			return v is Transform ? (isLocal ? ((Transform)v).localPosition : ((Transform)v).position) : (Vector3)v;
		}
		Vector3 r = start;
		if (args.Contains("x")) r.x = Convert.ToSingle(args["x"]);
		if (args.Contains("y")) r.y = Convert.ToSingle(args["y"]);
		if (args.Contains("z")) r.z = Convert.ToSingle(args["z"]);
		return r;
	}

	float PathLength()
	{
		if (path == null) return Vector3.Distance(from, to);
		float len = 0f;
		for (int i = 1; i < path.Length; i++) len += Vector3.Distance(path[i - 1], path[i]);
		return len;
	}

	void Apply(float e)
	{
		Transform tr = transform;
		switch (kind)
		{
			case "move":
				Vector3 pos = path != null ? PointOnPath(e) : Vector3.LerpUnclamped(from, to, e);
				if (isLocal) tr.localPosition = pos; else tr.position = pos;
				break;
			case "scale":
				tr.localScale = Vector3.LerpUnclamped(from, to, e);
				break;
			case "rotate":
				if (method == "add")
				{
					Vector3 now = to * e;
					tr.Rotate(now - applied, Space.Self);
					applied = now;
					break;
				}
				Vector3 angles = Vector3.LerpUnclamped(from, to, e);
				if (isLocal) tr.localEulerAngles = angles; else tr.eulerAngles = angles;
				break;
			case "fade":
				float a = Mathf.LerpUnclamped(fromValue, toValue, e);
				foreach (Renderer r in renderers)
				{
					if (r == null) continue;
					Color c = r.material.color;
					c.a = a;
					r.material.color = c;
				}
				break;
		}
	}

	/// <summary>A point of the Catmull-Rom curve through the path's nodes, t 0 to 1 along it.</summary>
	Vector3 PointOnPath(float t)
	{
		int sections = path.Length - 1;
		if (sections < 1) return path[0];
		int i = Mathf.Min(Mathf.FloorToInt(Mathf.Clamp01(t) * sections), sections - 1);
		float u = t * sections - i;
		Vector3 p0 = path[Mathf.Max(i - 1, 0)], p1 = path[i], p2 = path[i + 1], p3 = path[Mathf.Min(i + 2, sections)];
		return 0.5f * ((2f * p1) + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
	}

	void Callback(string key, object value)
	{
		string name = args[key] as string;
		if (string.IsNullOrEmpty(name)) return;
		GameObject target = args[key + "target"] as GameObject;
		if (ReferenceEquals(target, null)) target = gameObject;
		object param = args.Contains(key + "params") ? args[key + "params"] : value;
		target.SendMessage(name, param, SendMessageOptions.DontRequireReceiver);
	}

	static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: return 1f - Mathf.Pow(1f - t, 3f);
			case EaseType.easeInQuart: return t * t * t * t;
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeOutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
			case EaseType.easeInBack: return t * t * (2.70158f * t - 1.70158f);
			case EaseType.spring:
				// overshoots and settles at 1
				return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
			default: return t;
		}
	}
}
