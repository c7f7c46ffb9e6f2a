// Stand-in for NGUI's roots, panels, anchors and event camera (UIRoot, UIPanel, UIDrawCall,
// UIAnchor, UICamera). The root scales its tree so the screen is 2 world units high (as the
// orthographic UI camera sees it); panels keep depth, alpha and clip region; anchors place their
// object on a side of a widget, a clipped panel or the screen.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public enum Scaling { PixelPerfect, FixedSize }

	public static List<UIRoot> list = new List<UIRoot>();

	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	/// <summary>A screen height in the root's units (virtual pixels).</summary>
	int ActiveHeight(int height)
	{
		return scalingStyle == Scaling.FixedSize ? manualHeight : Mathf.Clamp(height, minimumHeight, maximumHeight);
	}

	/// <summary>Virtual pixels per screen pixel at the given screen height.</summary>
	public float GetPixelSizeAdjustment(int height)
	{
		height = Mathf.Max(2, height);
		return (float)ActiveHeight(height) / height;
	}

	/// <summary>The adjustment of the root above the object, 1 without one.</summary>
	public static float GetPixelSizeAdjustment(GameObject go)
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			UIRoot root = t.GetComponent<UIRoot>();
			if (root != null) return root.GetPixelSizeAdjustment(Screen.height);
		}
		return 1f;
	}

	void OnEnable()
	{
		list.Add(this);
		UpdateScale();
	}

	void OnDisable() { list.Remove(this); }

	void Update() { UpdateScale(); }

	void UpdateScale()
	{
		float s = 2f / ActiveHeight(Screen.height);
		transform.localScale = new Vector3(s, s, s);
	}
}

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None, SoftClip }
}

public class UIPanel : MonoBehaviour
{
	public int depth;
	public float alpha = 1f;
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	/// <summary>Centre x, y and size z (width), w (height) of the clip area, before clipOffset.</summary>
	public Vector4 baseClipRegion;
	public Vector2 clipOffset;

	/// <summary>The visible area: the clip size, or the screen in virtual pixels when not clipping.</summary>
	public Vector2 GetViewSize()
	{
		if (clipping != UIDrawCall.Clipping.None) return new Vector2(baseClipRegion.z, baseClipRegion.w);
		float adj = UIRoot.GetPixelSizeAdjustment(gameObject);
		return new Vector2(Screen.width * adj, Screen.height * adj);
	}

	public float width { get { return GetViewSize().x; } }
	public float height { get { return GetViewSize().y; } }

	/// <summary>The clip area's corners in world space (bottom-left, top-left, top-right, bottom-right).</summary>
	internal Vector3[] worldCorners
	{
		get
		{
			float cx = baseClipRegion.x + clipOffset.x, cy = baseClipRegion.y + clipOffset.y;
			float hx = baseClipRegion.z * 0.5f, hy = baseClipRegion.w * 0.5f;
			Transform t = transform;
			return new[]
			{
				t.TransformPoint(cx - hx, cy - hy, 0f), t.TransformPoint(cx - hx, cy + hy, 0f),
				t.TransformPoint(cx + hx, cy + hy, 0f), t.TransformPoint(cx + hx, cy - hy, 0f)
			};
		}
	}

	/// <summary>The panel that draws the object: the nearest one up the hierarchy.</summary>
	public static UIPanel Find(Transform trans)
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			UIPanel p = t.GetComponent<UIPanel>();
			if (p != null) return p;
		}
		return null;
	}
}

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Camera uiCamera;
	public GameObject container;
	public Side side = Side.Center;
	public bool runOnlyOnce = true;
	/// <summary>Offset in parts of the container's size.</summary>
	public Vector2 relativeOffset = Vector2.zero;
	/// <summary>Offset in screen pixels.</summary>
	public Vector2 pixelOffset = Vector2.zero;

	static readonly float[] sideX = { 0f, 0f, 0f, 0.5f, 1f, 1f, 1f, 0.5f, 0.5f };
	static readonly float[] sideY = { 0f, 0.5f, 1f, 1f, 1f, 0.5f, 0f, 0f, 0.5f };

	void Update()
	{
		Vector3[] c = ContainerCorners();
		if (c != null)
		{
			float fx = sideX[(int)side], fy = sideY[(int)side];
			Vector3 world = Vector3.Lerp(Vector3.Lerp(c[0], c[3], fx), Vector3.Lerp(c[1], c[2], fx), fy);
			Transform parent = transform.parent;
			Vector3 local = parent != null ? parent.InverseTransformPoint(world) : world;
			Vector3 size = parent != null ? parent.InverseTransformVector(c[2] - c[0]) : c[2] - c[0];
			float adj = UIRoot.GetPixelSizeAdjustment(gameObject);
			local.x += pixelOffset.x * adj + relativeOffset.x * size.x;
			local.y += pixelOffset.y * adj + relativeOffset.y * size.y;
			local.z = transform.localPosition.z;
			transform.localPosition = local;
		}
		if (runOnlyOnce) enabled = false;
	}

	Vector3[] ContainerCorners()
	{
		if (container != null)
		{
			UIWidget w = container.GetComponent<UIWidget>();
			if (w != null) return w.worldCorners;
			UIPanel p = container.GetComponent<UIPanel>();
			if (p != null && p.clipping != UIDrawCall.Clipping.None) return p.worldCorners;
		}
		Camera cam = uiCamera != null ? uiCamera : UICamera.mainCamera;
		if (cam == null) return null;
		return new[]
		{
			cam.ViewportToWorldPoint(new Vector3(0f, 0f, 0f)), cam.ViewportToWorldPoint(new Vector3(0f, 1f, 0f)),
			cam.ViewportToWorldPoint(new Vector3(1f, 1f, 0f)), cam.ViewportToWorldPoint(new Vector3(1f, 0f, 0f))
		};
	}
}

/// <summary>The UI's event camera. No input is read here: the statics hold the event state that
/// whoever delivers a touch (the Player, a test) sets, and the game reads.</summary>
public class UICamera : MonoBehaviour
{
	static readonly List<UICamera> list = new List<UICamera>();

	/// <summary>The camera of the current event; the first UI camera enabled until one is set.</summary>
	public static Camera currentCamera;
	public static Vector2 lastTouchPosition;
	public static GameObject hoveredObject;
	/// <summary>The object that gets the events that hit nothing.</summary>
	public static GameObject fallThrough;

	public static Camera mainCamera
	{
		get
		{
			foreach (UICamera c in list)
			{
				Camera cam = c.GetComponent<Camera>();
				if (cam != null) return cam;
			}
			return null;
		}
	}

	void OnEnable()
	{
		list.Add(this);
		if (currentCamera == null) currentCamera = GetComponent<Camera>();
	}

	void OnDisable()
	{
		list.Remove(this);
		if (currentCamera == GetComponent<Camera>()) currentCamera = null;
	}
}
