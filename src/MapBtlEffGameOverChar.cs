/*
 * Animates one piece of the game-over effect: it drops from above its resting height while its
 * text sprites fade in, then bounces up and back down once. Update calls the current step delegate
 * with a capped frame time, and each step advances playTime until it reaches totalTime, then calls
 * changeStatus to install the next step. play resets position and alpha through initialize and
 * runs delay (optional), fall, bound up and bound down, after which the delegate is cleared.
 */
using UnityEngine;

public class MapBtlEffGameOverChar : MonoBehaviour {

	private delegate void FunctionGameOverChara( float lapsedTime);

	/// <summary>
	/// Capping deltaTime at this value means a long frame, say 0.2 s, still advances the animation
	/// by only 0.06 s; the step counts below are multiples of it.
	/// </summary>
	private const float BASE_FRAME_TIME = 0.06f;
	private const ushort FALL_STEP = 6;
	private const ushort BOUND_UP_STEP = 1;
	private const ushort BOUND_DOWN_STEP = 3;
	private const float START_POS_Y = 400.0f;
	private const float BOUND_POS_Y = 20.0f;

	private Transform gObjTrans;
	private float	defY;
	[SerializeField]
	private UI2DSprite[] sprText = new UI2DSprite[3];

	[SerializeField]
	private int		priority;
	[SerializeField]
	private int		animeDelayStep;

	private float	totalTime;
	private float	playTime;
	private float	fallDistance;
	private FunctionGameOverChara execFunc;

	void Awake()
	{
		initialize();
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( execFunc != null )
		{
			float lapsedTime = Time.deltaTime;
			if( lapsedTime > BASE_FRAME_TIME )
				lapsedTime = BASE_FRAME_TIME;

			execFunc( lapsedTime);
		}
	}

	void initialize()
	{
		if (gObjTrans == null)
		{
			gObjTrans = this.gameObject.transform;
			// defY is captured only on the first call, so later initialize calls keep the true
			// resting height instead of reading an already offset position.
			defY = gObjTrans.localPosition.y;
		}
		fallDistance = START_POS_Y;
		// With priority above 0 the drop starts 292 units above rest instead of 400.
		if( priority > 0 )
			fallDistance -= 108; //マンホールのふただから穴の深さ分

		Vector3	localPos = gObjTrans.localPosition;
		localPos.y = defY + fallDistance;
		gObjTrans.localPosition = localPos;

		playTime = 0.0f;
		for( int i=0; i< 3; i++ )
		{
			if(sprText[ i ] == null)
				continue;
			sprText[ i ].alpha = 0.0f;
		}
	}

	void changeStatus( FunctionGameOverChara exec, ushort step)
	{
		execFunc = exec;
		playTime = 0.0f;
		// Durations are step counts times 0.06 s: the fall (6 steps) lasts 0.36 s and each bounce
		// half lasts 0.06 s; step 0 gives 0, used with a null delegate to stop.
		totalTime = BASE_FRAME_TIME * (float)step;
	}

	void execDelay( float lapsedTime )
	{
		playTime += lapsedTime;
		if( playTime >= totalTime )
		{
			changeStatus(new FunctionGameOverChara( execFall ), FALL_STEP );
		}
	}
	void execFall( float lapsedTime )
	{
		playTime += lapsedTime;

		Vector3	localPos = gObjTrans.localPosition;
		float fadeScale = 1.0f;
		if( playTime >= totalTime )
		{
			localPos.y = defY;
			changeStatus(new FunctionGameOverChara( execBoundUp ), BOUND_UP_STEP );
		}
		else
		{
			// fadeScale runs from 0 to 1 over the fall; at 0.18 s of 0.36 s, alpha is 0.5 and the
			// element sits fallDistance / 2 above rest.
			fadeScale	= playTime / totalTime;
			localPos.y	= defY + fallDistance * ( 1.0f - fadeScale );
		}

		for( int i=0; i< 3; i++ )
		{
			if( sprText[ i ] == null )
				continue;
			sprText[ i ].alpha = fadeScale;
		}

		gObjTrans.localPosition = localPos;
	}
	void execBoundUp( float lapsedTime )
	{
		playTime += lapsedTime;

		Vector3	localPos = gObjTrans.localPosition;
		if( playTime >= totalTime )
		{
			localPos.y = defY + BOUND_POS_Y;
			// The downward half reuses BOUND_UP_STEP, so both bounce halves last one step.
			changeStatus(new FunctionGameOverChara( execBoundDown ), BOUND_UP_STEP );
		}
		else
		{
			localPos.y	= defY + BOUND_POS_Y * ( playTime / totalTime );
		}
		gObjTrans.localPosition = localPos;
	}
	void execBoundDown( float lapsedTime )
	{
		playTime += lapsedTime;

		Vector3	localPos = gObjTrans.localPosition;
		if( playTime >= totalTime )
		{
			localPos.y = defY;
			// A null delegate ends the animation; Update stops calling steps and isPlaying returns
			// false.
			changeStatus( null, 0 );
		}
		else
		{
			localPos.y = defY + BOUND_POS_Y * ( 1.0f - playTime/ totalTime );
		}
		gObjTrans.localPosition = localPos;
	}

	public void play()
	{
		// A call while running is ignored, so the animation never restarts midway.
		if( isPlaying() )
			return;

		initialize();

		if( animeDelayStep > 0 )
			changeStatus(new FunctionGameOverChara( execDelay ), (ushort)animeDelayStep );
		else
			changeStatus(new FunctionGameOverChara( execFall ), FALL_STEP );
	}

	public bool isPlaying()
	{
		return ( execFunc != null );
	}
}
