/*
 * Represents one square of the map board. It loads the square's sprite from the event found
 * through its set data, offsets the image toward the square's enabled move directions, keeps links
 * to up to four neighbouring squares and attaches a sparkle or target particle. createInstance
 * builds and places the square and then runs initialize. push tears the visuals down and pop
 * rebuilds them. Switching between the normal and trap event runs a step machine: Update calls the
 * stored step each frame and keeps the step it returns, while iTween fade callbacks advance
 * funcSubStep.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapMassStatus : MonoBehaviour 
{
	private const int MAP_CHIP_WNUM									= 2;
	/// <summary>
	/// Size of joinMass, so valid direction indices run from 0 to 3.
	/// </summary>
	private const int MAP_CHIP_HNUM									= 4;

	private static string PREFAB_ADDR								= "MapMassPrefab00";

	private MapMassSetData msd										= null;
	public int massId
	{
		get;
		private set;
	}
	/// <summary>
	/// Chooses which event getEvent returns: the trap kind when true, the normal kind when false.
	/// </summary>
	public bool fTrap												= false;
	private SpriteRenderer objImage									= null;
	/// <summary>
	/// Neighbour links indexed by the integer value of MoveDirect. initialize(false) creates the
	/// array and clearJoinMass sets it to null, so addJoinMass does nothing before the first
	/// initialize or after Kill.
	/// </summary>
	private MapMassStatus[] joinMass								= null;

	//	関数管理
	public delegate FuncMapMassExec FuncMapMassExec();

	private FuncMapMassExec funcExec								= null;
	private MapEffectParticle goodParticle							= null;
	/// <summary>
	/// Phase of the change animation. execChangeUpdate acts on even values and onCompleteAlpha on
	/// odd values, each moving it forward by one.
	/// </summary>
	private int funcSubStep											= 0;

	//	特殊効果
	private MapEffectParticle targetParticle						= null;


	//	生成
	public static MapMassStatus createInstance( float x , float y , float z , int _id , MapMassSetData msd )
	{
		if( msd == null ){ return null; }

		GameObject obj = MapResPath.instance.loadPrefab( PREFAB_ADDR , MapResPath.PrefabKind.Def );

		if( obj != null )
		{
			MapMassStatus mObj = obj.GetComponent<MapMassStatus>();

			if( mObj == null )
			{
				mObj = obj.AddComponent<MapMassStatus>();
			}

			mObj.massId						= _id;

			mObj.msd						= msd;
			mObj.fTrap						= false;

			mObj.funcExec					= null;

			obj.transform.localPosition		= new Vector3( x * 0.01f , y * 0.01f , z * 0.01f );

			SingletonMonoBehaviour<MapStageWorld>.Instance.addChildObject( obj );

			// Runs only after msd is set, because initialize reads the event through it; false
			// also creates the neighbour array.
			mObj.initialize( false );

			return mObj;
		}

		return null;
	}

	/// <summary>
	/// Maps each of the four directions to its opposite; None or any other value gives None.
	/// </summary>
	public static MapDefine.MoveDirect getReverseDirect( MapDefine.MoveDirect direct )
	{
		switch( direct )
		{
		case MapDefine.MoveDirect.Up	: return MapDefine.MoveDirect.Down;
		case MapDefine.MoveDirect.Left	: return MapDefine.MoveDirect.Right;
		case MapDefine.MoveDirect.Down	: return MapDefine.MoveDirect.Up;
		case MapDefine.MoveDirect.Right	: return MapDefine.MoveDirect.Left;
		}
		return MapDefine.MoveDirect.None;
	}

	//	初期化
	private void initialize( bool fTrapInit )
	{
		MapEvent ev = getEvent();
		if( ev != null && ev.mapchipId >= 0 )
		{
			// A chip id packs the sheet and the frame: 203 selects sheet MapMassQuarter2 at index
			// 3.
			int quarter	= ev.mapchipId / 100;
			int index	= ev.mapchipId % 100;
			if( objImage == null )
			{
				// Assumes the prefab has a child named MassImage.
				Transform tObj	= gameObject.transform.FindChild( "MassImage" );
				objImage		= tObj.GetComponent<SpriteRenderer>();
			}
			if( objImage != null  )
			{
				// The image's name caches the loaded chip id, so the sprite and offset are rebuilt
				// only when the event's chip changes or the sprite has been cleared.
				if( objImage.sprite == null || !objImage.name.Equals( ev.mapchipId.ToString() ) )
				{
					MapResPath.instance.addSpriteRenderComponent( objImage.gameObject , "MapMassQuarter" + quarter , index , MapResPath.ImageKind.Def );
					objImage.name	= ev.mapchipId.ToString();
					changePriority( 0 );
					if( quarter == 0 )
					{
						//	マスに応じた位置補正をかけておく
						List<MapDefine.MoveDirect> directs = new List<MapDefine.MoveDirect>();
						// Chip 1 uses only the backward directions; other quarter 0 chips use
						// forward and backward merged without duplicates.
						if( ev.mapchipId == 1 )
						{
							directs = msd.getEnableBackMoveDirect();
						} else {
							List<MapDefine.MoveDirect> forward = msd.getEnableForwordMoveDirect();
							if( forward!=null && forward.Count > 0 )
							{
								directs = new List<MapDefine.MoveDirect>();
								directs.AddRange( forward.ToArray() );
								forward.Clear();
							}
							forward	= null;
							List<MapDefine.MoveDirect> backward = msd.getEnableBackMoveDirect();
							if( backward!=null && backward.Count>0 )
							{
								if( directs == null ){ directs = new List<MapDefine.MoveDirect>(); }
								foreach( MapDefine.MoveDirect direct in backward )
								{
									if( directs.Contains( direct ) ){ continue; }
									directs.Add( direct );
								}
								backward.Clear();
							}
							backward	= null;
						}
						if( directs != null )
						{
							float ofsX	= 0.0f;
							float ofsY	= 0.0f;
							float stepX	= 39.0f;
							float stepY	= 19.5f;
							// Chips 2 and 3 use larger steps, 51 by 24.5 instead of 39 by 19.5.
							if( ev.mapchipId==2 || ev.mapchipId==3 )
							{
								stepX	= 90.0f - stepX;
								stepY	= 44.0f - stepY;
							}
							foreach( MapDefine.MoveDirect direct in directs )
							{
								if( direct == MapDefine.MoveDirect.None ){ continue; }
								// Each direction shifts the image toward its opposite side, so
								// opposite pairs cancel. A chip whose only direction is Right
								// reverses it to Left and ends at (-39, -19.5), which becomes
								// (-0.39, -0.195) after scaling.
								MapDefine.MoveDirect revDir	= getReverseDirect( direct );
								switch( revDir )
								{
								case MapDefine.MoveDirect.Right	:	{	ofsX += stepX;	ofsY += stepY;	}	break;
								case MapDefine.MoveDirect.Left	:	{	ofsX -= stepX;	ofsY -= stepY;	}	break;
								case MapDefine.MoveDirect.Up	:	{	ofsX -= stepX;	ofsY += stepY;	}	break;
								case MapDefine.MoveDirect.Down	:	{	ofsX += stepX;	ofsY -= stepY;	}	break;
								}
							}
							objImage.transform.localPosition	= new Vector3( ofsX * 0.01f , ofsY * 0.01f , 0.0f );
							directs.Clear();
							directs	= null;
						}
					}
				}
			}
		}

		// With fTrapInit true the existing neighbour links are kept, which is how trap and skill
		// refreshes call it.
		if( !fTrapInit && joinMass == null )
		{
			joinMass		= new MapMassStatus[MAP_CHIP_HNUM];
			for( int i=0 ; i<MAP_CHIP_HNUM ; ++i )
			{
				joinMass[i]	= null;
			}
		}

		//	お宝マスの場合は、キラキラエフェクトを生成する
		setGoodFlush();
	}

	//	クリーンアップ
	private void cleanUp()
	{
		cleanUpEvent();
		if( objImage != null )
		{
			// Clearing the sprite forces the next initialize to reload it, even if the image name
			// still matches the chip id.
			objImage.sprite	= null;
		}
	}

	//	イベント内容によるクリーンアップ
	private void cleanUpEvent()
	{
		cleanUpTargetFlush();
		cleanUpGoodFlush();
	}

	//	マスのイベントデータ取得
	public MapEvent getEvent()
	{
		if( msd == null ){ return null; }
		if( fTrap )
		{
			return MapMassMasterDataTable.getMasterData( msd.trapMassKindId );
		}

		return MapMassMasterDataTable.getMasterData( msd.massKindId );
	}

	//	マスのイベント割り込み判定
	public bool isInterrupt()
	{
		MapEvent ev = getEvent();
		if( ev == null )
		{
			return false;
		}
		// Depends on enum order: every event type declared at or after InterruptEvent counts as an
		// interrupt.
		return ( ev.eventType >= MapEventDefine.MapEventType.InterruptEvent );
	}

	//	マスの壁判定
	public bool isWall()
	{
		MapEvent ev = getEvent();
		if( ev == null )
		{
			return false;
		}
		return ( ev.eventType == MapEventDefine.MapEventType.Wall );
	}

	public Vector3 getPosition()
	{
		return gameObject.transform.localPosition;
	}

	//	スキルによるマスイベント変更を行う
	public void skillChangeEvent( int chgId , int[] srcId )
	{
		if( msd == null ){ return; }
		if( srcId == null ){ return; }
		int srcNum	= srcId.Length;
		// Exactly three source ids are required; any other count leaves the square unchanged.
		if( srcNum != 3 ){ return; }

		bool call	= false;
		int id		= msd.massKindId;
		if( id == srcId[0] || id == srcId[1] || id == srcId[2] )
		{
			msd.setMassKindId( chgId );
			// The normal kind is visible only while fTrap is false, so only then does its change
			// need a refresh.
			call	= !fTrap;
		}
		id	= msd.trapMassKindId;
		if( id >= 0 )
		{
			if( id == srcId[0] || id == srcId[1] || id == srcId[2] )
			{
				msd.setTrapMassKindId( chgId );
			}
			// While the trap side is shown and a trap kind exists (id 0 or more), call becomes
			// true whether or not the trap id matched.
			if( !call ){ call = fTrap; }
		}

		if( call )
		{
			// Passing true keeps the neighbour links; the sprite reloads only if the new event's
			// chip id differs from the cached one.
			initialize( true );
		}
	}

	public void addJoinMass( MapMassStatus mObj , MapDefine.MoveDirect direct )
	{
		int idx		= (int)direct;
		if( mObj == null ){ return; }
		if( joinMass == null ){ return; }
		// Direction values outside 0 to 3 are ignored, as they are in getJoinMass.
		if( idx < 0 || idx >= MAP_CHIP_HNUM ) { return; }

		joinMass[idx]	= mObj;
	}

	public MapMassStatus getJoinMass( MapDefine.MoveDirect direct )
	{
		int idx		= (int)direct;
		if( joinMass == null ){ return null; }
		if( idx < 0 || idx >= MAP_CHIP_HNUM ) { return null; }

		return joinMass[idx];
	}

	public void clearJoinMass()
	{
		if( joinMass != null )
		{
			for( int i=0 ; i<MAP_CHIP_HNUM ; ++i )
			{
				joinMass[i]	= null;
			}
			joinMass = null;
		}
	}

	public void changePriority( int priority )
	{
		if( objImage != null )
		{
			// The order is one above the given priority, so initialize's call with 0 gives order
			// 1.
			objImage.gameObject.renderer.sortingOrder	= 1 + priority;
		}
	}

	//	トラップ用の切り替え
	public bool trapChangedEvent()
	{
		//	罠の変化
		fTrap				= !fTrap;

		//	見た目を切り替える
		funcSubStep			= 0;
		// The event switches at once, but the sprite only changes when the animation reaches its
		// reload step.
		funcExec			= new FuncMapMassExec( execChangeInit );

		return fTrap;
	}

	//	強制的に罠を変更する
	public void forcedTrapChange()
	{
		// Delegates are equal when target and method match, so this only acts while execChangeInit
		// is still pending, before Update has run it. The new look is applied at once, and the
		// sequence ends on the next frame.
		if( funcExec == new FuncMapMassExec( execChangeInit ) )
		{
			initialize( true );
			funcSubStep		= 0;
			funcExec		= new FuncMapMassExec( execChangeEnd );
		}
	}

	public List<MapDefine.MoveDirect> getEnableMoveDirect( MapDefine.MoveDirect deleteDirect , bool fBack=false )
	{
		if( msd == null ){ return null; }
		List<MapDefine.MoveDirect> directs = null;
		if( fBack )
		{
			directs		= msd.getEnableBackMoveDirect();
		} else {
			directs		= msd.getEnableForwordMoveDirect();
		}
		if( directs != null )
		{
			int directNum = directs.Count;
			// Walks backwards so RemoveAt does not shift entries not yet visited. It drops
			// deleteDirect and every direction whose neighbour is missing or a wall, and it
			// returns the set data's list, which can be null.
			for( int i=directNum-1 ; i>=0 ; --i )
			{
				if( directs[i] == deleteDirect )
				{
					directs.RemoveAt(i);
					--directNum;
					continue;
				}
				MapMassStatus mObj	= getJoinMass( directs[i] );
				if( directs[i] == deleteDirect || mObj == null || mObj.isWall() )
				{
					directs.RemoveAt( i );
					--directNum;
				}
			}
		}
		return directs;
	}

	public int getToGoalMassCount()
	{
		// -1 means no set data is attached.
		if( msd == null ){ return -1; }
		return msd.toGoalMassCount;
	}


	//	リストによる削除指示
	public void Kill()
	{
		// Particles go back to the manager before the object is destroyed.
		cleanUp();
		clearJoinMass();
		UnityEngine.Object.Destroy( gameObject );
	}

	//	プッシュ・ポップ指示
	public void push()
	{
		// Neighbour links stay intact; pop's initialize reloads the sprite because cleanUp cleared
		// it.
		cleanUp();
	}

	public void pop()
	{
		initialize( false );
	}

	//	定期実行
	private void Update()
	{
		if( funcExec == null ){ return; }
		// The returned step replaces the current one, so a step that returns itself runs every
		// frame.
		funcExec	= funcExec();
	}

	//	お宝マスなら、キラキラエフェクトを表示する
	private void setGoodFlush()
	{
		// Removing the old sparkle first keeps at most one per square.
		cleanUpGoodFlush();
		MapEvent ev	= getEvent();
		if( ev == null ){ return; }
		if( objImage == null ){ return; }
		// TresureSlotS gets the normal particle; GJP and EXJP get the big one, scaled to (3, 1.5,
		// 1.5).
		if( ev.eventType == MapEventDefine.MapEventType.TresureSlotS || ev.eventType == MapEventDefine.MapEventType.GJP || ev.eventType == MapEventDefine.MapEventType.EXJP )
		{
			string path		= null;
			if( ev.eventType == MapEventDefine.MapEventType.GJP || ev.eventType == MapEventDefine.MapEventType.EXJP )
			{
				path		= MapResPath.instance.getPrefabFilePath( "ParticleGoodMassBig" , MapResPath.PrefabKind.Particle );
			} else {
				path		= MapResPath.instance.getPrefabFilePath( "ParticleGoodMass" , MapResPath.PrefabKind.Particle );
			}
			goodParticle	= SingletonMonoBehaviour<MapEffectParticleManager>.Instance.createParticle(	path , Vector3.zero , MapDefine.RenderLayer.MapEffect , 0.0f );
			if( goodParticle != null )
			{
				// Tilted 310 degrees about X and parented to the image, so it moves with the
				// square.
				goodParticle.transform.localEulerAngles							= new Vector3( 310.0f , 0.0f , 0.0f );
				goodParticle.changeSortingLayer( "Default" );
				goodParticle.changeSortingOrder( 6000 );
				if( ev.eventType == MapEventDefine.MapEventType.GJP || ev.eventType == MapEventDefine.MapEventType.EXJP )
				{
					goodParticle.transform.localScale	= new Vector3( 3.0f , 1.5f , 1.5f );
				}
				MyUtils.setRelationShip( objImage.gameObject.transform , goodParticle.gameObject.transform , true );
			}
		}
	}

	//	キラキラ削除
	private void cleanUpGoodFlush()
	{
		if( goodParticle != null )
		{
			SingletonMonoBehaviour<MapEffectParticleManager>.Instance.deleteParticle( goodParticle );
			goodParticle	= null;
		}
	}

	//	ターゲットエフェクト
	public void setTargetEffect( bool flag )
	{
		// Replaces whatever step is running, including a change animation.
		if( flag ){
			funcExec	= new FuncMapMassExec( execTargetFlushInit );
		} else {
			funcExec	= new FuncMapMassExec( execTargetFlushEnd );
		}
	}

	private FuncMapMassExec execTargetFlushInit()
	{
		if( targetParticle == null && objImage != null )
		{
			// The sparkle is hidden while the target particle is shown; execTargetFlushEnd
			// restores it.
			cleanUpGoodFlush();
			string path		= MapResPath.instance.getPrefabFilePath( "ParticleTargetMass" , MapResPath.PrefabKind.Particle );
			targetParticle	= SingletonMonoBehaviour<MapEffectParticleManager>.Instance.createParticle(	path , Vector3.zero , MapDefine.RenderLayer.MapEffect , 0.0f );
			if( targetParticle != null )
			{
				targetParticle.transform.localEulerAngles						= new Vector3( 310.0f , 0.0f , 0.0f );
				targetParticle.changeSortingLayer( "Default" );
				targetParticle.changeSortingOrder( 6000 );
				MyUtils.setRelationShip( objImage.gameObject.transform , targetParticle.gameObject.transform , true );
			}
		}
		return new FuncMapMassExec( execTargetFlushUpdate );
	}
	private FuncMapMassExec execTargetFlushUpdate()
	{
		// Returning itself keeps funcExec non-null, so isChangeAnimation stays true until
		// setTargetEffect(false).
		return new FuncMapMassExec( execTargetFlushUpdate );
	}
	private FuncMapMassExec execTargetFlushEnd()
	{
		cleanUpTargetFlush();
		setGoodFlush();
		return null;
	}

	private void cleanUpTargetFlush()
	{
		if( targetParticle != null )
		{
			SingletonMonoBehaviour<MapEffectParticleManager>.Instance.deleteParticle( targetParticle );
			targetParticle	= null;
		}
	}

	//	切り替えアニメーション
	private FuncMapMassExec execChangeInit()
	{
		funcSubStep		= 0;
		return new FuncMapMassExec( execChangeUpdate );
	}
	private FuncMapMassExec execChangeUpdate()
	{
		// Step 0 starts a 0.2 s fade out, step 2 reloads the sprite for the new event and fades
		// in, and step 4 runs initialize again and ends. Odd steps just wait for onCompleteAlpha.
		switch( funcSubStep )
		{
			case 0:
			{
				iTween.FadeTo( gameObject , iTween.Hash( "alpha" , 0.0f , "time" , 0.2f , "oncomplete" , "onCompleteAlpha" , "oncompletetarget" , gameObject ) );
				++funcSubStep;
			}
			break;
			case 2:
			{
				initialize( true );
				if( objImage != null )
				{
					// Material alpha starts at 0 so the new sprite is hidden before it fades in.
					Color eColor			= objImage.material.color;
					eColor.a				= 0.0f;
					objImage.material.color	= eColor;
					iTween.FadeTo( gameObject , iTween.Hash( "alpha" , 1.0f , "time" , 0.2f , "oncomplete" , "onCompleteAlpha" , "oncompletetarget" , gameObject ) );
					++funcSubStep;
				} else {
					// With no image there is nothing to fade, so the sequence ends.
					funcSubStep		= 0;
					return new FuncMapMassExec( execChangeEnd );
				}
			}
			break;
			case 4:
			{
				// Running initialize again rebuilds the sparkle through setGoodFlush after the
				// fade-in has finished.
				initialize( true );
				funcSubStep		= 0;
				return new FuncMapMassExec( execChangeEnd );
			}
		}
		return new FuncMapMassExec( execChangeUpdate );
	}
	/// <summary>
	/// iTween calls this by name when a fade ends; step values other than 1 and 3 are ignored.
	/// </summary>
	public void onCompleteAlpha()
	{
		switch( funcSubStep )
		{
		case 1	:
			// Clearing while the square is invisible also forces step 2 to reload the sprite.
			cleanUp();
			++funcSubStep;
			break;
		case 3	:
			++funcSubStep;
			break;
		}
	}
	private FuncMapMassExec execChangeEnd()
	{
		return null;
	}

	public bool isChangeAnimation()
	{
		return ( funcExec != null );
	}
}
