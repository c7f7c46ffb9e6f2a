/*
 * Converts the program's anchor values into NGUI pivots and positions. It also shifts a position
 * so that a box of the given size sits on the requested anchor instead of its centre. The pixel
 * variants and the meter variants differ only by the 0.01 factor the meter ones apply.
 */
using UnityEngine;

public class GraphicsUtils {
	/// <summary>
	/// The nine placed anchors map one-to-one onto NGUI pivots; None and any other value fall back
	/// to Center.
	/// </summary>
	public static UIWidget.Pivot convertAnchorToPivot(GraphicsDefine.Anchor anchor)
	{
		switch (anchor) {
		case GraphicsDefine.Anchor.BottomLeft:
			return UIWidget.Pivot.BottomLeft;
		case GraphicsDefine.Anchor.CenterLeft:
			return UIWidget.Pivot.Left;
		case GraphicsDefine.Anchor.TopLeft:
			return UIWidget.Pivot.TopLeft;
		case GraphicsDefine.Anchor.BottomCenter:
			return UIWidget.Pivot.Bottom;
		case GraphicsDefine.Anchor.Center:
			return UIWidget.Pivot.Center;
		case GraphicsDefine.Anchor.TopCenter:
			return UIWidget.Pivot.Top;
		case GraphicsDefine.Anchor.BottomRight:
			return UIWidget.Pivot.BottomRight;
		case GraphicsDefine.Anchor.CenterRight:
			return UIWidget.Pivot.Right;
		case GraphicsDefine.Anchor.TopRight:
			return UIWidget.Pivot.TopRight;
		default:
			return UIWidget.Pivot.Center;
		}
	}

	public static Vector3 getAnchorPixelPosition(Vector3 position, int width, int height, GraphicsDefine.Anchor anchor)
	{
		// None is treated as Center, which makes both offsets below zero.
		if(anchor == GraphicsDefine.Anchor.None){
			anchor = GraphicsDefine.Anchor.Center;
		}
		// The high four bits of the anchor give the horizontal factor -(nibble - 1), so 0 shifts
		// by +half the width, 1 by nothing and 2 by -half. For example, a nibble of 0 with width
		// 100 adds 50 to x.
		position.x += ((((((byte)anchor >> 4) & 0x0f)) - 1) * -1) * (width * 0.5f);
		// The low four bits set the vertical factor in the same way, using half the height.
		position.y += ((((((byte)anchor) & 0x0f)) - 1) * -1) * (height * 0.5f);

		return position;
	}

	public static void setAnchorPixelPosition(Transform trans, Vector3 position, int width, int height, GraphicsDefine.Anchor anchor)
	{
		trans.localPosition = getAnchorPixelPosition(position, width, height, anchor);
	}

	public static Vector3 getAnchorMeterPosition(Vector3 position, int width, int height, GraphicsDefine.Anchor anchor)
	{
		if(anchor == GraphicsDefine.Anchor.None){
			anchor = GraphicsDefine.Anchor.Center;
		}
		// Same factors as the pixel version, scaled by 0.01. For example, a nibble of 0 with width
		// 100 adds 0.5.
		position.x += ((((((byte)anchor >> 4) & 0x0f)) - 1) * -1) * (width * 0.5f) * 0.01f;
		position.y += ((((((byte)anchor) & 0x0f)) - 1) * -1) * (height * 0.5f) * 0.01f;
		return position;
	}

	public static void setAnchorMeterPosition(Transform trans, Vector3 position, int width, int height, GraphicsDefine.Anchor anchor)
	{
		trans.localPosition = getAnchorMeterPosition(position, width, height, anchor);
	}
}
