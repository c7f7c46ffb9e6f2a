/*
 * Abstract base for map event effects that show an icon as a pair of sprites (the original and a
 * glow copy) and can trigger a shine burst. Subclasses call setIcon to choose a numbered sprite
 * from the shared effect atlas. playEffectAnimation records the start time and resolves the icon's
 * parent object. isPlayShine queues a callback animation that later calls OnPlayShine by name, and
 * OnPlayShine spawns the bomb effect. Queued callbacks go into animeList. isPlaying stays true
 * while any of them or the bomb is running, and clear, which also runs on destroy, tears both
 * down.
 */
using UnityEngine;

//---------------------------------------

public abstract class MapEvAnime : MapEvEffect
{
	/* ---------------------------------------- */
	protected const uint TIME_LINE_BASE = 40u;

	protected GameObject iconObj;

	/** アニメーションさせる元の画像 */
	[SerializeField]
	protected MyUI2DSprite iconOrg;

	/** 光る画像 */
	[SerializeField]
	protected MyUI2DSprite iconBlur;

	protected MapAnimeDefine.EffectIconType iconType;

	protected MapEvGetBomb bomb;

	/* ---------------------------------------- */

	private static AtlasSet effectAtlasSet;

	public static AtlasSet EffectAtlasSet 
	{
		get
		{
			// The sheet is loaded on first access and then kept in the static field, so every
			// instance shares one loaded sprite sheet.
			if( effectAtlasSet.spriteSheet == null )
			{
				effectAtlasSet.spriteSheet = MapResPath.instance.loadSprites( "MapEventEffect" , MapResPath.ImageKind.Def );
			}
			return effectAtlasSet;
		}
	}

	/* ---------------------------------------- */
	protected MapAnimeList animeList = new MapAnimeList();

	/* ---------------------------------------- */
	protected int depth;

	/* ---------------------------------------- */
	/**
	 *
	 *Initialize.
	 */
	protected override void Start()
	{
		base.Start();
	}

	protected override void OnDestroy()
	{
		clear();
	}
	virtual public void initialize()
	{
		if( iconOrg != null )
		{
			// iconObj is the parent of the original sprite, not the sprite itself, and stays
			// unassigned when iconOrg is not set.
			iconObj = iconOrg.transform.parent.gameObject;
		}
	}

	protected virtual void setIcon( MapAnimeDefine.EffectIconType iType )
	{
		iconType = iType;
		int iIndex = (int)iType;
		
		// The enum value is zero-padded to four digits, e.g. value 3 gives "MapEventGetText0003",
		// and both sprites get that same name.
		string sprName = "MapEventGetText" + string.Format( "{0:D4}" , iIndex );
		
		if( iconOrg != null )
		{
			iconOrg.setAtlas( EffectAtlasSet );
			iconOrg.setSprite( sprName , true );
		}
		if( iconBlur != null )
		{
			iconBlur.setAtlas( EffectAtlasSet );
			iconBlur.setSprite( sprName , true );
		}
	}

	/* ---------------------------------------- */
	override public void playEffectAnimation( bool fNegative = false )
	{
		playStartTime = SingletonMonoBehaviour<MapAnimeManager>.Instance.animeLapsedTime;

		initialize();
	}

	protected bool isPlayShine( uint delay )
	{
		// Returns false without scheduling anything when the settings have no shine set for this
		// icon type or the callback object cannot be created.
		MapEventShineSet shineSet = SingletonMonoBehaviour< MapEventSetting >.Instance.getEventShineSet( iconType );
		if( shineSet == null ) return false;

		MapAnimeCallBack cb = MapAnimeManager.createMapAnimeObject<MapAnimeCallBack>( gameObject , false );
		if( cb == null )
		{
			return false;
		}
		
		// The callback is bound by the method name string, which must match OnPlayShine below.
		cb.setAnimeInfo( "OnPlayShine" , delay );
		cb.play( 1 , 0 );

		animeList.Add( cb );

		return true;
	}

	private void OnPlayShine()
	{
		MapEventShineSet shineSet = SingletonMonoBehaviour< MapEventSetting >.Instance.getEventShineSet( iconType );
		if( shineSet == null )
		{
			return;
		}

		int score = 0;
		
		// Only the Orb icon passes a score, the saved orb count, to getTarget; every other icon
		// type passes 0.
		if( iconType == MapAnimeDefine.EffectIconType.Orb )
		{
			score = SaveManager.Instance.sugorokudata.data.Item.Orb;
		}
		
		bomb = MapEvGetBomb.createInstance( gObjTrans , shineSet.getTarget( score ) , shineSet.getColor() );
		bomb.playEffectAnimation();
	}


	/* ---------------------------------------- */

	public void clear()
	{
		animeList.clear();

		// The Unity object bool test also treats an already destroyed bomb as absent.
		if( bomb )
		{
			GameObject.Destroy( bomb.gameObject );
			bomb = null;
		}
	}
	override public bool isPlaying()
	{
		if( animeList.isPlay() )
		{
			return true;
		}
		if( bomb != null )
		{
			return bomb.isPlaying();
		}
		return false;
	}

	virtual public void setDepth( int d )
	{
		depth = d;
		// depth keeps d as given, while each sprite receives d through addDepth.
		if( iconOrg != null )
		{
			iconOrg.addDepth( d );
		}
		if( iconBlur != null )
		{
			iconBlur.addDepth( d );
		}
	}
	/* ---------------------------------------- */
	/* ---------------------------------------- */
}
