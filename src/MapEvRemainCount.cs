/*
 * Pop-up that shows a signed number followed by a fixed image, such as dice steps remaining.
 * createIntstance loads the prefab and stores the value, depth and white flag through initialize.
 * Start runs later, builds the body text, attaches the number and body sprites and lays them out
 * side by side, centered on the object. playEffectAnimation schedules either a drop-and-shake
 * entry or a scale-up pop, optional gray/white flashing, and a final fading move. Every one of
 * these is timed from the EFF_ constants.
 */
using UnityEngine;

//---------------------------------------

/** 例:)サイコロの残りの歩数
 */
public class MapEvRemainCount : MapEvEffect
{
	/* ---------------------------------------- */

	public const uint EFF_POPUP_TIME = 200u;
	/// <summary>
	/// All four timings are in the animation manager's time units and are used both as durations
	/// and as start delays passed to play.
	/// </summary>
	public const uint EFF_POPUP_SLIDE_TIME = 200u;
	public const uint EFF_VIEW_TIME = 1200u;
	public const uint EFF_FADEOUT_TIME = 400u;


	[SerializeField]
	protected MapEventImageNumberPN evNumber;

	protected MyImageText bodyText;

	[SerializeField]
	protected int depth;

	[SerializeField]
	protected int viewValue;

	[SerializeField]
	protected Shader whiteShader;

	private MapAnimeColorRepeat whiteAnime;

	private bool fWhiteOn;

	protected int totalViewWidth;

	protected int totalViewHeight;
	/* ---------------------------------------- */

	/**
	 *
	 *Initialize.
	 */
	protected override void Start()
	{
		base.Start();

		// bodyText is only created here, so calling playEffectAnimation before Start returns early
		// on the null check.
		bodyText = MyImageText.createInstance( 0, 0, depth, null,GraphicsDefine.Anchor.Center );
		bodyText.setParent( gameObject );

		attachViewSprite();

		// Width is the sum of both parts, while height is taken from the body text alone.
		totalViewWidth  = evNumber.getWidth() + bodyText.getWidth();
		totalViewHeight = bodyText.getHeight();

		// Centering example: with a total width of 100 the number's left edge is at -50 and the
		// body starts at -50 plus the number's width.
		float x = -totalViewWidth * 0.5f;

		evNumber.setPosition( x , 0 , GraphicsDefine.Anchor.CenterLeft );
		x += evNumber.getWidth();
		bodyText.setPosition( x , 0 , GraphicsDefine.Anchor.CenterLeft );
	}

	static public MapEvRemainCount createIntstance( int _value , Vector3 position , int _depth , bool white = false )
	{
		GameObject obj = MapResPath.instance.loadPrefab( "MapEvRemainCount" , MapResPath.PrefabKind.Effect );
		MapEvRemainCount instance = null;
		if( obj != null )
		{
			obj.transform.localPosition = position;

			instance =  obj.GetComponent<MapEvRemainCount>();

			// initialize runs straight after loading and before Unity calls Start, so Start
			// already sees the value and depth.
			instance.initialize( _value , _depth , white );
		}
		return instance;
	}

	protected void initialize( int _value , int _depth , bool white )
	{
		depth 		= _depth;
		viewValue 	= _value;
		fWhiteOn	= white;
	}

	virtual protected void attachViewSprite()
	{
		// The sheet is loaded and wrapped in a new AtlasSet on every call rather than shared.
		Sprite[] sprites = MapResPath.instance.loadSprites( "MapEventEffect" , MapResPath.ImageKind.Def );
		AtlasSet atlasSet = new AtlasSet( null , sprites );

		MyImageBase sprite = null;
		
		if( evNumber != null )
		{
			GameObject numObj = new GameObject();
			MyUtils.setRelationShip( gameObject.transform , numObj.transform , true );
			// The number gets depth + 1, one above the body text. Its initialize receives the
			// absolute value, and the sign is applied separately by setValue.
			evNumber.initialize( numObj , depth+1 , Mathf.Abs( viewValue ) );
			evNumber.setValue( viewValue );
			
		}
		sprite = MySpriteRenderer.createInstance( atlasSet ,"MapEventAdvanceMass" , 0 , 0 );
		if( sprite != null )
		{
			bodyText.attachSprite( sprite );
		}
	}

	virtual public int getWidth()
	{
		// Returns the layout width scaled by the current local x scale, e.g. 120 at scale 0.5
		// gives 60.
		return (int)(totalViewWidth * gObjTrans.localScale.x);
	}
	virtual public int getHeight()
	{
		return (int)(totalViewHeight * gObjTrans.localScale.y);
	}

	public MyImageText getBodySprites()
	{
		return bodyText;
	}

	public MyImageText getNumberSprites()
	{
		return evNumber.textSprite;
	}
	
	override public void playEffectAnimation( bool fNegative = false  )
	{
		if( evNumber == null )
		{
			return ;
		}
		if( bodyText == null )
		{
			return;
		}

		if( effectPlayList != null )
		{
			return ;
		}

		base.playEffectAnimation( fNegative );

		float moveCoef = 1.0f;
		if( fNegative )
		{
			// In the negative case the scale is set to the inverse of the parent's world x scale,
			// which offsets the parent's scaling.
			Vector3 parentLocalScale = gObjTrans.parent.lossyScale;

			setScale( 1.0f/parentLocalScale.x );

			float addHeight = 0.4f;

			{
				/* 下から伸びるよう予め位置を補正しておく */
				Vector3 setPos = gObjTrans.localPosition;
				// The object is raised by 0.4 here and then moved down by 0.4 during the slide, so
				// it lands back where it was placed.
				setPos.y += addHeight;
				gObjTrans.localPosition = setPos;
			}

			{
				MapAnimeMoveAppear anime = MapAnimeManager.createMapAnimeObject<MapAnimeMoveAppear>( gameObject , false );
				if( anime != null )
				{
					anime.setAnimeInfo( new Vector3( 0 , -addHeight , 0 ) , EFF_POPUP_SLIDE_TIME , MapAnimeDefine.DeleteType.Def );
					anime.play( 1 , 0 );
					effectPlayList.Add( anime );
				}
			}

			{
				MapAnimeVibe anime = MapAnimeManager.createMapAnimeObject<MapAnimeVibe>( gameObject , false );
				if( anime != null )
				{
					anime.setAnimeInfo( 0.1f , EFF_POPUP_SLIDE_TIME , MapAnimeVibe.VibeType.Horizone );
					// The horizontal shake runs 3 times.
					anime.play( 3 , 0 );
					effectPlayList.Add( anime );
				}
			}
			
			// A coefficient of -1 makes the final fading move go down instead of up.
			moveCoef = -1.0f;
		}
		else
		{
		
			// The object starts at zero scale and grows to 1 over 200 while rising 0.4. After a
			// 200 delay it drops 0.2 over the next 200, ending 0.2 above where it started.
			setScale( 0.0f );
			{
				/* 出てくる */
				MapAnimeScale anime = MapAnimeManager.createMapAnimeObject<MapAnimeScale>( gameObject , false );
				if( anime != null )
				{
					anime.setAnimeInfo( new Vector3( 1.0f , 1.0f , 1.0f ) , EFF_POPUP_TIME );
					anime.play( 1 , 0 );
					effectPlayList.Add( anime );
				}
			}
			{
				MapAnimeMoveAppear anime = MapAnimeManager.createMapAnimeObject<MapAnimeMoveAppear>( gameObject , false );
				if( anime != null )
				{
					anime.setAnimeInfo( new Vector3( 0 , 0.4f , 0 ) , EFF_POPUP_SLIDE_TIME , MapAnimeDefine.DeleteType.Def  );
					anime.play( 1 , 0 );
					effectPlayList.Add( anime );
				}
			}


			{
				MapAnimeMove anime = MapAnimeManager.createMapAnimeObject<MapAnimeMove>( gameObject , false );
				if( anime != null )
				{
					anime.setAnimeInfo( new Vector3( 0 , -0.2f , 0 ) , EFF_POPUP_TIME );
					anime.play( 1 , EFF_POPUP_SLIDE_TIME );
					effectPlayList.Add( anime );
				}
			}
		}
		/* ---------------------------------------- */

		/* white out/in */
		if( fWhiteOn )
		{
			{
				MapAnimeCallBack anime = MapAnimeManager.createMapAnimeObject<MapAnimeCallBack>( gameObject , false );
				// onWhiteOut fires at 200, once the pop is done.
				anime.setAnimeInfo( "onWhiteOut" , 0 );
				anime.play( 1 , EFF_POPUP_TIME );
				effectPlayList.Add( anime );
			}
			{
				MapAnimeCallBack anime = MapAnimeManager.createMapAnimeObject<MapAnimeCallBack>( gameObject , false );
				anime.setAnimeInfo( "onWhiteIn" , 0 );
				// onWhiteIn fires at 1200 - 400 = 800.
				anime.play( 1 , EFF_VIEW_TIME - EFF_FADEOUT_TIME );
				effectPlayList.Add( anime );
			}
		}


		{
			MapAnimeMoveDelete anime = MapAnimeManager.createMapAnimeObject<MapAnimeMoveDelete>( gameObject , false );
			if( anime != null )
			{
				anime.setAnimeInfo( new Vector3( 0 , moveCoef , 0 ) , EFF_FADEOUT_TIME , MapAnimeDefine.DeleteType.FadeOut );
				// The fading move starts at 200 + 1200 = 1400 and lasts 400, ending at 1800, which
				// is the total stored below.
				anime.play( 1 , EFF_POPUP_SLIDE_TIME + EFF_VIEW_TIME );
				effectPlayList.Add( anime );
			}
	
			totalEffectPlayTime = (ushort)(EFF_POPUP_SLIDE_TIME + EFF_VIEW_TIME + 
								 EFF_FADEOUT_TIME);
		}
	}

	private void onWhiteOut()
	{
		// Calling onWhiteIn first removes any earlier flash and applies the white shader and gray
		// color. The repeating gray-to-white animation then runs until onWhiteIn deletes it again.
		onWhiteIn();
		whiteAnime = MapAnimeManager.createMapAnimeObject<MapAnimeColorRepeat>( gameObject , false );
		if( whiteAnime != null )
		{
			whiteAnime.setAnimeInfo( Color.gray , Color.white , 300 , true , true );
			whiteAnime.play( 1 , 0 );
		}
	}
	private void onWhiteIn()
	{
		if( whiteAnime != null )
		{
			MapAnimeManager.deleteMapAnimeObject( whiteAnime );
			whiteAnime = null;
		}
		if( evNumber != null )
		{
			// A slot index of -1 is applied to every sprite in the text, the same as for the body
			// text below.
			evNumber.textSprite.setShader( -1 , whiteShader );
			evNumber.textSprite.setColor( -1 , Color.gray );
		}
		if( bodyText != null )
		{
			bodyText.setShader( -1 , whiteShader );
			bodyText.setColor( -1 , Color.gray );
		}
	}
	/* ---------------------------------------- */
	/* ---------------------------------------- */
	/* ---------------------------------------- */
}
