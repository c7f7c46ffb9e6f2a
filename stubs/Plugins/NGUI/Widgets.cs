// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UI2DSprite, UITexture) and the atlas
// and font assets they name. Nothing is drawn: each widget keeps its state (text, colour, alpha,
// sprite, depth, size, pivot) and its rectangle, which anchors, scroll views and colliders use.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;
	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int depth;
	public bool autoResizeBoxCollider;
	public Shader shader;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = Mathf.Max(value, 2); if (autoResizeBoxCollider) ResizeCollider(); }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = Mathf.Max(value, 2); if (autoResizeBoxCollider) ResizeCollider(); }
	}

	/// <summary>Where the pivot sits in the rectangle: (0,0) bottom-left to (1,1) top-right.</summary>
	internal Vector2 pivotOffset
	{
		get
		{
			int p = (int)pivot;
			return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
		}
	}

	/// <summary>The rectangle in local space: x, y of the bottom-left corner, then width and height.</summary>
	internal Rect localRect
	{
		get
		{
			Vector2 po = pivotOffset;
			return new Rect(-po.x * mWidth, -po.y * mHeight, mWidth, mHeight);
		}
	}

	/// <summary>Bottom-left, top-left, top-right, bottom-right, in world space.</summary>
	internal Vector3[] worldCorners
	{
		get
		{
			Rect r = localRect;
			Transform t = transform;
			return new[]
			{
				t.TransformPoint(r.xMin, r.yMin, 0f), t.TransformPoint(r.xMin, r.yMax, 0f),
				t.TransformPoint(r.xMax, r.yMax, 0f), t.TransformPoint(r.xMax, r.yMin, 0f)
			};
		}
	}

	public void ResizeCollider()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box == null) return;
		Rect r = localRect;
		box.center = new Vector3(r.center.x, r.center.y, box.center.z);
		box.size = new Vector3(r.width, r.height, box.size.z);
	}

	/// <summary>Sizes the widget to its source art, one pixel a unit.</summary>
	public virtual void MakePixelPerfect() { }

	protected void SetSize(int w, int h)
	{
		if (w <= 0 || h <= 0) return;
		width = w;
		height = h;
	}
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }

	public string text = "";
	public int fontSize = 16;
	public UIFont bitmapFont;
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
	public float fillAmount = 1f;

	public override void MakePixelPerfect()
	{
		UISpriteData sd = atlas != null ? atlas.GetSprite(spriteName) : null;
		if (sd != null) SetSize(sd.width, sd.height);
	}
}

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;

	/// <summary>Shown from the next Update on, when it replaces sprite2D; null again after that.</summary>
	public Sprite nextSprite;

	void Update()
	{
		if (nextSprite == null) return;
		sprite2D = nextSprite;
		nextSprite = null;
	}

	public override void MakePixelPerfect()
	{
		Sprite s = nextSprite != null ? nextSprite : sprite2D;
		if (s != null) SetSize(Mathf.RoundToInt(s.rect.width), Mathf.RoundToInt(s.rect.height));
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UISpriteData
{
	public string name = "";
	public int width, height;
}

/// <summary>An atlas asset: the named rectangles of one texture.</summary>
public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData sd in spriteList)
			if (sd.name == name) return sd;
		return null;
	}
}

/// <summary>A bitmap font asset; labels only keep the reference.</summary>
public class UIFont : MonoBehaviour { }
