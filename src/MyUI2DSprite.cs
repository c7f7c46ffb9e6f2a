/*
 * Implements MyImageBase with an NGUI UI2DSprite on the same GameObject, created from a prefab by
 * two factories. Sizes go straight to the widget's width and height. Positions are in the widget's
 * local units with originPosition added or removed, without the 0.01 scaling of the SpriteRenderer
 * variant. Anchors change the widget pivot. New sprites go to nextSprite, and size queries check
 * nextSprite before sprite2D.
 */
using UnityEngine;

//
//	UI2DSprite
//

public class MyUI2DSprite : MyImageBase
{
	//
	//	生成
	//

	//	自身の生成
	public static MyUI2DSprite createInstance(Sprite spr,int width = 0,int height = 0)
	{
		// spriteがなければ、nullを返します
		if(spr == null){
			// A null sprite returns null before any prefab is loaded.
			return null;
		}

		// インスタンスを生成します（Prefabのインスタンスを生成したのをもらいます）
		GameObject obj = MyUtils.loadResourcePrefab( "MyUI2DSprite", "Prefab/Map/Graphics" );
		if(obj == null){
			return null;
		}

		//	componentを取り出します
		MyUI2DSprite com = obj.GetComponent<MyUI2DSprite>();
		// setSprite sizes to the source. setViewSize then applies the requested size, where 0
		// keeps the source dimension.
		if(com != null){
			//	Spriteを設定
			com.setSprite(spr);
			//	指定のサイズ
			com.setViewSize(width, height);
		}
		return com;
	}

	//	AtlasからSpriteを取得して生成
	public static MyUI2DSprite createInstance(AtlasSet atlasSet,string sprName,int width = 0,int height = 0)
	{
		//	prefabのインスタンスを生成します
		GameObject obj = MyUtils.loadResourcePrefab( "MyUI2DSprite", "Prefab/Map/Graphics" );
		if(obj == null){
			return null;
		}
		
		//	componentを取り出します
		MyUI2DSprite com = obj.GetComponent<MyUI2DSprite>();
		if(com != null){
			//	Atlasを設定
			com.setAtlas(atlasSet);
			//	Spriteを設定
			com.setSprite(sprName);
			//	指定のサイズ
			com.setViewSize(width, height);
		}
		return com;
	}
	
	//
	//	MonoBehaviour
	//

	//	メンバ変数
	protected UI2DSprite	sprRenderer = null;

	//	終了処理
	protected override void Destroy()
	{
		sprRenderer = null;
		
		//	基底クラス
		base.Destroy();
	}
	
	//	初期化
	protected override void initialize()
	{
		//	基底クラス
		base.initialize();

		//	描画クラスの初期化
		if(sprRenderer == null){
			// The component is looked up only when it has not been set already.
			sprRenderer = this.gameObject.GetComponent<UI2DSprite>();
		}
	}
	
	
	//
	//	制御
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
		sprRenderer.nextSprite = spr;

		//	元サイズ
		if(fFixed){
			// The new sprite is assigned to nextSprite, which getSrcWidth and getSrcHeight check
			// first, so this resize measures the new image.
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
		setSprite(atlas.getSprite(sprName), fFixed);
	}

	public override void clearSprite()
	{
		if(sprRenderer == null){
			return;
		}

		//	Imageにも通知
		sprRenderer.sprite2D = null;
		// Both fields are cleared, so the size queries return 0 afterwards.
		sprRenderer.nextSprite = null;
	}

	//	シェイダー
	public override Shader getShader()
	{
		if(sprRenderer == null){
			return null;
		}
		return sprRenderer.shader;
	}
	public override Shader setShader(Shader shader)
	{
		if(sprRenderer == null){
			return null;
		}

		//	基底クラス
		shader = base.setShader(shader);

		//	UIWidgetに設定
		sprRenderer.shader = shader;

		return shader;
	}
	
	//	座標　※領域が画像の大きさに依存するので、setViewSize以降に行ってください
	public override void setLocalPosition(Vector3 pos,GraphicsDefine.Anchor anchor = GraphicsDefine.Anchor.None)
	{
		if(gObjTrans == null){
			return;
		}
		if(sprRenderer == null){
			return;
		}

		//	アンカーを設定
		setAnchor(anchor);

		// Only X and Y come from the caller; Z keeps the current depth.
		pos.z = gObjTrans.localPosition.z;
		gObjTrans.localPosition = pos + originPosition;
	}
	public override Vector3 getLocalPosition()
	{
		if(gObjTrans == null){
			return new Vector3(0,0,0);
		}
		// Returns the inverse of setLocalPosition, so a value set there reads back unchanged if
		// nothing else moved the transform.
		return gObjTrans.localPosition - originPosition;
	}

	public override void setPosition(Vector3 pos,GraphicsDefine.Anchor anchor = GraphicsDefine.Anchor.None)
	{
		if(gObjTrans == null){
			return;
		}
		if(sprRenderer == null){
			return;
		}
		
		//	アンカーを設定
		setAnchor(anchor);

		pos.z = gObjTrans.position.z;
		gObjTrans.position = pos + originPosition;
	}
	
	//	基準点の設定
	public override void setAnchor(GraphicsDefine.Anchor anchor)
	{
		if(sprRenderer == null){
			return;
		}
		if(anchor != GraphicsDefine.Anchor.None && anchor != viewAnchor){
			viewAnchor = anchor;

			//	ピボットを変更
			Vector3 lPos = gObjTrans.localPosition;
			// The local position is saved before the pivot change and written back after it. The
			// transform stays where it was, and the image shifts around it according to the new
			// pivot.
			sprRenderer.pivot = GraphicsUtils.convertAnchorToPivot(viewAnchor);
			gObjTrans.localPosition = lPos;
		}
	}
	
	//	深度の反映
	protected override void flushDepth()
	{
		if(sprRenderer == null){
			return;
		}
		// viewDepth becomes the NGUI widget depth.
		sprRenderer.depth = viewDepth;
	}

	//
	//	サイズ
	//

	//	画像の大きさを取得
	public override int getSrcWidth()
	{
		if(sprRenderer == null){
			return 0;
		}
		// 再生中なら、次のフレームの画像
		Sprite spr = sprRenderer.nextSprite;
		// When nextSprite is null, the size falls back to the sprite currently shown.
		if(spr == null){
			// 停止中なら、今のフレーム
			spr = sprRenderer.sprite2D;
		}
		if(spr == null){
			return 0;
		}
		// A fractional texture rect is rounded up to whole pixels.
		return Mathf.CeilToInt(spr.textureRect.width);
	}
	public override int getSrcHeight()
	{
		if(sprRenderer == null){
			return 0;
		}
		// 再生中なら、次のフレームの画像
		Sprite spr = sprRenderer.nextSprite;
		if(spr == null){
			// 停止中なら、今のフレーム
			spr = sprRenderer.sprite2D;
		}
		if(spr == null){
			return 0;
		}
		return Mathf.CeilToInt(spr.textureRect.height);
	}
	public override void setViewSize(int width,int height)
	{
		if(sprRenderer != null){
			int srcWidth = getSrcWidth();
			int srcHeight = getSrcHeight();
			
			//	設定がなければ、画像の大きさに
			if(width <= 0){
				// A width or height of 0 or less becomes the source size. For example, 0 with a
				// 48-pixel-wide source gives 48.
				width = srcWidth;
			}
			if(height <= 0){
				height = srcHeight;
			}
			
			//	通知
			sprRenderer.width = width;
			sprRenderer.height = height;
		}
		// The requested size is stored even when no widget was found.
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
