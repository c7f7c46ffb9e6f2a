/*
 * Implements MyImageBase with an NGUI UISprite drawn from a UIAtlas, selecting sprites by name.
 * Source sizes come from the UISpriteData cached in sData. The factory wraps the atlas in an
 * AtlasSet, rejects names the atlas lacks, loads the prefab, then sets atlas, sprite and size in
 * that order. initialize finds the UISprite on the same object and rebuilds the atlas and sData
 * from what the prefab already shows. Positioning, pivot anchors, depth, color and sizing use
 * widget units, as in the UI2DSprite variant.
 */
using UnityEngine;

//
//	UIAtlas/UISprite
//

public class MyUISprite : MyImageBase
{
	//
	//	生成
	//

	//	AtlasからSpriteを取得して生成
	public static MyUISprite createInstance(UIAtlas uiatlas,string sprName,int width = 0,int height = 0)
	{
		// atlasがなければ、nullを返します
		if(uiatlas == null){
			return null;
		}

		//	atlasの設定
		AtlasSet atlasSet = new AtlasSet(uiatlas, null);
		// An empty name passes this check. Only a non-empty name that the atlas does not contain
		// makes the factory return null.
		if(string.IsNullOrEmpty(sprName) == false && atlasSet.getUISprite(sprName) == null){
			return null;
		}

		//	prefabのインスタンスを生成します
		GameObject obj = MyUtils.loadResourcePrefab("MyUISprite","Prefab/Map/Graphics");
		if(obj == null){
			return null;
		}
		
		//	componentを取り出します
		MyUISprite com = obj.GetComponent<MyUISprite>();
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
	//	MonoBehaviour
	//

	//	メンバ変数
	protected UISprite	sprRenderer = null;
	/// <summary>
	/// Caches the atlas entry for the current sprite name. getSrcWidth and getSrcHeight read it, so
	/// it must change whenever spriteName changes.
	/// </summary>
	protected UISpriteData sData = null;

	//	終了処理
	protected override void Destroy()
	{
		sprRenderer = null;
		sData = null;
		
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
			sprRenderer = this.gameObject.GetComponent<UISprite>();
		}
		// The AtlasSet is built from the atlas the prefab's UISprite already uses. sData is then
		// taken from the sprite name the UISprite currently shows.
		setAtlas(new AtlasSet(sprRenderer.atlas,null));

		//	表示中のSprite情報を取得
		sData = atlas.getUISprite(sprRenderer.spriteName);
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
	public override void setSprite(Sprite spr,bool fFixed = true)
	{
		//	対応していません
		if(spr == null){
			return;
		}
		// The Unity Sprite is used only for its name, which is looked up in the current atlas.
		setSprite(spr.name, fFixed);
	}
	public override void setSprite(string sprName,bool fFixed = true)
	{
		if(sprRenderer == null){
			return;
		}
		if(string.IsNullOrEmpty(sprName) == true){
			return;
		}

		//	設定
		sprRenderer.spriteName = sprName;
		// sData is updated together with spriteName. If the lookup gives null, the source size
		// reads as 0.
		sData = atlas.getUISprite(sprName);

		//	元サイズ
		if(fFixed){
			setViewSize(0,0);
		}
		else{
			setViewSize(viewWidth,viewHeight);
		}
	}
	
	public override void clearSprite()
	{
		if(sprRenderer == null){
			return;
		}
		
		//	Imageにも通知
		sprRenderer.spriteName = string.Empty;
		// sData is refreshed for the empty name, so the size follows whatever the atlas returns
		// for it.
		sData = atlas.getUISprite(string.Empty);
	}
	
	//	アトラスの変更
	public override void setAtlas(AtlasSet atlasSet)
	{
		//	基底クラス
		base.setAtlas(atlasSet);
		
		//	UISprite側にも変更通知
		if(sprRenderer != null){
			// Keeps the UISprite's own atlas in step with the AtlasSet. During initialize the
			// renderer is already found, so this runs there too.
			sprRenderer.atlas = atlasSet.atlas;
		}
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

		//	UISpriteに設定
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

		pos.z = gObjTrans.localPosition.z;
		// Positions are in widget local units with originPosition added. Z keeps the current
		// depth.
		gObjTrans.localPosition = pos + originPosition;
	}
	public override Vector3 getLocalPosition()
	{
		if(gObjTrans == null){
			return new Vector3(0,0,0);
		}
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
			// 保存
			viewAnchor = anchor;

			//	ピボットを変更
			Vector3 lPos = gObjTrans.localPosition;
			// Saving and restoring the local position keeps the transform fixed while the new
			// pivot shifts the image around it.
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
		sprRenderer.depth = viewDepth;
	}
	
	//
	//	サイズ
	//

	//	画像の大きさを取得
	public override int getSrcWidth()
	{
		if(sData == null){
			return 0;
		}
		// The width comes from the atlas sprite data, not from a texture rect.
		return sData.width;
	}
	public override int getSrcHeight()
	{
		if(sData == null){
			return 0;
		}
		return sData.height;
	}
	public override void setViewSize(int width,int height)
	{
		if(sprRenderer != null){
			int srcWidth = getSrcWidth();
			int srcHeight = getSrcHeight();
			
			//	設定がなければ、画像の大きさに
			if(width <= 0){
				width = srcWidth;
			}
			// A height of 0 or less falls back to the atlas height in the same way as the width
			// above.
			if(height <= 0){
				height = srcHeight;
			}
			
			//	通知
			sprRenderer.width = width;
			sprRenderer.height = height;
		}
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
