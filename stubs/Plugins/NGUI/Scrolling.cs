// Stand-in for NGUI's layout and scrolling (UIGrid, UIScrollView, UIScrollBar, UIDragScrollView).
// The grid places its active children in cells; the scroll view moves its content against the
// panel's clip area (the panel moves, the clip offset moves back, so the clip stays in place).
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	/// <summary>Cells a line before the next one starts; 0 is one line.</summary>
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	void Start() { Reposition(); }

	/// <summary>Lays the active children out in hierarchy order, from the grid's origin right and down.</summary>
	public void Reposition()
	{
		int x = 0, y = 0;
		foreach (Transform t in transform)
		{
			if (!t.gameObject.activeSelf) continue;
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				y++;
			}
		}
	}
}

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }
	public enum ShowCondition { Always, OnlyIfNeeded, WhenDragging }

	public Movement movement = Movement.Horizontal;
	public ShowCondition showScrollBars = ShowCondition.OnlyIfNeeded;
	public UIScrollBar verticalScrollBar;

	/// <summary>Back to the start: the content's top-left corner at the clip area's.</summary>
	public void ResetPosition() { SetDragAmount(0f, 0f, false); }

	/// <summary>Scrolls to a fraction of the content: x 0 left to 1 right, y 0 top to 1 bottom.</summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		UIPanel panel = GetComponent<UIPanel>();
		Bounds b;
		if (panel == null || !ContentBounds(out b)) return;
		Vector2 view = panel.GetViewSize();
		Vector2 center = new Vector2(panel.baseClipRegion.x + panel.clipOffset.x, panel.baseClipRegion.y + panel.clipOffset.y);
		float hx = view.x * 0.5f, hy = view.y * 0.5f;
		float cx = b.max.x - b.min.x > view.x ? Mathf.LerpUnclamped(b.min.x + hx, b.max.x - hx, x) : b.min.x + hx;
		float cy = b.max.y - b.min.y > view.y ? Mathf.LerpUnclamped(b.max.y - hy, b.min.y + hy, y) : b.max.y - hy;
		Vector2 d = new Vector2(movement == Movement.Vertical ? 0f : cx - center.x, movement == Movement.Horizontal ? 0f : cy - center.y);
		panel.clipOffset += d;
		transform.localPosition -= new Vector3(d.x, d.y, 0f);
	}

	/// <summary>The active widgets under the view, in its local space.</summary>
	bool ContentBounds(out Bounds bounds)
	{
		bounds = new Bounds();
		bool any = false;
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
		{
			foreach (Vector3 corner in w.worldCorners)
			{
				Vector3 p = transform.InverseTransformPoint(corner);
				if (!any) bounds = new Bounds(p, Vector3.zero);
				else bounds.Encapsulate(p);
				any = true;
			}
		}
		return any;
	}
}

public class UIScrollBar : MonoBehaviour { }

/// <summary>Drags on this object scroll the named view.</summary>
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
