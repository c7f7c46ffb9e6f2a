/*
 * A serializable named position with an optional screen anchor, turned into a position for a
 * widget of a given size. Anchor values keep the column in the low two bits (0 left, 1 centre, 2
 * right) and the row in 0x30 (0 top, 16 centre, 32 bottom).
 */
using UnityEngine;
using System;

[System.Serializable]
public class MapUIViewPoint 
{
    /// <summary>
	/// スクリーン位置
	/// </summary>
	public enum ScreenAnchor
	{
		None = -1,
		
		TopLeft = 0,
		TopCenter,
		TopRight,
		
		CenterLeft = 16,
		Center,
		CenterRight,
		
		BottomLeft = 32,
		BottomCenter,
		BottomRight,
		
		
	}

	public string viewPointName;
	public Vector3 position;
	public ScreenAnchor screenAnchor = ScreenAnchor.None;

	public MapUIViewPoint(string name, Vector3 pos, ScreenAnchor anchor)
	{
		viewPointName = name;
		position = pos;
		screenAnchor = anchor;
	}
	
	/// <summary>
	/// スクリーン位置の補正値に合わせてポジションを補正する
	/// </summary>
	public Vector3 getPosition(float width, float height)
	{
		if (screenAnchor == ScreenAnchor.None)
		{
			return position;
		}
		
		float offsetX = 0.0f;
		float offsetY = 0.0f;
		
		// Shifts by half the widget size toward the inside, so left and top anchors move right and
		// down; a centre column or row adds nothing. Column 3 or row 48 is treated as right or
		// bottom.
		int lcrVal = (int)screenAnchor & 0x03;
		switch (lcrVal)
		{
			case 0:
				offsetX = width * 0.5f;
				break;
			case 2:
			case 3:
				offsetX = -width * 0.5f;
				break;
		}
		
		int tcbVal = (int)screenAnchor & 0x30;
		switch (tcbVal)
		{
			case 0:
				offsetY = -height * 0.5f;
				break;
			case 32:
			case 48:
				offsetY = height * 0.5f;
				break;
		}
		
		
		return new Vector3(position.x + offsetX, position.y + offsetY, position.z);
	}
	
	/// <summary>
	/// スクリーン外も含めた「画面全体の座標」基準でのスクリーン位置の座標を取得する
	/// </summary>
	public Vector3 getScreenPosition(float width, float height, float screenWidth, float screenHeight)
	{
		if (screenAnchor == ScreenAnchor.None)
		{
			return position;
		}

		float offsetX = 0.0f;
		float offsetY = 0.0f;
		
		// Moves the point from the screen centre to the anchored edge, less half the widget: a
		// 1280x720 screen with a 200x100 widget at TopLeft gives an offset of (-540, 310), so
		// position (0, 0) puts the widget flush in that corner.
		int lcrVal = (int)screenAnchor & 0x03;
		switch (lcrVal)
		{
			case 0:
				offsetX = -(screenWidth - width) * 0.5f;
				break;
			case 2:
			case 3:
				offsetX = (screenWidth - width) * 0.5f;
				break;
		}
		
		int tcbVal = (int)screenAnchor & 0x30;
		switch (tcbVal)
		{
			case 0:
				offsetY = (screenHeight - height) * 0.5f;
				break;
			case 32:
			case 48:
				offsetY = -(screenHeight - height) * 0.5f;
				break;
		}

		return new Vector3(position.x + offsetX, position.y + offsetY, position.z);
	}
	
	public static Vector2 getUIScreenSize()
	{
		Vector2 retSize = new Vector2 ((float)Screen.width, (float)Screen.height);
		// With no NGUI UIRoot raw pixels are returned; otherwise the first root's pixel adjustment
		// for the screen height scales both axes.
		if (UIRoot.list.Count <= 0)
		{
			return retSize;
		}
		
		UIRoot root = UIRoot.list[0];
		if (root != null)
		{
			float adjust = root.GetPixelSizeAdjustment(Screen.height);
			retSize *= adjust;
		}
		return retSize;
	}
}
