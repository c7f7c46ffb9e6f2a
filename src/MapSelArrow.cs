/*
 * A touchable arrow for choosing a move direction. setDirect picks the arrow and glow sprites for
 * a direction, setActive starts or stops the child animations while showing or hiding the arrow,
 * and a touch sends the direction to a controller object. Sprite sets and the controller are
 * static, so all arrows share them.
 */
using UnityEngine;

public class MapSelArrow : TouchObject , TouchEventInterface
{
	private const float ANIME_TIMER	= 0.25f;

	/// <summary>
	/// Loaded on first use and then kept for every arrow.
	/// </summary>
	private static Sprite[] arrowSprites		= null;
	private static Sprite[] arrowLightSprites	= null;

	private Transform gObjTrans				= null;

	[SerializeField]
	private MySpriteRenderer sArrow			= null;
	[SerializeField]
	private MySpriteRenderer sArrowLight	= null;

	private MyAnime2D[] animes				= null;

	/// <summary>
	/// A negative value is treated as 0 when Awake applies it.
	/// </summary>
	public short direct	= -1;

	//	コントローラポインタ
	private static GameObject controller	= null;
	/// <summary>
	/// Write-only; while it is unset, touches do nothing.
	/// </summary>
	public static GameObject GameController
	{
		set
		{
			controller	= value;
		}
	}

	private void loadArrowSprites()
	{
		if( arrowSprites == null )
		{
			arrowSprites		= MyUtils.getSprites( "Image/Map/SelectArrow/MapSelArrow" );
		}
		if( arrowLightSprites == null )
		{
			arrowLightSprites	= MyUtils.getSprites( "Image/Map/SelectArrow/MapSelArrow_li" );
		}
	}

	//	初期化
	protected override void Awake()
	{
		base.Awake();
		gObjTrans			= gameObject.transform;

		//	アニメーションオブジェクトを探す
		animes				= gameObject.GetComponentsInChildren<MyAnime2D>();

		//	表示設定と同時に描画優先順序を決定
		int d				= direct;
		if( d < 0 ){ d = 0; }
		setDirect( (MapDefine.MoveDirect)d );
	}
	private void OnDestroy()
	{
		if( animes != null )
		{
			foreach( MyAnime2D anime in animes )
			{
				if( anime == null ){ continue; }
				anime.stop();
			}
			animes			= null;
		}
	}

	//	向きごとの設定を行う
	public void setDirect( MapDefine.MoveDirect _direct )
	{
		direct				= (short)_direct;

		//	アニメーションの初期化
		this.loadArrowSprites();
		if( sArrow != null )
		{
			// Frames are found by name, so direction 2 selects MapSelArrow_2 and MapSelArrow_li_2.
			sArrow.setSprite( MyUtils.searchSprite( arrowSprites , "MapSelArrow_" + direct ) , true );
		}
		if( sArrowLight != null )
		{
			sArrowLight.setSprite( MyUtils.searchSprite( arrowLightSprites , "MapSelArrow_li_" + direct ) , true );
		}
	}

	public void setActive( bool flag )
	{
		if( animes != null )
		{
			foreach( MyAnime2D anime in animes )
			{
				if( anime == null ){ continue; }
				if( flag ){
					anime.play( 0 );
				} else {
					anime.stop();
				}
			}
		}
		this.gameObject.SetActive( flag );
	}

	public void setPosition( Vector3 pos )
	{
		if( sArrow != null )
		{
			// Input in world units is scaled by 100 and raised by half the sprite height, so (1.2,
			// 0.5, 0) becomes (120, 50 plus half the height, 0).
			pos				*= 100.0f;
			pos.y			+= (sArrow.getHeight() * 0.5f);
			sArrow.setLocalPosition( pos , GraphicsDefine.Anchor.None );
		}
	}

	//	TouchEvent関数
	public void onTouchEventPush( TouchPointInfo point )
	{
		if( controller == null ){ return; }
		// Passes this arrow's direction as the message argument.
		controller.SendMessage( "onTouchDirectArrow" , (MapDefine.MoveDirect)direct );
	}
	public void onTouchEventRelease( TouchPointInfo point ){}
	public void onTouchEventMove( TouchPointInfo point ){}
	public void onTouchEventCancel(){}
}
