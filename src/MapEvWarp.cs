/*
 * Warp effect attached to an existing object. createInstance reuses the component if it is already
 * present. playEffectAnimation loads the warp sprite sheet and collects frames numbered with
 * consecutive four-digit indexes from 0 up to the first gap. It plays those frames once on a new
 * holder object placed slightly above the target. At the midpoint of that animation it starts a
 * 200-unit scale animation on the target, with the axis chosen by fNegative.
 */
using UnityEngine;
using System.Collections.Generic;

/* -------------------- */
//演出--MapEvWarp

//---------------------------------------

public class MapEvWarp : MapEvEffect
{
	/* ---------------------------------------- */

	/* ---------------------------------------- */
	
	static public MapEvWarp createInstance( GameObject gObj )
	{
		if( gObj == null )
		{
			return null;
		}
		// Reusing an existing component avoids adding a second MapEvWarp to the same object.
		MapEvWarp instance = gObj.GetComponent<MapEvWarp>();
		if( instance == null )
		{
			instance = gObj.AddComponent< MapEvWarp >();
		}
		return instance;
	}

	/* ---------------------------------------- */
	/* ---------------------------------------- */

	// Use this for initialization
	protected override void Start()
	{
		base.Start();
	}


	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
	/* ---------------------------------------- */

	override public void playEffectAnimation( bool fNegative = false  )
	{
		// A non-null play list means playback already started, so a repeat call does nothing.
		if( effectPlayList != null )
		{
			return ;
		}
		
		base.playEffectAnimation( fNegative );

		Sprite[] warpSprites = MapResPath.instance.loadSprites( "MapEventWarp" , MapResPath.ImageKind.Def );
		if( warpSprites == null )
		{
			return ;
		}
		GameObject holder = new GameObject();
		// The holder is parented to the stage world rather than to this object, so this object's
		// scale animation below does not affect it.
		SingletonMonoBehaviour<MapStageWorld>.Instance.addChildObject( holder );


		List<Sprite> warpSpriteAnime = new List<Sprite>();
		List<int> spriteAnimeFrames = new List<int>();
		int i = 0;
		Sprite spr;

		// The loop ends at the first missing index. Frames 0000 to 0007 leave i at 9, because it
		// also counts the failed lookup, giving an effectTime of 900.
		do
		{
			spr = MyUtils.searchSprite( warpSprites , "MapEventWarp" + string.Format( "{0:D4}" , i ) );
			if( spr != null )
			{
				warpSpriteAnime.Add( spr );
				spriteAnimeFrames.Add( i );
			}
			i++;
		}while( spr != null );
		uint effectTime = (uint)(i*100);

		/* spriteAnimation
		 *
		 */
		
		MapSpriteAnimation mapSpriteAnimation
			= MapAnimeManager.createMapAnimeObject<MapSpriteAnimation>( holder , true );
		if( mapSpriteAnimation != null )
		{
			
			mapSpriteAnimation.setAnimeInfo( spriteAnimeFrames.ToArray() , warpSpriteAnime.ToArray() , effectTime );
			//1回再生
			mapSpriteAnimation.play( 1 , 0 );
			effectPlayList.Add( mapSpriteAnimation );
		}


		Vector3 pos = gameObject.transform.localPosition;
		// The holder is placed 0.64 above this object's local position.
		pos.y += 0.64f;
		holder.transform.localPosition = pos;

		holder.renderer.sortingOrder = 6001;

		// ToArray has already copied the lists, so clearing them does not affect the animation.
		warpSpriteAnime.Clear();
		warpSpriteAnime = null;

		spriteAnimeFrames.Clear();
		spriteAnimeFrames = null;

		/* scaleアニメ
		 *
		 */
		if( fNegative )
		{
			{
				/* 出てくる */
				MapAnimeScale anime = MapAnimeManager.createMapAnimeObject<MapAnimeScale>( gameObject , false );
				if( anime != null )
				{
					// The negative case scales toward y = -1, a vertical flip; the other branch
					// scales toward x = -1, a horizontal flip.
					anime.setAnimeInfo( new Vector3( 1.0f , -1.0f , 0.0f ) , 200u );
					// Shifting right by one halves the time, e.g. 900 becomes 450, so the flip
					// starts halfway through the warp frames.
					anime.play( 1 , effectTime >> 1 );
					effectPlayList.Add( anime );
				}
			}
		}
		else
		{
			{
				/* 出てくる */
				MapAnimeScale anime = MapAnimeManager.createMapAnimeObject<MapAnimeScale>( gameObject , false );
				if( anime != null )
				{
					anime.setAnimeInfo( new Vector3( -1.0f , 1.0f , 0.0f ) , 200u );
					anime.play( 1 , effectTime >> 1 );
					effectPlayList.Add( anime );
				}
			}
		}
		
	}
	/* ---------------------------------------- */
	/* ---------------------------------------- */
}
