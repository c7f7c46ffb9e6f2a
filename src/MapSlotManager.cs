/*
 * Runs a slot-reel show as a frame-driven state machine: each exec step returns the delegate to
 * run on the next Update, or null to stop. start() draws the outcome first, from a forced item or
 * the shared Tresure probability lottery, possibly turned into a near-miss pair. It writes that
 * icon to every reel and the dummy icon to the middle reel, then queues the appear step. The steps
 * play the appear effects, spin the reels, play cut-ins, stop the left and right reels before the
 * middle one (or all at once for a super slot), compare icons, start hit or miss BGM and end in
 * Status.Stop. Callers poll isStop(), read the winning id, then call close(), which plays the
 * disappear effects and destroys the object. The static sprites and flags are shared by every
 * instance and reset when the registered instance is destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using System;

public class MapSlotManager : SingletonMonoBehaviour<MapSlotManager>
{
	/// <summary>
	/// Returns its own type, so each step names its successor; Update stores the result back into
	/// execFunc.
	/// </summary>
	public delegate SlotExecuteFunction SlotExecuteFunction();

	/// <summary>
	/// Outside this class only Stop is observable (isStop), and OnClick acts only while the state
	/// is Role.
	/// </summary>
	protected enum Status : byte
	{
		None,
		Appear,
		RoleInit,
		Role,
		WaitMass,
		Stop,
		DisAppear,
	}

	/// <summary>
	/// Delays in seconds handed to MapReel.setStopTime; the all-stop value is also halved for the
	/// right reel in the normal sequence.
	/// </summary>
	public const float REEL_STOP_TIME = 0.5f;
	public const float REEL_ALL_STOP_TIME = 2.0f;
	/// <summary>
	/// Countdown before Status.Stop after a match; the blank delay is used after a mismatch.
	/// </summary>
	public const float DELAY_MASS_EVENT_TIME = 0.2f;
	public const float DELAY_BLANK_EVENT_TIME = 0.3f;

	/// <summary>
	/// Loaded once in Awake and shared by all instances until the registered instance's OnDestroy
	/// clears it.
	/// </summary>
	private static UnityEngine.Sprite[] slotUISprites = null;
	/// <summary>
	/// Set by setSlotType; selects the all-reels-at-once stop, the super stop SE and a lottery with
	/// blanks excluded.
	/// </summary>
	private static bool fSuper = false;
	/// <summary>
	/// Nothing in this class assigns it, so execSlotAppear takes the auto path.
	/// </summary>
	private static bool fAuto = true;

	private List<MapReel> reels = null;
	private List<MapSlotAnimeBase> effects = null;

	/// <summary>
	/// Current step; null means idle, and start() refuses to run unless it is null.
	/// </summary>
	private SlotExecuteFunction execFunc = null;

	private bool fNoBlank = false;

	/// <summary>
	/// NoData means no forced result; start() consumes a forced item once and resets it.
	/// </summary>
	private MapReelData.IconType forcedItem = MapReelData.IconType.NoData;

	private Status status = Status.None;

	private SoundPlayer soundSe = null;

	public UnityEngine.Transform hit7EffParent = null;

	/// <summary>
	/// -2 means not yet drawn, -1 means the reels did not match (set by execCheckGather), otherwise
	/// an icon id.
	/// </summary>
	private int winningId = -2;
	/// <summary>
	/// Icon put on the middle reel for a near-miss; -1 when there is none.
	/// </summary>
	private int dummyId = -1;
	/// <summary>
	/// False while an instance lives (set in Awake), true again after the registered instance is
	/// destroyed.
	/// </summary>
	private static bool fDelete = true;
	public static bool IsDelete{
		get{
			return fDelete;
		}
	}

	/// <summary>
	/// Set by OnClick so a second tap is ignored; start() clears it.
	/// </summary>
	public bool fSkip = false;

	private float massEventWaitTime =0f;

	/// <summary>
	/// Configures the shared Tresure lottery table and the super flag; call it before start(),
	/// which draws from those ids.
	/// </summary>
	public static void setSlotType( int itemId, int baseId, bool _fSuper )
	{
		MapSlotProbabilityManager slotProb = MapSlotProbabilityManager.getInstance( MapSlotProbabilityManager.SlotType.Tresure );
		slotProb.initializeProbabilityTable( itemId, baseId );
		fSuper = _fSuper;
	}
	public static bool isSuperSlot(){return fSuper;}

	private void Awake()
	{
		// Only the registered singleton survives; duplicates destroy their GameObject before
		// touching shared state.
		if( this != SingletonMonoBehaviour<MapSlotManager>.Instance )
		{
			UnityEngine.GameObject.Destroy( this.gameObject );
			return;
		}

		MapResPath.create();

		//components list up
		reels = new List<MapReel>();

		if( reels != null )
		{
			reels.AddRange( this.gameObject.transform.GetComponentsInChildren<MapReel>() );
			// Sorted left to right, so index 0 is the left reel, 1 the middle and 2 the right; the
			// stop sequence relies on this order.
			reels.Sort( sortReelByPosition );
		}

		effects = new List<MapSlotAnimeBase>();

		if( effects != null )
		{
			effects.AddRange( this.gameObject.transform.GetComponentsInChildren<MapSlotAnimeBase>() );
		}
		//end

		if( slotUISprites == null )
		{
			 slotUISprites = MapReelData.getItemSlotReelSprites( "ItemSlot" );
		}
		forcedItem = MapReelData.IconType.NoData;

		// Sound player bound to this object; playSE skips silently when it is missing.
		soundSe = SoundPlayer.create( this.gameObject );
		winningId = -2;
		dummyId = -1;
		fSkip = false;

		execFunc = null;
		status = Status.None;

		fDelete = false;
	}

	/// <summary>
	/// Only the registered instance clears the statics, so a destroyed duplicate does not wipe the
	/// live slot's sprites or flags.
	/// </summary>
	protected override void OnDestroy()
	{
		if( this == SingletonMonoBehaviour<MapSlotManager>.Instance )
		{
			MapEvBonusHit7.deleteEvent();
			if( reels != null )
			{
				int	reelsCount = reels.Count;
				for( int i = reelsCount - 1; i >= 0; --i )
				{
					reels.RemoveAt( i );
				}
				reels = null;
			}
			if( soundSe != null )
			{
				soundSe = null;
			}

			slotUISprites			= null;

			fSuper = false;
			fNoBlank = false;
			MapSlotCutinEffect.cutinDelete();

			fDelete = true;
		}

		base.OnDestroy();
	}

	void Start()
	{
		// Adds a collider sized to the whole UI screen through UIWidget, so a tap anywhere reaches
		// OnClick.
		UnityEngine.Vector2 size = MapUIViewPoint.getUIScreenSize();

		this.gameObject.AddComponent<UnityEngine.BoxCollider>();
		UIWidget wiget = this.gameObject.AddComponent<UIWidget>();
		wiget.autoResizeBoxCollider	= true;
		wiget.width					= UnityEngine.Mathf.CeilToInt( size.x );
		wiget.height				= UnityEngine.Mathf.CeilToInt( size.y );

		if( reels != null )
		{
			int	pickItemNum = reels.Count;
			for( int i = 0; i < pickItemNum; ++i )
			{
				MapReel reel = reels[ i ];

				// Index 24 is passed as the reel's second icon, so the sprite array must hold at
				// least 25 entries.
				reel.setReelIcon( slotUISprites, slotUISprites[ 24 ] );
				reel.changeRotateTime( 0.1f );
				reel.setAuto( fAuto );
			}
		}
	}

	/// <summary>
	/// Compares x positions scaled by 100 and truncated: x 0 against x 120 gives -12000, so the
	/// left reel sorts first; reels closer than 0.01 compare equal.
	/// </summary>
	private int sortReelByPosition( MapReel c1, MapReel c2 )
	{
		return (int)((c1.gameObject.transform.localPosition.x - c2.gameObject.transform.localPosition.x)*100);
	}

	void Update()
	{
		if( execFunc == null )
		{
			return;
		}
		// Advances the state machine by one step per frame.
		execFunc = execFunc();
	}

	private SlotExecuteFunction execSlotAppearStart()
	{
		// Starts every appear effect, plays the SE and dims the back layer to half-alpha black.
		if( effects != null )
		{
			foreach( MapSlotAnimeBase effect in effects )
			{
				if( effect == null )
				{
					continue;
				}
				effect.playAppear();
			}
		}

		this.playSE( SoundDefine.SE.SoulTrade );

		MapUIFadeManager.Instance.setColor( UnityEngine.Color.black );
		MapUIFadeManager.Instance.setMaxAlpha( 0.5f );
		MapUIFadeManager.Instance.fadeOut( 0.0f, MapUIFadeManager.FadeRenderLayer.Back );

		status = Status.Appear;

		return new SlotExecuteFunction( this.execSlotAppear );
	}
	//演出開始演出まち
	private SlotExecuteFunction execSlotAppear()
	{
		// Stays in this step until no appear effect is still animating.
		if( effects != null )
		{
			foreach( MapSlotAnimeBase effect in effects )
			{
				if( effect == null )
				{
					continue;
				}
				if( effect.isPlayingAnime() )
				{
					return new SlotExecuteFunction( this.execSlotAppear );
				}
			}
		}

		status = Status.RoleInit;
		if( fAuto )
		{
			return new SlotExecuteFunction( this.execSlotStartAuto );
		}
		return new SlotExecuteFunction( this.execSlotStart );
	}
	//消える演出まち
	private SlotExecuteFunction execSlotDisAppear()
	{
		// Waits for every disappear animation, then destroys the object and ends the machine.
		if( effects != null )
		{
			foreach( MapSlotAnimeBase effect in effects )
			{
				if( effect == null )
				{
					continue;
				}
				if( effect.isPlayingAnime() )
				{
					return new SlotExecuteFunction( this.execSlotDisAppear );
				}
			}
		}

		status = Status.None;
		UnityEngine.GameObject.Destroy( gameObject );

		// The world BGM is restored only if a slot result track is still the current BGM.
		if( SoundPlayer.bgmIndex == (short)MapSlotSoundDef.BGM.MapSlotNgMusicBGM_B51 || SoundPlayer.bgmIndex == (short)MapSlotSoundDef.BGM.MapSlotHitMusicBGM_B50 )
		{
			SoundPlayer.playSoundBGM( SaveManager.Instance.sugorokudata.data.getWorldBgmIndex(), true );
		}

		return null;
	}

	//マジックボタン待機処理
	private SlotExecuteFunction execSlotStart()
	{
		if( reels == null )
		{
			return null;
		}
		//リール動かす
		foreach( MapReel reel in reels )
		{
			if( reel == null )
			{
				continue;
			}
			// Spins every reel; stopping is requested later through stopReel.
			reel.start();
		}

		status = Status.Role;

		return new SlotExecuteFunction( this.execWaitReelStop );
	}

	//マジックボタン待機処理
	private SlotExecuteFunction execSlotStartAuto()
	{
		if( reels == null )
		{
			return null;
		}
		int	pickItemNum = reels.Count;
		for( int i = 0; i < pickItemNum; ++i )
		{
			MapReel reel = reels[ i ];
			if( reel == null ) continue;
			reel.start();
		}

		status = Status.Role;

		// Default cut-in first; execDefaultCutin waits for it before stopping any reel.
		MapSlotCutinEffect.cutinPlay( false, 0.5f );

		return new SlotExecuteFunction( this.execDefaultCutin );
	}

	private SlotExecuteFunction execDefaultCutin()
	{
		if( MapSlotCutinEffect.isCutinPlaying() )
		{
			return new SlotExecuteFunction( this.execDefaultCutin );
		}

		// Super slot: all reels stop together after 2.0 s, skipping the reach cut-in.
		if( fSuper )
		{
			this.stopReel( -1, REEL_ALL_STOP_TIME );
			return new SlotExecuteFunction( this.execWaitReelStop );
		}
		// Left reel stops after 0.5 s and right after 1.0 s (2.0 × 0.5), leaving the middle reel
		// spinning for the reach cut-in.
		this.stopReel( 0, REEL_STOP_TIME );
		this.stopReel( 2, REEL_ALL_STOP_TIME * 0.5f );

		return new SlotExecuteFunction( this.execWaitReachStop );
	}

	private SlotExecuteFunction execWaitReachStop()
	{
		if( reels == null )
		{
			return null;
		}

		// Indexes 0 and 2 directly, so at least three reels are required.
		if( !reels[ 0 ].isStop() || !reels[ 2 ].isStop() )
		{
			return new SlotExecuteFunction( this.execWaitReachStop );
		}

		MapSlotCutinEffect.cutinPlay( true, 0.4f );
		return new SlotExecuteFunction( this.execReachCutin );
	}

	private SlotExecuteFunction execReachCutin()
	{
		if( MapSlotCutinEffect.isCutinPlaying() )
		{
			return new SlotExecuteFunction( this.execReachCutin );
		}
		// Middle reel stops only after the reach cut-in has finished.
		this.stopReel( 1, REEL_STOP_TIME );
		return new SlotExecuteFunction( this.execWaitReelStop );
	}

	private SlotExecuteFunction execWaitReelStop()
	{
		if( reels == null )
		{
			return null;
		}

		// Moves on only when every reel has stopped and no reel stop SE is still playing.
		foreach( MapReel reel in reels )
		{
			if( reel == null )
			{
				continue;
			}
			if( !reel.isStop() )
			{
				return new SlotExecuteFunction( this.execWaitReelStop );
			}
			if( MapReel.isPlayingStopSE() )
			{
				return new SlotExecuteFunction( this.execWaitReelStop );
			}
		}

		// Fades the half-alpha dim back out at full range before judging the result.
		MapUIFadeManager.Instance.setMaxAlpha( 1.0f );
		MapUIFadeManager.Instance.fadeIn( 0.0f, MapUIFadeManager.FadeRenderLayer.Back );
		return new SlotExecuteFunction( this.execCheckGather );
	}

	private SlotExecuteFunction execCheckGather()
	{
		if( reels == null )
		{
			return null;
		}

		SoundPlayer.stopBGM();

		// Any reel that differs from reel 0 makes a miss; a near-miss dummy on the middle reel
		// always lands here.
		int	reelNum = reels.Count;
		int resultIconId = reels[ 0 ].getIconId();

		for( int i = 1; i < reelNum; ++i )
		{
			if( reels[ i ].getIconId() != resultIconId )
			{
				winningId = -1;
				status = Status.WaitMass;
				massEventWaitTime = MapSlotManager.DELAY_BLANK_EVENT_TIME;
				SoundPlayer.playSoundBGM( (SoundDefine.BGM)MapSlotSoundDef.BGM.MapSlotNgMusicBGM_B51, false );
				return new SlotExecuteFunction( this.execMassEventWait );
			}
		}
		winningId = resultIconId;
		status = Status.WaitMass;

		// These three icons also get the bonus hit effect; every match plays the hit BGM.
		if( winningId == (int)MapReelData.IconType.Red7 || winningId == (int)MapReelData.IconType.Blue7 || winningId == (int)MapReelData.IconType.CommonMax )
		{
			SoundPlayer.playSoundBGM( (SoundDefine.BGM)MapSlotSoundDef.BGM.MapSlotHitMusicBGM_B50, false );
			this.playHitEffectBlur();
		}
		else
		{
			SoundPlayer.playSoundBGM( (SoundDefine.BGM)MapSlotSoundDef.BGM.MapSlotHitMusicBGM_B50, false );
		}

		massEventWaitTime = MapSlotManager.DELAY_MASS_EVENT_TIME;
		return new SlotExecuteFunction( this.execMassEventWait );
	}

	private SlotExecuteFunction execMassEventWait()
	{
		// Frame countdown: 0.2 s at 60 fps ends after about 12 frames.
		massEventWaitTime -= UnityEngine.Time.deltaTime;
		if( massEventWaitTime <= 0.0f )
		{
			status = Status.Stop;
			return null;
		}
		return new SlotExecuteFunction( this.execMassEventWait );
	}

	/// <summary>
	/// A negative id targets every reel still spinning; an id past the last reel is ignored, and
	/// reels already stopped keep their earlier timing.
	/// </summary>
	void stopReel( int reelId, float delayTime=REEL_STOP_TIME)
	{
		if( reels == null )
		{
			return;
		}
		int reelNum = reels.Count;
		if( reelNum <= 0 )
		{
			return;
		}

		if( reelId >= reelNum )
		{
			return;
		}

		SoundDefine.SE stopSe = SoundDefine.SE.TresureSlotStop;
		if( fSuper )
		{
			stopSe = SoundDefine.SE.TresureSlotSStop;
		}

		if( reelId < 0 )
		{
			foreach( MapReel reel in reels )
			{
				if( reel == null )
				{
					continue;
				}
				if( reel.isStop() )
				{
					continue;
				}
				reel.setReelStopSE( stopSe );
				reel.setStopTime( delayTime );
			}
			reelId = (reelNum >> 1);
		}
		else
		{
			if( reels[ reelId ] == null )
			{
				return;
			}
			if( reels[ reelId ].isStop() )
			{
				return;
			}
			reels[ reelId ].setReelStopSE( stopSe );
			reels[ reelId ].setStopTime( delayTime );
		}
	}

	public int getWinningId()
	{
		return winningId;
	}

	public MapReelData.IconType getWinningReelIconId()
	{
		// Negative or out-of-range ids, including a miss or not-yet-drawn, map to IconType.None.
		if( winningId < 0 || winningId >= (int)MapReelData.IconType.Max )
		{
			return MapReelData.IconType.None;
		}
		return (MapReelData.IconType)winningId;
	}

	public bool isStop()
	{
		return (status == Status.Stop);
	}

	/// <summary>
	/// Returns -2 while a run is active; otherwise returns the drawn id, which stays unchanged even
	/// when winningId is later replaced by a near-miss pair.
	/// </summary>
	public int start()
	{
		if( execFunc != null )
		{
			return -2;
		}

		int	pickItemNum = reels.Count;
		for( int i = 0; i < pickItemNum; ++i )
		{
			// Clears every reel's icon before the draw.
			reels[ i ].setIconId( -1 );
		}

		winningId = -2;
		int resultTreasureWinningId = -2;

		Log.i( " >>forcedItem = " + forcedItem +", winningId = "+winningId );

		if( forcedItem != MapReelData.IconType.NoData )
		{
			winningId = (int)forcedItem;
			dummyId = -1;
			forcedItem = MapReelData.IconType.NoData;
		}
		else
		{
			// Blanks are excluded from the draw for super slots or when setNoBlank(true) was
			// called.
			winningId = MapSlotProbabilityManager.getInstance( MapSlotProbabilityManager.SlotType.Tresure ).lottelyItem( fSuper || fNoBlank );
			dummyId = -1;
		}
		resultTreasureWinningId = winningId;

		// The cut-in type is drawn from the super flag and the drawn icon, and it also limits the
		// near-miss candidates.
		Sugoroku.Api.Db.Master.CutinTypeProbabilityTableEntity.CutinIds selectCutinType = MapSlotCutinEffect.lottelyCutin( (fSuper)? (1): (0), (MapReelData.IconType)winningId );

		// For a negative draw, winningId and dummyId are replaced by the near-miss pair; on
		// failure the cut-in type is cleared, while the out defaults still overwrite both ids.
		if( winningId < 0 && !MapSlotProbabilityManager.getInstance( MapSlotProbabilityManager.SlotType.Tresure ).LottelyDummyItem( selectCutinType, out winningId, out dummyId ) )
		{
			MapSlotCutinEffect.clearCutinType();
		}

		Log.i( "<< MapSlotManager:start()"+winningId+"/"+ dummyId);

		for( int i = 0; i < pickItemNum; ++i )
		{
			reels[ i ].setIconId( winningId );
		}

		if( dummyId >= 0 )
		{
			// Middle reel is Count >> 1, so with three reels the dummy goes on reel 1.
			reels[ ( pickItemNum >> 1 ) ].setIconId( dummyId );
		}

		fSkip = false;
		// Setting execFunc here is what makes later start() calls return -2.
		execFunc = new SlotExecuteFunction( this.execSlotAppearStart );

		return resultTreasureWinningId;
	}

	public void close()
	{
		if( effects != null )
		{
			// A negative winningId selects the failure variant of the disappear effects.
			bool fFailed = (winningId < 0);
			foreach( MapSlotAnimeBase effect in effects )
			{
				if( effect == null )
				{
					continue;
				}
				effect.playDisAppear( fFailed );
			}
		}

		status = Status.DisAppear;

		// Replaces whatever step is running, so close() can interrupt the reel sequence.
		execFunc = new SlotExecuteFunction( this.execSlotDisAppear );
	}

	public void setNoBlank( bool flag )
	{
		fNoBlank = flag;
	}

	public void setForcedItem( MapReelData.IconType item )
	{
	    forcedItem = item;
	}

	private void playSE( SoundDefine.SE seId )
	{
		if( soundSe == null )
		{
			return;
		}
		soundSe.playSE( seId, false, false, false );
	}

	public void playHitEffectBlur()
	{
		// Only Red7, Blue7 and CommonMax play the effect; the sprite is looked up by the icon id's
		// decimal string.
		MapReelData.IconType lineCheck = (MapReelData.IconType)winningId;
		switch( lineCheck )
		{
			case MapReelData.IconType.Red7:
			{
				MapEvBonusHit7.plays( hit7EffParent, reels.ToArray(), MapEvBonusHit7.HitType.Red, MyUtils.searchSprite( slotUISprites, winningId.ToString() ) );
			}
			break;
			case MapReelData.IconType.Blue7:
			{
				MapEvBonusHit7.plays( hit7EffParent, reels.ToArray(), MapEvBonusHit7.HitType.Blue, MyUtils.searchSprite( slotUISprites, winningId.ToString() ) );
			}
			break;
			case MapReelData.IconType.CommonMax:
			{
				MapEvBonusHit7.plays( hit7EffParent, reels.ToArray(), MapEvBonusHit7.HitType.Orb, MyUtils.searchSprite( slotUISprites, winningId.ToString() ) );
			}
			break;
		}
	}

	public void OnClick()
	{
		// A skip is accepted only while the reels spin (Role) and only once per run.
		if( fSkip || (status != Status.Role) )
		{
			return;
		}
		// Removes any cut-in, requests an immediate stop of every spinning reel and jumps straight
		// to the all-stop wait.
		MapSlotCutinEffect.cutinDelete();
		this.stopReel( -1, 0.0f );
		execFunc = new SlotExecuteFunction( this.execWaitReelStop );
		fSkip = true;
	}
}
