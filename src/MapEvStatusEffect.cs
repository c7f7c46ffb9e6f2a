/*
 * Plays a status-effect icon sequence as a chain of stages: a bounce with a value indicator, a
 * wait for the number, a shrink, a burst that fades and lifts the icon parts, and a final shine
 * call. createInstance loads the prefab and fills in the value, start position and rise distance;
 * Start then runs initialize, which resets the stage and places the root and bounce object.
 * playEffectAnimation starts the first stage, and afterwards Update advances one stage whenever
 * the base class reports nothing playing. Each advance clears the previous stage's animations from
 * animeList before creating the next stage's, so only one stage's animations are held at a time.
 */
using UnityEngine;


/// <summary>
/// ステータスエフェクトの挙動制御
/// </summary>
public class MapEvStatusEffect : MapEvAnime
{
	/// <summary>
	/// Stages run in declaration order because updateAnimation advances with step++, so inserting
	/// or reordering members changes the sequence.
	/// </summary>
	public enum AnimeStep : int  {
		Init = 0,
		Bound,
		Number,
		BurstMin,
		BurstMax,
		BOMB,
		End,
	}
	//新下限→※差が半分　旧下限：11/ ※差は標準▲-2
	protected const	byte	UP_FRAME					= 4;
	//新下限→※差が標準　旧下限：6/ ※差は標準▲-1
	protected const	byte	BOUND_DOWN_FRAME	= 7;
	//新下限→※差が半分　旧下限：4/ ※差は標準▲-1
	protected const	byte	BOUND_UP_FRAME		= 3;
	protected const	byte	BOUND_PARTICLE_START_FRAME_INDEX = 13;
	protected const byte	BOUND_PARTICLE_END_FRAME_INDEX = 23;
	protected const	byte	STOP_VIEW_START_FRAME_INDEX	= 23;
	protected const	byte	STOP_VIEW_FRAME			= 14;
	protected const	byte	BURST_START_FRAME_INDEX	= 37;

	protected const float 	BURST_MIN_SCALE		= 0.8f;
	//新下限→※差が標準　旧下限：2/ ※差は標準▲-1
	protected const	byte	BURST_MIN_FRAME		= 3;

	protected const float 	BURST_MAX_SCALE		= 1.0f;

	protected const float 	BURST_SHINE_MIN_SCALE = 1.0f;
	protected const float 	BURST_SHINE_MAX_SCALE = 2.0f;

	protected const	byte	BURST_MAX_FRAME		= 9;

	//新下限：131/ ※差は標準▲-2
	protected const	float	BOUND_DOWN_DISTANCE	= 140.0f;	//下がるとき
	//新下限：30/ ※差は標準▲-2
	protected const	float	BOUND_UP_DISTANCE	= 32.0f;	//上がる時
	//バーストで移動する距離
	//新下限：60/ ※差は標準▲-4
	protected const	float	BURST_UP_DISTANCE	= 64.0f;

	[SerializeField] private MyUI2DSprite	iconShine;
	[SerializeField] private GameObject 	boundObject; //ゲージを含むバウンドアニメーションの対象オブジェクト

	private MapEvBoundParticle	boundParticle;

	[SerializeField] private MapEvGetItemValue	valueObject;

	private int	viewValue;
	private bool	fPercentage;
	protected Vector3	initPosition	= Vector3.zero;
	/// <summary>
	/// Default rise of 224; createInstance overwrites it with the caller's value.
	/// </summary>
	protected float	startUpDistance	= 224.0f;	//アイコンの初期位置までの相対距離
	protected AnimeStep	step;


	/// <summary>
	/// インスタンスの作成
	/// </summary>
	public static MapEvStatusEffect createInstance( MapAnimeDefine.EffectIconType iType, int value, Vector3 startPosition, float upDistance, bool fPer )
	{
		MapEvStatusEffect	inst = null;
		// Returns null when the prefab cannot be loaded or lacks this component. initialize reads
		// initPosition and startUpDistance, so they must be assigned before it runs.
		GameObject	obj = MyUtils.loadResourcePrefab("MapEvStatusEffect", "Prefab/Map/EventEffect/NormalEvent");
		if( obj !=null ){
			inst = obj.GetComponent<MapEvStatusEffect>();
			if( inst!=null)
			{
				inst.viewValue			= value;
				inst.fPercentage		= fPer;
				inst.initPosition		= startPosition;
				inst.startUpDistance	= upDistance;

				inst.setIcon( iType );
			}
		}

		return	inst;
	}

	//--------------------------------------------------------
	// Use this for initialization
	//--------------------------------------------------------
	protected override void Start () {
		base.Start();
		initialize();
	}

	//--------------------------------------------------------
	// Update is called once per frame
	//--------------------------------------------------------
	void Update ()
	{
		// This class's isPlaying is true only between Init and End, and the base check holds each
		// advance until the base reports nothing playing.
		if( isPlaying() ){
			if( base.isPlaying() == false )
			{
				updateAnimation();
			}
		}
	}

	//--------------------------------------------------------
	// 初期化
	//--------------------------------------------------------
	public override void initialize() {
		base.initialize();
		
		step = AnimeStep.Init;

		Vector3	pos = initPosition;
		// The root and the bounce object are offset in opposite directions by the same amount, so
		// the bounce object starts at initPosition. With the default rise of 224 the root moves up
		// 224+32-140 = 116 and the bounce object sits 116 below it.
		pos.y	+= (startUpDistance+BOUND_UP_DISTANCE-BOUND_DOWN_DISTANCE);
		gameObject.transform.localPosition = pos;

		if( boundObject != null )
		{
			pos = Vector3.zero;
			pos.y =(BOUND_DOWN_DISTANCE-(startUpDistance+BOUND_UP_DISTANCE));
			boundObject.transform.localPosition = pos;
			if( boundParticle == null )
			{
				boundParticle = MapEvBoundParticle.createInstance( boundObject.transform );
			}
		}

		if( iconObj != null )
		{
			iconObj.transform.localScale = Vector3.one;
		}

		if( iconBlur != null )
		{
			iconBlur.setLocalScale( 1.0f );
			iconBlur.setAlpha( 0.0f );
		}

		if( iconShine != null )
		{
			iconShine.setLocalScale( 1.0f );
			iconShine.gameObject.SetActive( false );
		}

		if( valueObject != null )
		{
			valueObject.clear();
		}
	}

	//--------------------------------------------------------
	// アニメーション再生
	//--------------------------------------------------------
	public override void playEffectAnimation( bool fNegative=false )
	{
		base.playEffectAnimation( fNegative );

		updateAnimation();
	}

	//--------------------------------------------------------
	// アニメーション制御
	//--------------------------------------------------------
	public void updateAnimation()
	{
		// While the value indicator is still playing, the stage stays at Number and nothing is
		// rebuilt.
		if( step == AnimeStep.Number && valueObject.isPlaying() )
		{
			return;
		}

		step++;

		MapAnimeMovePath	move_path	= null;
		MapAnimeMove		move		= null;
		MapAnimeScalePath	scale_path	= null;
		MapAnimeScale		scale		= null;
		MapAnimeColorPath	color_path	= null;
		MapAnimeColor		color		= null;
		MapAnimeWait		wait		= null;
		MapAnimeCallBack	callback	= null;

		uint	wait_frame;

		// Deletes the previous stage's animations before this stage adds its own.
		animeList.clear();

		switch( step )
		{
		case AnimeStep.Bound:
			//バウンド
			if( boundObject != null )//移動
			{
				move_path = MapAnimeManager.createMapAnimeObject<MapAnimeMovePath>( boundObject, false );
				if( move_path != null )
				{
					move_path.setStartPosition( boundObject.transform.localPosition );
					float	cur_dist = 0.0f;
					//up small
					for( int i=0; i<UP_FRAME; i++ )
					{
						// Each path entry moves by the difference between consecutive eased
						// samples, so the entries add up to the eased value at the last sample
						// taken; samples are taken at i/UP_FRAME for every i below UP_FRAME.
						float	dist = MapAnimeBase.easing(0.0f,startUpDistance,((float)i/(float)UP_FRAME),iTween.EaseType.easeInOutQuad);
						move_path.addAnimeInfo( new Vector3(0, (dist-cur_dist), 0) , 0, (uint)40);
						cur_dist = dist;
					}

					//down
					cur_dist = 0.0f;
					for( int i=0; i<BOUND_DOWN_FRAME; i++ )
					{
						float	dist = MapAnimeBase.easing(0.0f,BOUND_DOWN_DISTANCE,((float)i/(float)BOUND_DOWN_FRAME),iTween.EaseType.easeInOutQuad);
						move_path.addAnimeInfo( new Vector3(0, -(dist-cur_dist), 0) , 0, (uint)40);
						cur_dist = dist;
					}
					//上から下に落ちてアゲーンとしたかったが、40F * 2 = 80F？に対してiOSの限界フレームが69って事で短くしたので途中まで上にへ移動しながら上昇するのをやめたので1/4を加算せず下へ落として1/3の位置で止める
					move_path.addAnimeInfo( new Vector3(0, BOUND_UP_DISTANCE, 0) , 0, (uint)120);	//最後まで上げる

					move_path.play( 1 );
					animeList.Add( move_path );
				}
			}

			if( valueObject != null )//変動値インジケーター
			{
				valueObject.setValue( viewValue, fPercentage );
				// The callback is given a method name as a string, here "play" at 480 and below
				// "OnBoundParticleStart" at 520, so renaming those methods breaks the call without
				// a compile error.
				callback = MapAnimeManager.createMapAnimeObject<MapAnimeCallBack>( valueObject.gameObject, false );
				if( callback != null )
				{
					callback.setAnimeInfo( "play", (uint)480 );
					callback.play( 1 );
					animeList.Add( callback );
				}
			}

			if( iconObj != null )//アイコン
			{
				scale_path = MapAnimeManager.createMapAnimeObject<MapAnimeScalePath>( iconObj, false );
				scale_path.setStartScale( 1 );
				// Scale entries are relative steps: up by 0.2, back down by 0.2, an instant 0.1
				// squash on y, then its recovery over 120.
				scale_path.addAnimeInfo( new Vector3(0.2f, 0.2f, 0.2f ), 0, (uint)160 );
				scale_path.addAnimeInfo( new Vector3(-0.2f, -0.2f, -0.2f ), 0, (uint)280 );
				scale_path.addAnimeInfo( new Vector3(0, -0.1f, -0 ), 0, (uint)0 );
				scale_path.addAnimeInfo( new Vector3(0, 0.1f, -0 ), 0, (uint)120 );
				scale_path.play( 1 );
				animeList.Add( scale_path );
			}

			if( iconOrg != null )
			{
				color_path = MapAnimeManager.createMapAnimeObject<MapAnimeColorPath>( iconOrg.gameObject, false );
				if( color_path != null )
				{
					color_path.setStartColor( Color.white );
					color_path.addAnimeInfo(0.2f,1.0f,0,(uint)160, false );
					// After 360 the icon darkens from white to gray, and BurstMin later brings it
					// back to white.
					color_path.addAnimeInfo( Color.white, Color.gray, (uint)360, (uint)120, false );

					color_path.play( 1 );
					animeList.Add( color_path );
				}
			}

			if( boundParticle != null )
			{
				callback = MapAnimeManager.createMapAnimeObject<MapAnimeCallBack>( gameObject, false );
				if( callback != null )
				{
					callback.setAnimeInfo( "OnBoundParticleStart", (uint)520 );
					callback.play( 1 );
					animeList.Add( callback );
				}
				// Kept hidden until OnBoundParticleStart shows it again.
				boundParticle.gameObject.SetActive( false );
			}
			break;

		case AnimeStep.Number:
			wait = MapAnimeManager.createMapAnimeObject<MapAnimeWait>( gameObject, false );
			if( wait != null )
			{
				// The Number stage holds the sequence for 560, and for as long as the value
				// indicator keeps playing, through the guard at the top.
				wait.setAnimeInfo( (uint)560 );
				wait.play( 1 );
				animeList.Add( wait );
			}
			break;

		case AnimeStep.BurstMin:
			if( valueObject != null )
			{
				valueObject.clear();
			}
			if( iconOrg != null )
			{
				color = MapAnimeManager.createMapAnimeObject<MapAnimeColor>( iconOrg.gameObject, false );
				if( color != null )
				{
					color.setAnimeInfo( Color.gray, Color.white, (uint)120, true );
					color.play( 1 );
					animeList.Add( color );
				}
			}

			if( iconObj != null )//小さくする
			{
				scale = MapAnimeManager.createMapAnimeObject<MapAnimeScale>( iconObj, false );
				if( scale != null )
				{
					// 0.8 - 1.0 = -0.2, applied to y only, which squashes the icon vertically.
					float	fScaleAnimeValue = BURST_MIN_SCALE - BURST_MAX_SCALE;
					scale.setAnimeInfo( new Vector3(0, fScaleAnimeValue, 0)
										, (uint)120 );
					scale.play( 1 );
					animeList.Add( scale );
				}
			}
			break;

		case AnimeStep.BurstMax:
			if( iconShine != null )
			{
				iconShine.gameObject.SetActive(true);
			}

			wait_frame = 360;

			if( iconObj != null )//大きくして透明にしたい(色で対応）
			{
				// Resets whatever scale the previous stage left before the fade starts.
				iconObj.transform.localScale = Vector3.one;
				color = MapAnimeManager.createMapAnimeObject<MapAnimeColor>( iconObj, false );
				if( color != null )
				{
					// An alpha-only fade from 1 to 0 over wait_frame (360), the same duration used
					// by the moves and the scale in this stage.
					color.setAnimeInfo( new Color(-1,-1,-1,1), new Color(-1,-1,-1,0), wait_frame, true );
					color.play( 1 );
					animeList.Add( color );
				}
			}

			if( iconOrg != null )//上に移動して消したい(必ず重なっているので、phatの大きいほうではなく、下の白ベタに色を着けて対応するぜ)
			{
				iconOrg.setColor( Color.gray );
				move= MapAnimeManager.createMapAnimeObject<MapAnimeMove>( iconOrg.gameObject, false );
				if( move != null )
				{
					move.setAnimeInfo( new Vector3(0, BURST_UP_DISTANCE, 0 ), wait_frame );
					move.play( 1 );
					animeList.Add( move );
				}
			}
			if( iconBlur != null )// 上に移動して光が広がるように消したい(必ず重なっているので、phatの大きいほうではなく、下の白ベタに色を着けて対応するぜ)
			{
				move= MapAnimeManager.createMapAnimeObject<MapAnimeMove>( iconBlur.gameObject, false );
				if( move != null )
				{
					// The blur rises by BOUND_UP_DISTANCE (32) while the original icon rises by
					// BURST_UP_DISTANCE (64).
					move.setAnimeInfo( new Vector3(0, BOUND_UP_DISTANCE, 0 ), wait_frame );
					move.play( 1 );
					animeList.Add( move );
				}
			}
			if( iconShine != null )//大きくしていきたい（もうちょい光っぽく変換すべき）
			{
				iconShine.setLocalScale( 1.0f );
				scale = MapAnimeManager.createMapAnimeObject<MapAnimeScale>( iconShine.gameObject, false );
				if( scale != null )
				{
					float	fScaleAnimeValue = 1.0f;
					// Adds 1 to the y scale only.
					scale.setAnimeInfo( new Vector3(0, fScaleAnimeValue, 0)
										, wait_frame );
					scale.play( 1 );
					animeList.Add( scale );
				}
			}
			break;

		case AnimeStep.BOMB:
			// This is the last stage built; the next advance moves to End, creates nothing, and
			// isPlaying turns false.
			isPlayShine( 0 );
			break;
		}

	}

	//バウンドパーティクル開始方法
	private void OnBoundParticleStart()
	{
		if( boundParticle != null )
		{
			boundParticle.gameObject.SetActive( true );
				
			uint	time = 400;
			// Speed is 1/(400/1000) = 2.5, tied to the same 400 used to delay the fade below.
			boundParticle.play( 1.0f / (((float)time)/1000.0f) );	//フレーム移動速度

			MapAnimeColor	color = null;
			color = MapAnimeManager.createMapAnimeObject<MapAnimeColor>( boundParticle.gameObject, false );
			if( color != null )
			{
				// Alpha drops from 1 to 0 with a duration argument of 0, delayed by the same 400.
				color.setAnimeInfo( new Color(-1,-1,-1,1), new Color(-1,-1,-1,0), 0, true );
				color.play( 1, time );
				// Because it is added to animeList, the next stage advance clears it along with
				// the rest.
				animeList.Add( color );
			}

		}
	}


	//--------------------------------------------------------
	// 演出再生中
	//--------------------------------------------------------
	public override bool isPlaying()
	{
		// Init and End both count as idle, so Update does nothing before playEffectAnimation and
		// after the sequence ends.
		if( step == AnimeStep.Init )
		{
			return false;
		}
		if( step == AnimeStep.End )
		{
			return false;
		}
		return true;
	}

	//--------------------------------------------------------
	// 描画Depth
	//--------------------------------------------------------
	public override void setDepth( int d )
	{
		base.setDepth( d );
		if( iconShine != null )
		{
			// Uses the depth field as set by base.setDepth rather than d; iconShine gets addDepth
			// while the others get setDepth.
			iconShine.addDepth( depth );
		}
		if( boundParticle != null )
		{
			boundParticle.setDepth( depth );
		}
		if( valueObject != null )
		{
			valueObject.setDepth( depth );
		}
	}
}
