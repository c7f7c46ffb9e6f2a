/*
 * Abstract MonoBehaviour base for an image that belongs to a tree of images. On Awake it caches
 * its transform, fills in its size from the source image, and registers with the nearest ancestor
 * that is also a MyImageBase. Colour and depth are set on the image, multiplied or offset by the
 * parent's values, and pushed down to every child. The changes are only marked dirty, and
 * LateUpdate hands them once per frame to flushColor and flushDepth, which subclasses implement
 * together with the sprite, position and size members.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

//*****************************************************************
//	◇イメージ定義
//*****************************************************************
public abstract class MyImageBase : MonoBehaviour
{
	//=============================================================
	// 変数定義
	//=============================================================
	//************************************
	//	イメージ情報
	protected Transform		gObjTrans = null;
	[SerializeField]
	protected Color			selfColor = Color.white;		// 自分の描画色
	/// <summary>
	/// Recomputed by updateColor from selfColor and the parent's viewColor. This is the value
	/// subclasses flush.
	/// </summary>
	protected Color			viewColor = Color.white;		// 表示色（イメージ自体に適用されている色）
	[SerializeField]
	private bool			fParentColorOn = true;			// 親のColorを適用するか
	[SerializeField]
	private bool			fParentAlphaOn = true;			// 親のAlphaを適用するか
	/// <summary>
	/// The first shader reported by getShader, kept so that setShader(null) can return to it.
	/// </summary>
	protected Shader		bkShader;
	/// <summary>
	/// Dirty flags set by updateColor and updateDepth and cleared in LateUpdate after flushing, so
	/// many changes in one frame cost one flush.
	/// </summary>
	protected bool			fUpdateColor = false;
	protected bool			fUpdateDepth = false;
	//************************************
	//	オブジェクト設定情報
	[SerializeField]
	protected int						selfDepth = 0;				// 自身の表示順位
	/// <summary>
	/// Extra offset set by addDepth. It replaces the previous offset rather than accumulating with
	/// it.
	/// </summary>
	protected int						selfAddDepth = 0;			// 自身の表示順位への加算分
	/// <summary>
	/// Final depth: selfDepth + selfAddDepth, plus the parent's viewDepth + 1 when a parent image
	/// exists.
	/// </summary>
	protected int						viewDepth = 0;				// 最終的な表示順位

	[SerializeField]
	protected GraphicsDefine.Anchor		viewAnchor = GraphicsDefine.Anchor.Center;
	[SerializeField]
	protected int						viewWidth = 0;
	[SerializeField]
	protected int						viewHeight = 0;
	protected Vector3					originPosition = Vector3.zero;

	//************************************
	//	リソース変数
	protected AtlasSet		atlas = new AtlasSet();				// アトラス情報
	protected MyImageBase	parentImage = null;					// 親イメージ
	protected List<MyImageBase>	childImages = null;				// 子供イメージ

	public bool ParentColorOn {
		get { return fParentColorOn; }
	}
	public bool ParentAlphaOn {
		get { return fParentAlphaOn; }
	}

	//=============================================================
	// 処理定義
	//=============================================================
	//------------------------------------------------------------
	// Monobehaviorによる処理
	//------------------------------------------------------------
	protected virtual void Awake()
	{
		// initialize must run first because the size and relationship steps use gObjTrans. A width
		// or height of 0 means "use the source image's size".
		initialize();

		// サイズの設定
		if(viewWidth == 0){
			viewWidth = getSrcWidth();
		}
		if(viewHeight == 0){
			viewHeight = getSrcHeight();
		}
		// サイズ変更
		setViewSize(viewWidth, viewHeight);

		// 親イメージ確認
		updateRelationship();
	}

	/// <summary>
	/// Unlinks the image in both directions: it removes itself from its parent's child list, and it
	/// clears each child's parent pointer so no child keeps a reference to it.
	/// </summary>
	protected virtual void Destroy()
	{
		// 親イメージから検索して、削除しておく
		if(parentImage != null){
			parentImage.detachChild(this);
		}

		if(childImages != null){
			foreach(MyImageBase image in childImages){
				if(image == null){
					continue;
				}
				
				// 親のポインタを切っておく
				image.parentImage = null;
			}

			childImages.Clear();
			childImages = null;
		}
	}

	/// <summary>
	/// Flushes at most once per frame. Each flag is cleared only after its flush has run.
	/// </summary>
	void LateUpdate()
	{
		if(fUpdateColor){
			flushColor();
			fUpdateColor = false;
		}

		if(fUpdateDepth){
			flushDepth();
			fUpdateDepth = false;
		}
	}

	//------------------------------------------------------------
	// 処理定義
	//------------------------------------------------------------
	protected virtual void initialize()
	{
		if(gObjTrans == null) gObjTrans = gameObject.transform;
	}

	/// <summary>
	/// Destroys the GameObject and nulls gObjTrans, so a second call does nothing.
	/// </summary>
	public virtual void release()
	{
		if(gObjTrans != null){
			Destroy(gameObject);
			gObjTrans = null;
		}

		return;
	}

	//------------------------------------------------------------
	// イメージ設定関数
	//------------------------------------------------------------
	public void setTexture(Texture2D tex, float srcX = 0, float srcY = 0, float srcW = 0, float srcH = 0)
	{
		// A null texture leaves the current sprite unchanged.
		if(tex == null){
			return;
		}

		float srcWidth = tex.width;
		float srcHeight = tex.height;

		// A size of 0 means the full texture dimension. A region that runs past the edge is cut to
		// the remaining width. For example, a 256-wide texture with srcX 200 and srcW 100 gives
		// 300 > 256, so the width becomes 56.
		if(srcW > 0){
			if(srcX + srcW > srcWidth){
				srcWidth -= srcX;
			}
			else{
				srcWidth = srcW;
			}
		}

		if(srcH > 0){
			if(srcY + srcH > srcHeight){
				srcHeight -= srcY;
			}
			else{
				srcHeight = srcH;
			}
		}

		// The rect starts at srcX,srcY and uses the size worked out above.
		Sprite newSprite = Sprite.Create(tex, new Rect(srcX, srcY, srcWidth, srcHeight), new Vector2(0.5f, 0.5f));
		// The sprite is pivoted at its centre, and setSprite runs with its default fFixed of true.
		setSprite(newSprite);

		return;
	}

	public virtual void setAtlas(AtlasSet atlasSet)
	{
		atlas = atlasSet;

		return;
	}

	public AtlasSet getAtlas()
	{
		return atlas;
	}

	/// <summary>
	/// Returns the shader to use, with null restoring the backed-up original. The base class only
	/// resolves the shader; overrides are what apply it.
	/// </summary>
	public virtual Shader setShader(Shader shader)
	{
		if(bkShader == null){
			bkShader = getShader();
		}

		if(shader == null){
			shader = bkShader;
		}

		return shader;
	}

	//------------------------------------------------------------
	// 描画関係
	//------------------------------------------------------------
	//-------------------------------
	// 座標関係
	public void setLocalPosition(float x, float y, GraphicsDefine.Anchor anchor = GraphicsDefine.Anchor.None){
		setLocalPosition(new Vector3(x, y, 0), anchor);
	}
	public void addLocalPosition(float x, float y){
		Vector3 position = getLocalPosition();
		// Anchor.None is passed so the move adds to the position as it stands.
		setLocalPosition(position.x + x, position.y + y, GraphicsDefine.Anchor.None);
	}
	public void setOrigin(float x, float y)
	{
		originPosition.x = x;
		originPosition.y = y;
	}
	public void setPosition(float x, float y, GraphicsDefine.Anchor anchor = GraphicsDefine.Anchor.None){
		setPosition(new Vector3(x, y, 0), anchor);
	}

	//-------------------------------
	// 表示順関係
	public int getDepth()
	{
		return selfDepth;
	}
	public void setDepth(int depth)
	{
		selfDepth = depth;

		updateDepth();

		return;
	}
	/// <summary>
	/// Sets the offset rather than adding to it: addDepth(3) followed by addDepth(2) leaves an
	/// offset of 2.
	/// </summary>
	public void addDepth(int depth)
	{
		selfAddDepth = depth;

		updateDepth();

		return;
	}
	/// <summary>
	/// Recomputes this image's depth, then the depths of all its descendants. For example, a parent
	/// at viewDepth 10 and a child with selfDepth 2 and offset 0 give the child 10 + 2 + 0 + 1 =
	/// 13.
	/// </summary>
	protected void updateDepth()
	{
		if(parentImage != null){
			viewDepth = parentImage.viewDepth + selfDepth + selfAddDepth + 1;
		}
		else{
			viewDepth = selfDepth + selfAddDepth;
		}

		if(childImages != null){
			foreach(MyImageBase image in childImages){
				if(image == null){
					continue;
				}

				image.updateDepth();
			}
		}
		fUpdateDepth = true;

		return;
	}

	//-------------------------------
	// スプライト設定
	public abstract void setEnable(bool flag);										// アクティブの有効・無効
	public abstract void setSprite(Sprite spr, bool fFixed = true);
	public abstract void setSprite(string sprName, bool fFixed = true);
	public abstract void clearSprite();
	public abstract Shader getShader();

	// 座標関係
	public abstract void setLocalPosition(Vector3 pos, GraphicsDefine.Anchor anchor = GraphicsDefine.Anchor.None);
	public abstract Vector3 getLocalPosition();
	public abstract void setPosition(Vector3 pos, GraphicsDefine.Anchor anchor = GraphicsDefine.Anchor.None);
	public abstract void setAnchor(GraphicsDefine.Anchor anchor);

	//-------------------------------
	// 表示順関係
	protected abstract void flushDepth();

	//-------------------------------
	// 描画色反映
	protected abstract void flushColor();

	public virtual bool isNGUI()
	{
		return true;
	}

	//-------------------------------
	// サイズ取得
	public abstract int getSrcWidth();
	public abstract int getSrcHeight();
	public abstract void setViewSize(int width, int height);
	public int getWidth(){ return viewWidth; }
	public int getHeight(){ return viewHeight; }

	//-------------------------------
	// 画像スケール
	public void setLocalScale(float scale)
	{
		setLocalScale(new Vector3(scale, scale, scale));
		return;
	}
	public void setLocalScale(Vector3 scale)
	{
		if(gObjTrans == null){
			return;
		}

		gObjTrans.localScale = scale;

		return;
	}
	public void addLocalScale(float scale)
	{
		addLocalScale(new Vector3(scale, scale, scale));
		return;
	}
	public void addLocalScale(Vector3 scale)
	{
		Vector3 vec = getLocalScale();
		vec += scale;

		setLocalScale(vec);

		return;
	}
	public Vector3 getLocalScale()
	{
		if(gObjTrans == null){
			return Vector3.zero;
		}

		return gObjTrans.localScale;
	}
	public void setScale(float scale)
	{
		setScale(new Vector3(scale, scale, scale));
		return;
	}
	/// <summary>
	/// Turns a wanted world scale into a local scale by dividing x and y by each ancestor's
	/// localScale; z is passed through unchanged. A zero ancestor scale makes that component 0. For
	/// example, a target of 2 under a parent at 2 and a grandparent at 0.5 gives 2/2 = 1, then
	/// 1/0.5 = 2.
	/// </summary>
	public void setScale(Vector3 scale)
	{
		if(gObjTrans == null){
			return;
		}

		Transform parent = gObjTrans.parent;
		while(parent != null){
			Vector3 parentScale = parent.localScale;

			if(scale.x != 0){
				if(parentScale.x != 0){
					scale.x = scale.x / parentScale.x;
				}
				else{
					scale.x = 0;
				}
			}

			if(scale.y != 0){
				if(parentScale.y != 0){
					scale.y = scale.y / parentScale.y;
				}
				else{
					scale.y = 0;
				}
			}

			parent = parent.parent;
		}

		setLocalScale(scale);

		return;
	}
	public Vector3 getScale()
	{
		if(gObjTrans == null){
			return Vector3.zero;
		}

		return gObjTrans.lossyScale;
	}

	//-------------------------------
	// 画像角度
	public void setLocalAngle(Vector3 angle)
	{
		if(gObjTrans == null){
			return;
		}

		gObjTrans.localEulerAngles = angle;

		return;
	}
	public void addLocalAngle(Vector3 angle)
	{
		Vector3 bkAngle = getLocalAngle();
		setLocalAngle(bkAngle + angle);

		return;
	}
	public Vector3 getLocalAngle()
	{
		if(gObjTrans == null){
			return Vector3.zero;
		}
		return gObjTrans.localEulerAngles;
	}

	//-------------------------------
	// 描画色
	public void setColor(Color color)
	{
		// A negative component means "keep the current value". For example, new Color(-1, -1, -1,
		// 0.5f) changes only the alpha.
		if(color.r < 0){
			color.r = selfColor.r;
		}
		if(color.g < 0){
			color.g = selfColor.g;
		}
		if(color.b < 0){
			color.b = selfColor.b;
		}
		if(color.a < 0){
			color.a = selfColor.a;
		}

		selfColor = color;

		updateColor();
	}
	public void setAlpha(float alpha)
	{
		selfColor.a = alpha;

		updateColor();
	}
	public Color getColor()
	{
		return selfColor;
	}
	/// <summary>
	/// Multiplies the parent's view colour in per channel, as allowed by fParentColorOn and
	/// fParentAlphaOn, then recurses into the children. For example, self alpha 0.5 under a parent
	/// at 0.5 gives 0.25.
	/// </summary>
	protected void updateColor()
	{
		viewColor = selfColor;

		if(parentImage != null){
			Color color = parentImage.viewColor;

			if(fParentColorOn){
				viewColor.r = viewColor.r * color.r;
				viewColor.g = viewColor.g * color.g;
				viewColor.b = viewColor.b * color.b;
			}
			if(fParentAlphaOn){
				viewColor.a = viewColor.a * color.a;
			}
		}

		if(childImages != null){
			foreach(MyImageBase image in childImages){
				if(image == null){
					continue;
				}

				image.updateColor();
			}
		}
		fUpdateColor = true;
	}

	//-------------------------------
	// 親子関係操作
	protected void updateRelationship()
	{
		// Detaching first also nulls parentImage, so the image ends up parentless when no ancestor
		// image is found.
		if(parentImage != null){ parentImage.detachChild(this); }

		Transform parent = gObjTrans.parent;
		// Walks up the transforms and links to the nearest ancestor that has a MyImageBase,
		// skipping plain GameObjects in between.
		while(parent != null){
			MyImageBase parentImg = parent.GetComponent<MyImageBase>();
			if(parentImg != null){
				parentImage = parentImg;
				parentImage.attachChild(this);
				break;
			}
			
			parent = parent.parent;
		}

		// 色更新処理
		updateColor();
		// Recomputes colour and depth because both are inherited from the new parent.
		updateDepth();
	}
		
	protected void setParent(Transform parent)
	{
		// Moves the transform under the new parent first, so updateRelationship finds the new
		// ancestor.
		MyUtils.setRelationShip(parent, gObjTrans);

		updateRelationship();
	}

	//-------------------------------
	// 姉妹関係操作
	protected void attachChild(MyImageBase image)
	{
		// The list is created on first use, and an image that is already present is not added
		// twice.
		if(childImages == null){
			childImages = new List<MyImageBase>();
		}

		if(childImages.Contains(image)){
			return;
		}

		childImages.Add(image);
	}

	/// <summary>
	/// Clears the child's parent pointer even when the child is not in this list.
	/// </summary>
	protected void detachChild(MyImageBase image)
	{
		if(childImages == null){
			return;
		}
		
		image.parentImage = null;
		childImages.Remove(image);
	}

}
