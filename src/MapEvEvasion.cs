/*
 * Plays a fixed sequence of sprite animations on an effect sprite and on a separate icon sprite,
 * moving on one step each time the previous step's animations finish. play resets the step to Init
 * and immediately starts Crack. Update then calls updateAnimation whenever animeList reports
 * nothing playing, moving through Bomb, Shine and Evasion to End. Every duration is a frame count
 * multiplied by timeLineBase, so the caller's timeline value sets the overall speed. isPlaying is
 * false before play and after End, which also stops Update from advancing further.
 */
using UnityEngine;


public class MapEvEvasion : MonoBehaviour
{
#region enum tiny class struct interface


	/// <summary>
	/// Frame counts, each multiplied by timeLineBase to get a duration; with a timeline of 33 the
	/// crack wait lasts 330.
	/// </summary>
	private const byte CRACK_FRAME			= 10;
	private const byte BOMB_FRAME			= 2;
	private const byte SHINE_FRAME			= 10;
	private const byte SHINE_ICON_FRAME		= 2;
	private const byte EVASION_FADEIN_FRAME	= 6;
	private const byte EVASION_WHITEIN_FRAME= 6;
	private const byte WAIT_FRAME			= 10;
	
	/// <summary>
	/// Order matters: updateAnimation increments the step before switching on it, so Init is
	/// followed by Crack and Evasion by End.
	/// </summary>
	private enum AnimeStep
	{
		Init,
		Crack,
		Bomb,
		Shine,
		Evasion,
		End
	}
	
#endregion
#region member var
	MyUI2DSprite sprEvasion;
	MyUI2DSprite sprIcon;
	
	MapColor mColor;
	
	/// <summary>
	/// Holds the current step's animations; Update only advances once this list reports that none
	/// is playing.
	/// </summary>
	protected MapAnimeList animeList = new MapAnimeList();
	
	private uint timeLineBase;
	private int viewDepth;
	private AnimeStep step;

#endregion
#region static method

	/// <summary>
	/// Stores timeline, depth and icon on the component and parents the effect under the icon's
	/// parent, so both sit in one hierarchy. Returns null when the prefab can't be loaded or lacks
	/// the component.
	/// </summary>
	public static MapEvEvasion createInstance( MyUI2DSprite icon, int depth, uint timeline )
	{
		MapEvEvasion result = null;
		GameObject prefab = MyUtils.loadResourcePrefab( "MapEvEvasion", "Prefab/Map/EventEffect" );
		if( prefab != null )
		{
			result = prefab.GetComponent<MapEvEvasion>();
			if( result != null )
			{
				result.timeLineBase = timeline;
				result.viewDepth = depth;
				result.sprIcon = icon;
			}
			if( icon != null )
			{
				MyUtils.setRelationShip( icon.gameObject.transform.parent, prefab.transform );
			}
		}
		return result;
	}
	
#endregion
#region MonoBehaviour method

	private void Awake()
	{
		sprEvasion = gameObject.GetComponent<MyUI2DSprite>();
		mColor = MapColor.attach( gameObject );
		// Init keeps isPlaying false until play is called.
		step = AnimeStep.Init;
	}

	private void OnDestroy()
	{
		if (animeList != null) 
		{
			animeList.clear();
			animeList = null;
		}
				
		if( mColor != null )
		{
			MapColor.detach( mColor );
			mColor = null;
		}
	}
	
	private void Update()
	{
		if( !isPlaying() )
		{
			return;
		}
		
		if( animeList == null )
		{
			return;
		}
		
		// Advances exactly one step per finished batch. The End step queues nothing, so after
		// Evasion's wait the step reaches End and Update stops through isPlaying.
		if( !animeList.isPlay() )
		{
			updateAnimation();
		}
	}

#endregion
	//================================================================
	// main
	//================================================================
#region main method

	public void play()
	{
		// Prepares the effect sprite with the shared atlas, depth, full alpha and unit scale
		// before the first step.
		if( sprEvasion != null )
		{
			sprEvasion.setAtlas(MapEvAnime.EffectAtlasSet);
			sprEvasion.addDepth( viewDepth );
			sprEvasion.setAlpha( 1f );
			sprEvasion.setLocalScale( 1f );
		}
		// Resetting to Init lets a repeated play start over; the call below moves straight on to
		// Crack.
		step = AnimeStep.Init;
		updateAnimation();
	}

	private void updateAnimation()
	{
		MapAnimeScalePath animeScalePath = null;
		MapAnimeColorPath animeColorPath = null;
		MapAnimeColor animeColor = null;
		MapAnimeWait animeWait = null;
		
		// Increments first, so the case that runs is the step after the current one.
		step++;
		switch( step )
		{
		case AnimeStep.Crack:
			if( sprEvasion != null )
			{
				sprEvasion.setSprite("hajike01", true);
			}
			animeWait = MapAnimeManager.createMapAnimeObject<MapAnimeWait>( gameObject, false );
			if (animeWait != null)
			{
				// Crack only shows the first sprite and waits CRACK_FRAME timeline units.
				animeWait.setAnimeInfo(timeLineBase*CRACK_FRAME);
				animeWait.play(1);
				animeList.Add(animeWait);
			}
			break;
			
		case AnimeStep.Bomb:
			// 1/6, about 0.167; the color animation below uses 1 - 1/6, about 0.833, as its alpha
			// value.
			float bombScale = 1.0f/6.0f;
			if( sprEvasion != null )
			{
				sprEvasion.setSprite("hajike02", true);
				animeScalePath = MapAnimeManager.createMapAnimeObject<MapAnimeScalePath>( gameObject, false );
				if (animeScalePath != null)
				{
					animeScalePath.setStartScale(Vector3.one);
					animeScalePath.addAnimeInfo(new Vector3(bombScale, bombScale, bombScale), 0, (uint)(timeLineBase*BOMB_FRAME));
					animeScalePath.play(1);
					animeList.Add(animeScalePath);
				}
				
				animeColor = MapAnimeManager.createMapAnimeObject<MapAnimeColor>( gameObject, false );
				if (animeColor != null)
				{
					animeColor.setAnimeInfo(Color.white, new Color(-1f, -1f, -1f, 1f - bombScale), (uint)(timeLineBase*BOMB_FRAME), true);
					animeColor.play(1);
					animeList.Add(animeColor);
				}
			}
			if( sprIcon != null )
			{
				animeScalePath = MapAnimeManager.createMapAnimeObject<MapAnimeScalePath>( sprIcon.gameObject, false );
				if (animeScalePath != null)
				{
					animeScalePath.setStartScale(Vector3.one);
					animeScalePath.addAnimeInfo(new Vector3(bombScale, bombScale, bombScale), 0, (uint)(timeLineBase*BOMB_FRAME));
					animeScalePath.play(1);
					animeList.Add(animeScalePath);
				}

				// Float division: 1.0f/2 gives 0.5, so the icon's alpha value is 1 - 0.5 = 0.5.
				const float eightFrameAlpha = 1.0f/BOMB_FRAME;
				animeColor = MapAnimeManager.createMapAnimeObject<MapAnimeColor>( sprIcon.gameObject, false );
				if (animeColor != null)
				{
					animeColor.setAnimeInfo(Color.white, new Color(-1f, -1f, -1f, 1f - eightFrameAlpha), (uint)(timeLineBase*BOMB_FRAME), true);
					animeColor.play(1);
					animeList.Add(animeColor);
				}
			}
			break;
			
		case AnimeStep.Shine:
			// 5/6, about 0.833. The effect sprite's scale runs over SHINE_ICON_FRAME, while its
			// color runs over the longer SHINE_FRAME.
			float shineScale = 5.0f/6.0f;
			if( sprEvasion != null )
			{
				sprEvasion.setSprite("hajike03", true);
				animeScalePath = MapAnimeManager.createMapAnimeObject<MapAnimeScalePath>( gameObject, false );
				if (animeScalePath != null)
				{
					animeScalePath.setStartScale(Vector3.one);
					animeScalePath.addAnimeInfo(new Vector3(shineScale, shineScale, shineScale), 0, (uint)(timeLineBase*SHINE_ICON_FRAME));
					animeScalePath.play(1);
					animeList.Add(animeScalePath);
				}
				
				animeColor = MapAnimeManager.createMapAnimeObject<MapAnimeColor>( gameObject, false );
				if (animeColor != null)
				{
					animeColor.setAnimeInfo(Color.white, new Color(-1f, -1f, -1f, 0.01f), (uint)(timeLineBase*SHINE_FRAME), true);
					animeColor.play(1);
					animeList.Add(animeColor);
				}
			}
			if( sprIcon != null )
			{
				animeScalePath = MapAnimeManager.createMapAnimeObject<MapAnimeScalePath>( sprIcon.gameObject, false );
				if (animeScalePath != null)
				{
					animeScalePath.setStartScale(Vector3.one);
					animeScalePath.addAnimeInfo(new Vector3(shineScale, shineScale, shineScale), 0, (uint)(timeLineBase*SHINE_ICON_FRAME));
					animeScalePath.play(1);
					animeList.Add(animeScalePath);
				}

				// Reuses the variable as 1/2 = 0.5, giving the icon's starting alpha 1 - 0.5 =
				// 0.5.
				shineScale = 1.0f/SHINE_ICON_FRAME;
				animeColor = MapAnimeManager.createMapAnimeObject<MapAnimeColor>( sprIcon.gameObject, false );
				if (animeColor != null)
				{
					animeColor.setAnimeInfo(new Color(-1f, -1f, -1f, 1f - shineScale), new Color(-1f, -1f, -1f, 0.01f), (uint)(timeLineBase*SHINE_ICON_FRAME), true);
					animeColor.play(1);
					animeList.Add(animeColor);
				}
			}
			break;
			
		case AnimeStep.Evasion:
			if( sprEvasion != null )
			{
				// The effect sprite is hidden here while the icon switches to its final sprite.
				sprEvasion.setAlpha(0.01f);
			}
			if( sprIcon != null )
			{
				sprIcon.setSprite("MapEventGetText0152", true);
				animeScalePath = MapAnimeManager.createMapAnimeObject<MapAnimeScalePath>( sprIcon.gameObject, false );
				if (animeScalePath != null)
				{
					// Icon scale starts at 2 and is given -1 over the fade-in length.
					animeScalePath.setStartScale(2f);
					animeScalePath.addAnimeInfo(-Vector3.one, 0, (uint)(timeLineBase*EVASION_FADEIN_FRAME));
					animeScalePath.play(1);
					animeList.Add(animeScalePath);
				}

				animeColorPath = MapAnimeManager.createMapAnimeObject<MapAnimeColorPath>( sprIcon.gameObject, false );
				if (animeColorPath != null)
				{
					Color c = Color.white;
					c.a = 0.01f;
					animeColorPath.setStartColor(c);
					animeColorPath.addAnimeInfo(0.01f, 1f, 0, (uint)(timeLineBase*EVASION_WHITEIN_FRAME), true);
					// The second color segment follows the white-in and lasts timeLineBase*6.
					animeColorPath.addAnimeInfo(Color.white, Color.gray, 0, (uint)(timeLineBase*6), true);
					animeColorPath.play(1);
					animeList.Add(animeColorPath);
				}
			}
			animeWait = MapAnimeManager.createMapAnimeObject<MapAnimeWait>( gameObject, false );
			if (animeWait != null)
			{
				animeWait.setAnimeInfo(timeLineBase*WAIT_FRAME);
				// Delayed by the fade-in plus white-in frames, 6 + 6 = 12, then waits 10 more. The
				// wait therefore ends 22 timeline units after the step starts, later than every
				// other Evasion animation.
				animeWait.play(1, (uint)(timeLineBase*(EVASION_FADEIN_FRAME+EVASION_WHITEIN_FRAME)));
				animeList.Add(animeWait);
			}
			break;
		}
	}

#endregion
#region accessor method

	public bool isPlaying()
	{
		// False both before play and after the sequence has reached End.
		if(step == AnimeStep.Init)
		{
			return false;
		}
		
		return step != AnimeStep.End;
	}
	
	public void setDepth(int depth)
	{
		// Stored for the next play, which passes it to addDepth again, and applied to the effect
		// sprite now if that sprite exists.
		viewDepth = depth;
		if (sprEvasion!=null)
			sprEvasion.addDepth(viewDepth);
	}

#endregion
}
