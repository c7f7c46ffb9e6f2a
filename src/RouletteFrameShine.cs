/*
 * Runs a repeating sparkle around the roulette frame. A particle sweeps along a circle on an
 * ease-in-out curve over the particle system's playback, dropping star copies as it goes, then
 * pauses three seconds and repeats. Update calls whichever step, wait or sweep, execFunc holds,
 * and setActive starts the sweep or clears it. In battle, when the saved battle index is 0 or
 * more, the particle and stars are scaled down.
 */
using UnityEngine;

/// <summary>
/// ルーレットフレームシャイン
/// 繰り返しキラキラを回す
/// </summary>
public class RouletteFrameShine : MonoBehaviour 
{
	private delegate	void	ShineFunction( float time );

	// 待機時間
	private const float WAIT_TIME = 3.0f;
	// 半径
	private float	radius = 0.0f;
	// 初期角度
	private float	offsetAngle = 0.0f;

	[SerializeField]
	private MyParticle		mpShine = null;
	[SerializeField]
	private GameObject		objStar = null;

	private ShineFunction	execFunc = null;
	private bool			fActive = false;
	public  bool			fInitActive = true;
	private bool			fStarOn = true;

	private bool			fBattle = false;

	// キラキラを経過時間
	private float			execTime = 0.0f;

	public static RouletteFrameShine createInstance( float radius )
	{
		// The given radius is stored at 95% on the component found in the loaded prefab; the
		// result is null when the prefab or the component is missing.
		GameObject obj = MyUtils.loadResourcePrefab("RouletteFrameShine", "Prefab/Roulette3D");
		if ( obj != null )
		{
			RouletteFrameShine comp = obj.GetComponent<RouletteFrameShine>();
			if ( comp != null ){
				comp.radius = radius * 0.95f;
			}
			return comp;
		}

		return null;
	}

	private void Awake()
	{
		if ( SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.BattleIndex >= 0 ){
			fBattle = true;
		}

		if ( mpShine != null ){
			mpShine.initialize();
			mpShine.pTrans.localPosition = new Vector3( 0.0f, radius, 0.0f );
			mpShine.pTrans.localEulerAngles = new Vector3( 0.0f, 0.0f, 0.0f );
			if ( fBattle ){
				mpShine.setScale( 0.1f );
			}
		}

		// fActive is forced away from fInitActive so that the equality check in setActive does not
		// skip the first call.
		if ( !fInitActive && !fActive ){
			fActive = true;
		}
		setActive( fInitActive );
	}

	private void Start ()
	{

	}

	private void OnDestroy()
	{

	}

	// Update is called once per frame
	private void Update ()
	{
		if ( execFunc != null ){
			execFunc( Time.deltaTime );
		}
	}

	/// <summary>
	/// 待機処理
	/// </summary>
	private void initializeWait()
	{
		if ( mpShine != null ){
			mpShine.setActive( false );
		}
		
		execTime = 0.0f;
		execFunc = execWait;
	}
	
	/// <summary>
	/// 待機処理
	/// </summary>
	/// <param name="time">Time.</param>
	private void	execWait( float time )
	{
		execTime += time;

		// After three seconds of summed frame time, the sweep restarts from the top of the circle.
		if ( execTime >= WAIT_TIME ){
			initializeRotation();
		}
	}

	/// <summary>
	/// 角度のオフセットを設定
	/// </summary>
	/// <param name="angle">Angle.</param>
	public void	setOffsetAngle( float angle ){
		offsetAngle = angle;
	}

	/// <summary>
	/// 指定角度の座標取得
	/// </summary>
	/// <returns>The rotate position.</returns>
	/// <param name="angle">Angle.</param>
	private Vector3	getRotatePosition( float angle )
	{
		Vector3 pos = mpShine.pTrans.localPosition;
		float x = 0.0f;
		float y = radius;
		// Rotates the point (0, radius) by the angle minus offsetAngle, rounded up to whole
		// degrees and wrapped into one circle, using Util's sin and cos. A result at the origin is
		// replaced by (0, radius).
		int an = Mathf.CeilToInt( angle - offsetAngle );
		if ( an < 0 ){
			an = Define.CIRCLE_ANGLE + an;
		}
		else if ( an > Define.CIRCLE_ANGLE ){
			an -= Define.CIRCLE_ANGLE;
		}

		pos.x = ( SingletonMonoBehaviour<Util>.Instance.cos(an) * x - SingletonMonoBehaviour<Util>.Instance.sin(an) * y );
		pos.y = ( SingletonMonoBehaviour<Util>.Instance.cos(an) * y + SingletonMonoBehaviour<Util>.Instance.sin(an) * x );
		if ( pos.x == 0.0f && pos.y == 0.0f ){
			pos.y = radius;
		}
		
		return pos;
	}

	/// <summary>
	/// 回転処理初期化
	/// </summary>
	private void initializeRotation()
	{
		if ( mpShine != null ){
			mpShine.setActive( true );
			mpShine.pTrans.localPosition = new Vector3( 0.0f, radius, 0.0f );
			mpShine.pTrans.localEulerAngles = new Vector3( 0.0f, 0.0f, 0.0f );
		}

		if ( objStar != null ){
			objStar.transform.localPosition = new Vector3( 0.0f, radius, 0.0f );
		}

		execTime = 0.0f;
		execFunc = execRotation;
	}

	/// <summary>
	/// 回転処理
	/// </summary>
	/// <param name="time">Time.</param>
	private void	execRotation( float time )
	{
		// キラキラ再生時間終了なら
		if ( execTime > mpShine.pSystem.time ){
			// 位置調整して待機に移行
			mpShine.pTrans.localPosition = new Vector3( 0.0f, radius, 0.0f );
			mpShine.pTrans.localEulerAngles = new Vector3( 0.0f, 0.0f, 0.0f );
			initializeWait();
			return;
		}

		// EaseInOutExpo　の動き

		float	t = mpShine.pSystem.duration;
		// Progress follows the particle system's own playback time. When that time on a later
		// frame is below the value stored here, the sweep goes back to waiting.
		execTime = mpShine.pSystem.time;
		float	x = execTime / t;
		float	an = 160.0f;
		float	b = 0.0f;
		float	c = an;
		float	f = 0.0f;

		// EaseInOutExpo over 0 to 160 degrees. Doubling x makes the first half 80·2^(10(x-1)) and
		// the second half 80·(2-2^(-10x)), so at half the duration f is 80.
		x /= 0.5f;
		c -= b;
		if ( x < 1 ) {
			f = c / 2 * Mathf.Pow( 2, 10 * ( x - 1 ) ) + b;
		}
		else {
			x--;
			f = c / 2 * ( -Mathf.Pow( 2, -10 * x) + 2 ) + b;
		}
		
		// Subtracting from 360 makes the sweep run toward lower angles, from 360 down to 200.
		f = 360.0f - f;

		// 現在の位置を計算
		Vector3 pos = getRotatePosition( f );
		mpShine.pTrans.localPosition = pos;

		// 星を出す角度に来たら
		if ( fStarOn && f > ( 360.0f - ( (float)an-5.0f ) ) && objStar != null ){
			GameObject add = (GameObject)GameObject.Instantiate( objStar, pos, Quaternion.identity );
			if ( add != null ){
				int addAngle = Mathf.CeilToInt( f - offsetAngle );
				if ( addAngle < 0 ){
					addAngle = Define.CIRCLE_ANGLE + addAngle;
				}
				else if ( addAngle > Define.CIRCLE_ANGLE ){
					addAngle -= Define.CIRCLE_ANGLE;
				}
				MyUtils.setRelationShip( transform, add.transform, true );
				add.transform.localEulerAngles = new Vector3( 0.0f, 0.0f, (float)addAngle );

				if ( fBattle ){
					MyParticle my = add.GetComponent<MyParticle>();
					if ( my != null ){
						my.setScale( 0.2f );
					}
				}
			}
		}
	}

	/// <summary>
	/// オンオフ
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public void	setActive( bool flag )
	{
		// Turning off goes through initializeWait to hide the particle, then clears execFunc so
		// nothing runs until it is turned on again; fInitActive follows the new state.
		if ( fActive == flag ){	return;	}

		if ( flag ){
			initializeRotation();
		}
		else{
			initializeWait();
			execFunc = null;
		}

		fActive = flag;
		fInitActive = flag;
	}
}
