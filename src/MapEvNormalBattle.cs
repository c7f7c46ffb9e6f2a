/*
 * Singleton battle-start effect. createIntstance loads the prefab once, positions it, starts a
 * fade toward black and parents the effect under the fade manager's object; later calls only move
 * the existing instance. playEffectAnimation plays every child MapEffBtlBase collected in Awake,
 * then schedules OnFadeOut by name after FADE_DELAY_STEP steps to run a second fade. isPlaying
 * combines the base play list with those child effects. deleteInstance destroys the object and
 * clears the singleton so the next create loads it again.
 */
using UnityEngine;

//---------------------------------------

//[MapEvNormalBattle
//	演出になるクラス
//]

[System.Serializable]
public class MapEvNormalBattle : MapEvEffect
{
	/* ---------------------------------------- */
	//singleton
	static public MapEvNormalBattle instance{ get; private set;}

	static public MapEvNormalBattle createIntstance( Vector3 position )
	{
		if( instance == null )
		{
			GameObject obj = MapResPath.instance.loadPrefab( "Battle/MapEvNormalBattle" , MapResPath.PrefabKind.Effect );

			// This local shadows the static property and is copied into it below even when loading
			// failed, leaving the singleton null so a later call loads the prefab again.
			MapEvNormalBattle instance = null;
			if( obj != null )
			{
				obj.transform.localPosition = position;

				instance =  obj.GetComponent<MapEvNormalBattle>();
			}

			MapEvNormalBattle.instance = instance;

			MapUIFadeManager fade = MapUIFadeManager.Instance; 
			fade.fadeOut( 0.72f , 0.0f , 0.75f , Color.black ,MapUIFadeManager.FadeRenderLayer.Forward );
			MyUtils.setRelationShip( fade.gameObject.transform , obj.transform , true );
		}
		else
		{
			instance.gameObject.transform.localPosition = position;
		}
		return instance;
	}

	static public void deleteInstance()
	{
		if( instance != null )
		{
			// Destroying the game object removes the effect and its children together.
			GameObject.Destroy( instance.gameObject );
			instance = null;
		}
	}
	/* ---------------------------------------- */


	private MapEffBtlBase[] effects;

	/* ---------------------------------------- */

	/** Fadeを開始するまでの待ち時間 */
	[SerializeField]
	protected ushort FADE_DELAY_STEP = 29;

	/** Fade時間 */
	[SerializeField]
	protected ushort FADE_OUT_STEP 	= 6;
	

	/* ---------------------------------------- */

	/**
	 *
	 *Initialize.
	 */
	void Awake()
	{
		//获取子
		effects = gameObject.GetComponentsInChildren<MapEffBtlBase>();
	}

	protected override void OnDestroy()
	{
		// Effects are reset to null on destroy, which makes isPlaying report false from then on.
		effects = null;

		base.OnDestroy();
	}

	override public void playEffectAnimation( bool fNegative = false  )
	{
		// effectPlayList stays null until the base call creates it, so a non-null list means
		// playback already started and a repeat call does nothing.
		if( effectPlayList != null )
		{
			return ;
		}
		
		base.playEffectAnimation( fNegative );
		
		if( effects != null )
		{
			foreach( var eff in effects )
			{
				if( eff == null )
				{
					continue ;
				}

				eff.play();
			}
		}

		{
			MapAnimeCallBack anime = MapAnimeManager.createMapAnimeObject<MapAnimeCallBack>( gameObject , false );
			if( anime != null )
			{
				// Steps convert at 90 units each, so the default 29 steps delay the fade callback
				// by 2610.
				anime.setAnimeInfo( "OnFadeOut" , FADE_DELAY_STEP * 90u );
				anime.play( 1 , 0 );
				effectPlayList.Add( anime );
			}
		}
	}

	override public bool isPlaying()
	{
		// Reporting false with no effects or no play list means an effect that was never started
		// counts as finished.
		if( effects == null )
		{
			return false;
		}
		if( effectPlayList == null )
		{
			return false;
		}

		if( base.isPlaying() )
		{
			return true;
		}
		// Null entries are skipped, so a child effect destroyed elsewhere does not keep the battle
		// effect alive.
		foreach( var eff in effects )
		{
			if( eff == null )
			{
				continue ;
			}
			if( eff.isPlay() )
			{
				return true;
			}
		}

		return false;
	}

	private void OnFadeOut()
	{
		{
			MapUIFadeManager fadeManager = MapUIFadeManager.Instance; 
			// Six steps give 6 * 90 = 540, scaled by 0.001 to 0.54 for the fade length, fading
			// from 0.75 up to 1.0.
			fadeManager.fadeOut( (float)(FADE_OUT_STEP * 90u) * 0.001f , 0.75f , 1.0f , MapUIFadeManager.FadeRenderLayer.Forward );
		}
	}

	/* ---------------------------------------- */
	/* ---------------------------------------- */
}
