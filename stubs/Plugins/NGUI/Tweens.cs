// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenColor, TweenPosition, TweenRotation,
// TweenScale): components that advance with engine time in Update, after their delay, set their
// target each frame and, played once to the end, disable themselves and run onFinished.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Advances by scaled Time.deltaTime, where NGUI's tweens by default ignore the time scale; a
/// subclass's Begin resets the factor and duration and enables the component, and Update then
/// drives it after the delay until a Once tween ends.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float factor;
	float direction = 1f;
	bool begun;
	float startTime;

	void Update()
	{
		if (!begun)
		{
			begun = true;
			startTime = Time.time + delay;
		}
		if (Time.time + 0.0001f < startTime) return;
		factor += direction * (duration > 0f ? Time.deltaTime / duration : 1f);
		bool finished = false;
		if (style == Style.Loop)
		{
			if (factor > 1f) factor -= Mathf.Floor(factor);
		}
		else if (style == Style.PingPong)
		{
			if (factor > 1f) { factor = 2f - factor; direction = -1f; }
			else if (factor < 0f) { factor = -factor; direction = 1f; }
		}
		else if (factor >= 1f)
		{
			factor = 1f;
			finished = true;
		}
		OnUpdate(Ease(factor));
		if (!finished) return;
		enabled = false;
		EventDelegate.Execute(onFinished);
	}

	float Ease(float t)
	{
		const float halfPi = Mathf.PI * 0.5f;
		switch (method)
		{
			case Method.EaseIn: return 1f - Mathf.Sin(halfPi * (1f - t));
			case Method.EaseOut: return Mathf.Sin(halfPi * t);
			case Method.EaseInOut: return t - Mathf.Sin(t * Mathf.PI * 2f) / (Mathf.PI * 2f);
			default: return t;
		}
	}

	/// <summary>Sets the target at the eased factor (0 from, 1 to).</summary>
	protected abstract void OnUpdate(float f);

	/// <summary>The object's tween of this kind (added if missing), started over from its start.</summary>
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		// Unlike NGUI's Begin, style, delay and onFinished keep their old values instead of being
		// reset to Once, zero and empty.
		comp.factor = 0f;
		comp.direction = 1f;
		comp.begun = false;
		comp.duration = duration;
		comp.enabled = true;
		return comp;
	}
}

/// <summary>Fades the object's widget, else its panel.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;

	float value
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.alpha;
			UIPanel p = GetComponent<UIPanel>();
			return p != null ? p.alpha : 1f;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) { w.alpha = value; return; }
			UIPanel p = GetComponent<UIPanel>();
			if (p != null) p.alpha = value;
		}
	}

	protected override void OnUpdate(float f) { value = Mathf.LerpUnclamped(from, to, f); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha t = Begin<TweenAlpha>(go, duration);
		t.from = t.value;
		t.to = alpha;
		return t;
	}
}

/// <summary>Tints the object's widget.</summary>
public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;

	protected override void OnUpdate(float f)
	{
		UIWidget w = GetComponent<UIWidget>();
		// Only a widget is tinted here; NGUI's TweenColor also tints a renderer's material or a
		// light.
		if (w != null) w.color = from + (to - from) * f;
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor t = Begin<TweenColor>(go, duration);
		UIWidget w = go.GetComponent<UIWidget>();
		t.from = w != null ? w.color : Color.white;
		t.to = color;
		return t;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void OnUpdate(float f) { transform.localPosition = Vector3.LerpUnclamped(from, to, f); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition t = Begin<TweenPosition>(go, duration);
		t.from = go.transform.localPosition;
		t.to = pos;
		return t;
	}
}

public class TweenRotation : UITweener
{
	public Quaternion from = Quaternion.identity, to = Quaternion.identity;

	protected override void OnUpdate(float f) { transform.localRotation = Quaternion.SlerpUnclamped(from, to, f); }

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation t = Begin<TweenRotation>(go, duration);
		t.from = go.transform.localRotation;
		t.to = rot;
		return t;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;

	protected override void OnUpdate(float f) { transform.localScale = Vector3.LerpUnclamped(from, to, f); }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale t = Begin<TweenScale>(go, duration);
		t.from = go.transform.localScale;
		t.to = scale;
		return t;
	}
}
