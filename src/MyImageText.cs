/*
 * Lays out a horizontal row of MyImageBase images, such as characters, under one container
 * GameObject. The row is kept centred on the container. Each image's width plus the spacing
 * viewOffX adds to srcWidth, and srcHeight holds the tallest image. After each insert, removal or
 * refit, setPosition moves the container so the row's bounding box sits on the stored anchor. It
 * works in pixels when the first image is NGUI, and otherwise in units scaled by 0.01. Each
 * image's depth is the row's depth plus its index.
 */
using System.Collections.Generic;
using UnityEngine;

//*****************************************************************
//	◇文字列スプライト定義
//*****************************************************************
public class MyImageText
{
	//=============================================================
	// 変数定義
	//=============================================================
	GameObject			m_gObj;
	public GameObject gObj {get { return m_gObj; } }
	Transform			m_gObjTrans;
	public Transform gObjTrans { get { return m_gObjTrans; } }

	// イメージ情報
	List<MyImageBase>	stringImages = null;

	// 位置情報
	int									srcWidth = 0;		// 文字列設定時の横幅
	int									srcHeight = 0;		// 文字列設定時の縦幅
	Vector3								viewPosition;		// 描画位置
	GraphicsDefine.Anchor				viewAnchor;			// 配置アンカー
	int									m_viewDepth = 0;	// 描画深度
	public int viewDepth { get{ return m_viewDepth; } }
	int									viewOffX = 0;		// 文字間隔
	float								viewScaleX = 1.0f;
	float								viewScaleY = 1.0f;

	//=============================================================
	// メソッド定義
	//=============================================================
	// 生成・破棄
	public static MyImageText createInstance(float x, float y, int depth, GameObject parent = null, GraphicsDefine.Anchor anchor = GraphicsDefine.Anchor.Center)
	{
		// Builds the row, adopts the given GameObject or a new one as the container, and places
		// it.
		MyImageText texts = new MyImageText();
		if(texts != null){
			texts.initialize(x, y, depth, parent, anchor);
		}

		return texts;
	}

	public static void deleteInstance(MyImageText inst)
	{
		if(inst != null){
			inst.release();
			inst = null;
		}
		return;
	}

	//***************************************
	//	初期化処理
	//***************************************
	void initialize(float x, float y, int depth, GameObject parent, GraphicsDefine.Anchor anchor)
	{
		// The given GameObject itself becomes the container; a fresh empty GameObject is used when
		// none is passed.
		if(parent == null){
			parent = new GameObject();
		}
		m_gObj = parent;
		m_gObjTrans = gObj.transform;
		// 各変数の初期化
		stringImages = new List<MyImageBase>();
		srcWidth = 0;
		srcHeight = 0;
		viewScaleX = 1.0f;
		viewScaleY = 1.0f;
		m_viewDepth = depth;

		// The row is still empty here, so the width is 0 and the anchor adds no offset.
		setPosition(x, y, anchor);	// 座標設定

		return;
	}

	//***************************************
	//	開放処理
	//***************************************
	void release()
	{
		// Releases the images from last to first; each release destroys that image's GameObject.
		if(stringImages != null){
			int len = stringImages.Count;
			for(int i = len - 1; i >= 0; i --){
				if(stringImages[i] != null){
					stringImages[i].release();
				}
			}

			stringImages.Clear();
			stringImages = null;
		}
		return;
	}

	//***************************************
	//	文字の操作
	//***************************************
	public void attachSprite(MyImageBase image, int index = -1)
	{
		// An index that is negative or past the end appends the image.
		if(image != null){
			int length = stringImages.Count;
			if(index < 0 || index >= length){
				index = stringImages.Count;
			}

			// The spacing is counted into each image's width, so the gap sits evenly around the
			// image's centre.
			int width = image.getWidth() + viewOffX;
			int height = image.getHeight();

			srcWidth += width;
			if(srcHeight < height){
				srcHeight = height;
			}

			// スプライト再配置処理
			float setPosX = 0;
			// The row widens by width, so to stay centred the images before the insert point move
			// left by half of it and those after move right by half. The images after it also get
			// their depth and name bumped by one.
			float halfWidth = width * 0.5f;
			for(int i = 0; i < index; i ++){
				if(stringImages[i] == null){
					continue;
				}

				stringImages[i].addLocalPosition(-halfWidth, 0);
			}
			for(int i = index; i < length; i ++){
				if(stringImages[i] != null){
					stringImages[i].addLocalPosition(halfWidth, 0);
					stringImages[i].setDepth(viewDepth + (i + 1));
					stringImages[i].name = (i + 1).ToString();
				}
			}
			// 挿入イメージの調整
			if(index > 0 && stringImages[index - 1] != null){
				// Places the new image just right of its left neighbour. For example, with images
				// of width 20 at -10 and 10, appending width 30 moves them to -25 and -5. The new
				// image then goes at -5 + 10 + 15 = 20.
				setPosX = stringImages[index - 1].getLocalPosition().x + (stringImages[index - 1].getWidth() + viewOffX) * 0.5f;
				setPosX += width * 0.5f;
			}
			else if(index == 0){
				// The new image goes at the left edge of the widened row.
				setPosX = -(srcWidth * 0.5f) + width * 0.5f;
			}
			// If the left neighbour slot is null, setPosX stays 0.
			image.setLocalPosition(new Vector3(setPosX, 0, 0), GraphicsDefine.Anchor.Center);
			image.setDepth(viewDepth + index);
			image.name = index.ToString();

			// リストに登録
			stringImages.Insert(index, image);

			// 親子関係の再構築
			MyUtils.setRelationShip(gObjTrans, image.gameObject.transform);

			// 描画位置の調整
			setPosition(viewPosition.x, viewPosition.y, viewAnchor);
		}
	}

	/// <summary>
	/// A negative index removes the last image; an index past the end does nothing.
	/// </summary>
	public void detachSprite(int index)
	{
		if(stringImages == null){
			return;
		}
		int length = stringImages.Count;
		if(index < 0){
			index = length - 1;
		}
		if(index >= length){
			return;
		}

		MyImageBase detachImage = stringImages[index];
		stringImages.RemoveAt(index);
		length --;

		if(detachImage != null){
			int width = detachImage.getWidth() + viewOffX;
			int height = detachImage.getHeight();

			// The spacing added on attach is subtracted with the image width.
			srcWidth -= width;

			// スプライト再配置処理
			float posAdjusted = width * 0.5f;
			for(int i = 0; i < index; i ++){
				if(stringImages[i] == null){
					continue;
				}

				stringImages[i].addLocalPosition(posAdjusted, 0);
			}
			for(int i = index; i < length; i ++){
				if(stringImages[i] != null){
					stringImages[i].addLocalPosition(-posAdjusted, 0);
					stringImages[i].name = (i + 1).ToString();
				}
			}

			// 描画位置の調整
			setPosition(viewPosition.x, viewPosition.y);

			// The image is released only after the row has been re-laid out.
			detachImage.release();
			detachImage = null;
		}

		return;
	}

	/// <summary>
	/// Returns null for an out-of-range index or an empty slot.
	/// </summary>
	public MyImageBase getImage(int index)
	{
		if(stringImages == null){
			return null;
		}
		int length = stringImages.Count;
		if(index < 0 || index >= length){
			return null;
		}
		if(stringImages[index] == null){
			return null;
		}

		return stringImages[index];
	}

	public void changeSprite(int index, Sprite sprite, bool fFixed = true)
	{
		if(stringImages == null){
			return;
		}
		int length = stringImages.Count;
		if(index < 0 || index >= length){
			return;
		}
		MyImageBase image = stringImages[index];
		if(image == null){
			return;
		}
		image.setSprite(sprite, fFixed);

		// With fFixed the image's size may have changed, so the whole row is refitted; otherwise
		// the layout is left alone.
		if(fFixed){
			reCalcLocalPosition();
		}
	}

	/// <summary>
	/// Rebuilds the layout from scratch in two passes. The first pass packs the images left to
	/// right from 0, each centred at the running width plus half its own width, and recomputes
	/// srcWidth and srcHeight. The second pass shifts them all by -srcWidth/2. For example, widths
	/// 20 and 30 give centres 10 and 35, then -15 and 10. Null slots take no space. An empty row
	/// only resets the size.
	/// </summary>
	void reCalcLocalPosition()
	{
		srcWidth = 0;
		srcHeight = 0;

		int length = stringImages.Count;
		if(length <= 0){
			return;
		}

		// スプライト再配置処理
		float posAdjusted = 0;
		for(int i = 0; i < length; i ++){
			MyImageBase image = stringImages[i];
			if(image == null){
				continue;
			}
			int width = image.getWidth() + viewOffX;
			int height = image.getHeight();

			posAdjusted += width * 0.5f;
			image.setLocalPosition(new Vector3(posAdjusted, 0, 0), GraphicsDefine.Anchor.Center);
			image.name = i.ToString();
			posAdjusted += width * 0.5f;

			srcWidth += width;
			if(srcHeight < height){
				srcHeight = height;
			}
		}
		// スプライトの再センタリング
		posAdjusted = -(srcWidth * 0.5f);
		for(int i = 0; i < length; i ++){
			MyImageBase image = stringImages[i];
			if(image == null){
				continue;
			}
			image.addLocalPosition(posAdjusted, 0);
		}

		// 描画位置の調整
		setPosition(viewPosition.x, viewPosition.y, viewAnchor);

		return;
	}

	//***************************************
	//  座標セット
	//***************************************
	public int getWidth()
	{
		// The scale factors are multiplied in and the result truncated to an int.
		return (int)(srcWidth * viewScaleX);
	}
	public int getHeight()
	{
		return (int)(srcHeight * viewScaleY);
	}
	public void setViewOffsetX(int x)
	{
		viewOffX = x;
		reCalcLocalPosition();
	}
	/// <summary>
	/// None keeps the last anchor. The requested x and y are stored as viewPosition, and the
	/// container's current z is kept.
	/// </summary>
	public void setPosition(float x, float y, GraphicsDefine.Anchor anchor = GraphicsDefine.Anchor.None)
	{
		if(anchor == GraphicsDefine.Anchor.None){
			anchor = viewAnchor;
		}
		viewAnchor = anchor;
		viewPosition = new Vector3(x, y, gObjTrans.localPosition.z);

		if(gObjTrans == null){
			return;
		}
		int width = getWidth();
		int height = getHeight();
		bool fNGUI = false;
		// The unit choice follows the first image: NGUI gives pixels, while an empty row or
		// another image type takes the meter path.
		if(stringImages != null && stringImages.Count > 0 && stringImages[0] != null){
			fNGUI = stringImages[0].isNGUI();
		}

		if(fNGUI){
			GraphicsUtils.setAnchorPixelPosition(gObjTrans, viewPosition, width, height, anchor);
		}
		else{
			// The position and the anchor offset are both scaled by 0.01 on this path.
			Vector3 pos = viewPosition;
			pos.x *= 0.01f;
			pos.y *= 0.01f;
			GraphicsUtils.setAnchorMeterPosition(gObjTrans, pos, width, height, anchor);
		}

		return;
	}

	public void addPosition(float x, float y)
	{
		setPosition(viewPosition.x + x, viewPosition.y + y);
	}

	public void setParent(GameObject gObj)
	{
		if(gObj == null){
			return;
		}

		MyUtils.setRelationShip(gObj.transform, gObjTrans);
		return;
	}

	/// <summary>
	/// A negative index applies the change to every image; otherwise only that one.
	/// </summary>
	public void setActive(int index, bool fActive)
	{
		if(stringImages == null){
			return;
		}

		if(index < 0){
			foreach(MyImageBase image in stringImages){
				if(image != null){
					image.gameObject.SetActive(fActive);
				}
			}
		}
		else{
			int length = stringImages.Count;
			if (length < 0 || length <= index) {
				return;
			}

			stringImages[index].gameObject.SetActive(fActive);
		}

		return;
	}
	/// <summary>
	/// As in MyImageBase.setColor, negative components keep each image's own current value.
	/// </summary>
	public void setColor(int index, Color color)
	{
		if(stringImages == null){
			return;
		}

		if(index < 0){
			foreach(MyImageBase image in stringImages){
				if(image != null){
					image.setColor(color);
				}
			}
		}
		else{
			int length = stringImages.Count;
			if (length < 0 || length <= index) {
				return;
			}

			stringImages[index].setColor(color);
		}
		
		return;
	}

	/// <summary>
	/// A negative index applies the shader to all images. Passing null restores each image's
	/// backed-up shader.
	/// </summary>
	public void setShader(int index, Shader shader)
	{
		if(index < 0){
			foreach(MyImageBase image in stringImages){
				if(image != null){
					image.setShader(shader);
				}
			}
		}
		else{
			int length = stringImages.Count;
			if (length < 0 || length <= index) {
				return;
			}

			stringImages[index].setShader(shader);
		}

		return;
	}

	/// <summary>
	/// Returns 0 after release, since the list is gone.
	/// </summary>
	public int getSpriteCount()
	{
		if(stringImages == null){
			return 0;
		}
		return stringImages.Count;
	}
}
