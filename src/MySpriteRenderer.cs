/*
 * Implements MyImageBase with a Unity SpriteRenderer on the child object cImage, created from a
 * prefab by the two createInstance factories. Sizes are in pixels and positions in hundredths of a
 * world unit. setViewSize turns a pixel size into a localScale ratio against the sprite's texture
 * rect. The position methods multiply by 0.01 on the way in and 100 on the way out, adding the
 * inherited originPosition in X and Y. Anchors move the child image rather than this object's
 * transform. Most methods return quietly when the renderer or transform is missing.
 */
using UnityEngine;

public class MySpriteRenderer : MyImageBase
{
	//
	//	生成
	//

	//	自身の生成
	public static MySpriteRenderer createInstance(Sprite spr,int width = 0,int height = 0)
	{
		// spriteがなければ、nullを返します
		if(spr == null){
			// A null sprite returns null before any prefab is loaded.
			return null;
		}

		// インスタンスを生成します（Prefabのインスタンスを生成したのをもらいます）
		GameObject obj = MyUtils.loadResourcePrefab("MySpriteRenderer","Prefab/Map/Graphics");
		if(obj == null){
			return null;
		}

		//	componentを取り出します
		MySpriteRenderer com = obj.GetComponent<MySpriteRenderer>();
		// setSprite with the default fFixed already sizes to the source. setViewSize then applies
		// the requested size, where 0 keeps the source dimension.
		if(com != null){
			//	Spriteを設定
			com.setSprite(spr);
			//	指定のサイズ
			com.setViewSize(width, height);
		}
		return com;
	}

	//	AtlasからSpriteを取得して生成
	public static MySpriteRenderer createInstance(AtlasSet atlasSet,string sprName,int width = 0,int height = 0)
	{
		//	prefabのインスタンスを生成します
		GameObject obj = MyUtils.loadResourcePrefab("MySpriteRenderer","Prefab/Map/Graphics");
		if(obj == null){
			return null;
		}
		
		//	componentを取り出します
		MySpriteRenderer com = obj.GetComponent<MySpriteRenderer>();
		if(com != null){
			//	Atlasを設定
			com.setAtlas(atlasSet);
			//	Spriteを設定
			com.setSprite(sprName);
			//	指定のサイズ
			com.setViewSize(width,height);
		}
		return com;
	}

	//
	//	メンバ変数
	//

	//	画像部分
	[SerializeField]
	protected GameObject cImage;
	/// <summary>
	/// Taken from cImage, not from this object, so the scale set in setViewSize acts on the child.
	/// </summary>
	protected SpriteRenderer	sprRenderer;

	//
	//	Monobehaviour
	//
	//	終了処理
	protected override void Destroy()
	{
		sprRenderer = null;

		base.Destroy();
	}

	//	初期化
	protected override void initialize()
	{
		base.initialize();

		if(cImage != null){
			// If cImage is unassigned the renderer stays null, and most methods below do nothing.
			sprRenderer = cImage.GetComponent<SpriteRenderer>();
		}
	}

	//
	//	設定
	//

	//	有効・無効
	public override void setEnable(bool flag)
	{
		if(sprRenderer == null){
			return;
		}
		sprRenderer.enabled = flag;
	}

	//	Sprite
	public override void setSprite(Sprite spr,bool fFixed = true)
	{
		if(sprRenderer == null){
			return;
		}
		if(spr == null){
			return;
		}

		//	設定
		sprRenderer.sprite = spr;

		//	元サイズ
		if(fFixed){
			// fFixed resets to the sprite's own pixel size. Otherwise the previous viewWidth and
			// viewHeight are reapplied to the new sprite.
			setViewSize(0,0);
		}
		else{
			setViewSize(viewWidth,viewHeight);
		}
	}
	public override void setSprite(string sprName,bool fFixed = true)
	{
		if(sprRenderer == null){
			return;
		}
		if(string.IsNullOrEmpty(sprName) == true){
			return;
		}
		// The name is looked up in the inherited atlas, which the atlas factory sets before
		// calling this.
		setSprite(atlas.getSprite(sprName), fFixed);
	}
	public override void clearSprite()
	{
		if(sprRenderer == null){
			return;
		}	
		sprRenderer.sprite = null;
	}
	
	//	シェイダー
	public override Shader getShader()
	{
		if(sprRenderer == null){
			return null;
		}
		return sprRenderer.material.shader;
	}
	public override Shader setShader(Shader shader)
	{
		if(sprRenderer == null){
			return null;
		}

		//	基底クラス
		shader = base.setShader(shader);

		//	SpriteRendererに設定
		sprRenderer.material.shader = shader;

		// Returns the shader from base.setShader, which is also the one written to the material.
		return shader;
	}

	//	座標
	public override void setLocalPosition(Vector3 pos,GraphicsDefine.Anchor anchor = GraphicsDefine.Anchor.None)
	{
		if(gObjTrans == null){
			return;
		}
		if(sprRenderer == null){
			return;
		}

		// The default None leaves the anchor as it is.
		setAnchor(anchor);

		// For example, pos (200,100) with originPosition (10,0) becomes local (2.1,1.0). Z then
		// keeps the current depth.
		pos *= 0.01f;
		for(int i=0; i<2; i++){
			pos[i] += originPosition[i] * 0.01f;
		}
		pos.z = gObjTrans.localPosition.z;

		gObjTrans.localPosition = pos;
	}
	public override Vector3 getLocalPosition()
	{
		if(gObjTrans == null){
			return new Vector3(0,0,0);
		}
		var v = gObjTrans.localPosition;
		// This reverses setLocalPosition: local (2.1,1.0) becomes (210,100), minus the origin
		// gives (200,100). Z is also multiplied by 100.
		v *= 100;
		for(int i=0; i<2; i++){
			v[i] -= originPosition[i];
		}
		return v;
	}

	public override void setPosition(Vector3 pos,GraphicsDefine.Anchor anchor = GraphicsDefine.Anchor.None)
	{
		if(gObjTrans == null){
			return;
		}
		if(sprRenderer == null){
			return;
		}

		setAnchor(anchor);

		// The same conversion as setLocalPosition, applied to the world position.
		pos *= 0.01f;
		for(int i=0; i<2; i++){
			pos[i] += originPosition[i] * 0.01f;
		}
		pos.z = gObjTrans.position.z;

		gObjTrans.position = pos;
	}

	//	基準点の設定
	public override void setAnchor(GraphicsDefine.Anchor anchor)
	{
		// The child is placed from the source size at the time of the anchor change. Repeating the
		// same anchor, or changing the size later, does not move it again.
		if(anchor != GraphicsDefine.Anchor.None && anchor != viewAnchor){
			viewAnchor = anchor;
			int width = getSrcWidth();
			int height = getSrcHeight();

			GraphicsUtils.setAnchorMeterPosition(cImage.transform,new Vector3(0,0,0), width, height, viewAnchor);
		}
	}

	//	描画プライオリティ
	protected override void flushDepth()
	{
		if(sprRenderer == null){
			return;
		}
		// viewDepth becomes the renderer's sorting order.
		sprRenderer.sortingOrder = viewDepth;
	}

	//
	//	サイズ
	//

	public override bool isNGUI()
	{
		return false;
	}

	public override int getSrcWidth()
	{
		if(sprRenderer == null){
			return 0;
		}
		if(sprRenderer.sprite == null){
			return 0;
		}
		// A fractional texture rect is rounded up, so 31.5 pixels reads as 32.
		return Mathf.CeilToInt(sprRenderer.sprite.textureRect.width);
	}
	public override int getSrcHeight()
	{
		if(sprRenderer == null){
			return 0;
		}
		if(sprRenderer.sprite == null){
			return 0;
		}
		return Mathf.CeilToInt(sprRenderer.sprite.textureRect.height);
	}
	public override void setViewSize(int width,int height)
	{
		if(gObjTrans != null){
			int srcWidth = getSrcWidth();
			int srcHeight = getSrcHeight();

			//	設定がなければ、画像の大きさに
			if(width <= 0){
				width = srcWidth;
			}
			if(height <= 0){
				height = srcHeight;
			}

			//	X拡縮率計算
			float xValue = 0;
			if(srcWidth > 0){
				// For example, a 32-pixel-wide source with width 64 gives x scale 2. A source of 0
				// gives scale 0.
				xValue = width / (float)srcWidth;
			}

			//	Y拡縮率計算
			float yValue = 0;
			if(srcHeight > 0){
				yValue = height / (float)srcHeight;
			}

			//	拡縮設定
			Vector3 scale = sprRenderer.gameObject.transform.localScale;
			scale.x = xValue;
			scale.y = yValue;
			sprRenderer.gameObject.transform.localScale = scale;
		}
		// The requested size is stored even without a transform, but it is resolved to the source
		// size only when the transform exists.
		viewWidth = width;
		viewHeight = height;
	}

	//	色
	protected override void flushColor()
	{
		if(sprRenderer == null){
			return;
		}
		sprRenderer.color = viewColor;
	}
}
