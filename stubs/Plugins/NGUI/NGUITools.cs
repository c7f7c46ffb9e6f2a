// Stand-in for NGUI's NGUITools: the helpers the game calls (sprites added under an object, the
// next free widget depth, the UI sound volume).
using UnityEngine;

public static class NGUITools
{
	/// <summary>Volume of the UI's own sounds (none are played here).</summary>
	public static float soundVolume { get; set; } = 1f;

	/// <summary>One more than the highest depth of the active widgets under the object.</summary>
	public static int CalculateNextDepth(GameObject go)
	{
		int depth = -1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>())
			depth = Mathf.Max(depth, w.depth);
		return depth + 1;
	}

	/// <summary>A new child of the object holding a sprite of the atlas, drawn above its widgets.</summary>
	public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
	{
		int depth = CalculateNextDepth(go);
		var child = new GameObject("Sprite");
		child.layer = go.layer;
		child.transform.SetParent(go.transform, false);
		UISprite sprite = child.AddComponent<UISprite>();
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		sprite.depth = depth;
		return sprite;
	}
}
