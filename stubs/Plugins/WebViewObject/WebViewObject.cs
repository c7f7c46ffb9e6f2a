// Stand-in for WebViewObject, the native web view component. Nothing is drawn: it keeps what the
// game sets (callback, margins, visibility) and the pages it was sent to, and runs the one script
// the game sends, "history.back();", on that history.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	readonly List<string> history = new List<string>();

	public Action<string> callback { get; private set; }
	public bool visible { get; private set; }
	public (int left, int top, int right, int bottom) margins { get; private set; }
	/// <summary>The page shown, null before the first LoadURL.</summary>
	public string url { get { return history.Count > 0 ? history[history.Count - 1] : null; } }

	public void Init(Action<string> cb) { callback = cb; }
	public void LoadURL(string url) { history.Add(url); }
	public void SetVisibility(bool v) { visible = v; }
	public void SetMargins(int left, int top, int right, int bottom) { margins = (left, top, right, bottom); }

	public void EvaluateJS(string js)
	{
		if (js.Trim() == "history.back();" && history.Count > 1) history.RemoveAt(history.Count - 1);
	}
}
