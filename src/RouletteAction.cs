/*
 * Spins the roulette wheel by turning this transform's z angle and reports which piece it stops
 * on. startRotate clamps the speed and scales it by the FPS rate. It then either predicts the stop
 * piece by simulating the whole spin plus a random spread of up to two pieces, or, when a fixed
 * value is set, works out the speed that ends on that piece. Update runs a chain of phase
 * functions, each returning the next: accelerate, slow to stopVel, then crawl toward minVel until
 * the remaining angle is used up, and null once stopped. Separately, coroutines run a frame shine
 * and a wobble of a waiting transform.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ルーレット表示
/// </summary>
public class RouletteAction : MonoBehaviour 
{
	/// <summary>
	/// Each phase returns the phase to run on the next frame, or null when the spin has ended;
	/// isRotation depends on that null.
	/// </summary>
	protected delegate	RouletteRotateFunction	RouletteRotateFunction();

	// スピードの再大きさ
	private const float ROTATE_UP_FRICTION 		= 30.0f;
	// スピードの最低速度
	private const float ROTATE_DOWN_FRICTION 	= 15.0f;
	// 最大初期速度
	public const float MAX_INITIAL_VEL		= 10.0f;
	// 最小初期速度
	public const float MIN_INITIAL_VEL		= 0.03f;
	// 減速が始まるまでの速度
	protected const float STOP_BASE_VEL		= 0.6f;
	// 最低速度
	protected const float MIN_BASE_VEL		= 0.4f;

	/// <summary>
	/// トランスフォーム
	/// </summary>
	protected Transform gObjTrans = null;
	
	/// <summary>
	/// ルーレット描画用クラス
	/// </summary>
	protected RouletteDraw draw = null;

	protected float	rotateVel;			// 現在速度
	protected float	initialVel;			// 初期（目標）速度
	protected float	acceleration;		// 加速度
	protected float	friction;			// 加速変化量
	protected float	rotateAngle;		// 現在の回転角度
	protected float	stopVel;			// 減速が始まる速度
	private float	minVel;				// 最低速度
	/// <summary>
	/// Frame-rate factor from FPSManager with 60 as the base, read in Start; every speed and step
	/// size in startRotate is multiplied by it.
	/// </summary>
	protected float	fpsRate;
	
	// 等分数
	protected int devisionCount = 0;
	
	// ピースの角度
	protected float pieceAngle = 0;
	
	// 停止番号
	protected int stopValue = 0;

	// 固定番号・回数
	private int fixCount = 0;

	// スキップフラグ
	private bool	fSkip = false;
	private bool	fSwipe = false;

	protected RouletteRotateFunction funcRotateExec = null;

	// 回転音
	protected SoundPlayer	rotateSe;

	/// <summary>
	/// ポインター
	/// </summary>
	[SerializeField]
	private RoulettePointer pointer = null;

	/// <summary>
	/// 回転キラキラ
	/// </summary>
	private	RouletteFrameShine	rFrameShine = null;

	// 回す方向（右回りならfalse）
	protected bool	fClockWise = true;

	// 回転結果固定数値
	private int fixValue = -1;

	// 待機アクション用トランスフォーム
	private Transform waitingRotationTrans = null;
	// 待機アクションの初期起動フラグ
	[SerializeField]
	private bool fInitWaitingAction = false;
	// 待機アクションの起動フラグ
	private bool fWaitingAction = false;

	// 待機アクションのディレイ
	private float waitingActionDelayTime = -1.0f;

	/// <summary>
	/// ルーレットが有効かどうか
	/// </summary>
	private bool	fEnable = false;

	public virtual void Awake ()
	{
		gObjTrans = gameObject.transform;
		
		funcRotateExec = null;
		fClockWise = true;
		fEnable = true;

		setDevisionCount( 7 );

		// fWaitingAction is forced to differ from fInitWaitingAction so that the equality check in
		// the following setEnableWaitingAction call does not skip it.
		if ( !fInitWaitingAction && !fWaitingAction ){
			fWaitingAction = true;
		}

		waitingActionDelayTime = -1.0f;
		setEnableWaitingAction( fInitWaitingAction );
	}
	
	// Use this for initialization
	public virtual void Start()
	{
		fpsRate = FPSManager.getFPSRate( 60.0f );
	}
	
	public virtual void Update()
	{
		if ( funcRotateExec != null ){
			funcRotateExec = funcRotateExec();
		}
	}

	public virtual void OnDestroy()
	{
		resetWaitingAction();

		if ( rotateSe != null ){
			rotateSe = null;
		}
	}

	/// <summary>
	/// ルーレット描画用Drawクラスの設定
	/// </summary>
	/// <param name="_draw">Draw.</param>
	public virtual void setRouletteDraw( RouletteDraw _draw )
	{
		draw = _draw;
	}

	/// <summary>
	/// ルーレットの等分数をセット
	/// </summary>
	/// <param name="count"></param>
	public virtual void setDevisionCount( int count )
	{
		// Counts of zero or below become 1, so pieceAngle never divides by zero; for example, 6
		// gives 60 degrees per piece.
		if ( count <= 0 ){	count = 1;	}
		devisionCount = count;
		
		pieceAngle = 360.0f / count;
	}

	public void setFixValue( int count, int value )
	{
		fixCount = count;
		// Values at or above the division count are stored as devisionCount itself, and
		// setRotationStopAngle later clamps that to the last piece. A negative value leaves the
		// result unfixed.
		if ( value >= devisionCount ){
			value = devisionCount;
		}
		fixValue = value;
	}

	public int getFixValue()
	{
		return fixValue;
	}
	
	public int getFixCount()
	{
		return fixCount;
	}

	/// <summary>
	/// 座標のソートレイヤーを変更
	/// </summary>
	public void setSortingLayer( string name )
	{
		if ( pointer == null ){	return;	}
		
		pointer.setSortingLayer( name );
	}

	/// <summary>
	/// ルーレットの回転開始
	/// </summary>
	/// <param name="vel">設定速度.負の値を渡すと、左回転（反時計周り）.</param>
	public virtual bool startRotate( float vel )
	{
		if ( float.IsNaN(vel) ){
			return false;
		}

		if ( !fEnable ){	return false;	}

		// 回転アニメーション停止
		setEnableWaitingAction( false );

		// スキップフラグ初期化
		fSkip = false;

		// 設定速度から初期速度を計算（初期速度がMIN_VELOCITY未満ならMIN値、MAX_VELOCITYを超える場合はMAX値）
		float	resultVel = Mathf.Abs( vel );
		if (resultVel < MIN_INITIAL_VEL) {
			resultVel = MIN_INITIAL_VEL;
		} else if (resultVel > MAX_INITIAL_VEL) {
			resultVel = MAX_INITIAL_VEL;
		}
		
		// 初期速度は目標速度なので符号（回転方向）を保持
		if (vel < 0) {
			vel = -resultVel;
		} else {
			vel = resultVel;
		}
		
		// 初期速度からFPSによる相対速度の再計算
		float	baseVel = resultVel;

		vel *= fpsRate;
		baseVel *= fpsRate;

		initialVel      = vel;
		rotateVel       = baseVel;
		// Faster spins start with more acceleration, and it drops by friction on each step. For
		// example, at fpsRate 1 and speed 10 it starts at 3 + 5 = 8 and falls by 1.5 per frame.
		acceleration    = 3.0f * fpsRate + rotateVel * 0.5f;
		friction        = 1.5f * fpsRate;
		stopVel         = STOP_BASE_VEL * fpsRate;
		minVel			= MIN_BASE_VEL * fpsRate;
		rotateAngle     = 0.0f;

		// A negative target speed means clockwise, which makes updateRouletteAngle subtract from
		// the z angle.
		fClockWise = ( initialVel < 0 );

		// 指定の場所のシュミレーション回転角度を求める
		if ( fixValue >= 0 ){
			funcRotateExec = funcRotationAccelFix;
		}
		else{
			// The simulation runs the same phase maths on the current settings and then restores
			// them, giving the total angle the live spin is set to travel.
			float	simulationAngle = simulationRotaet();

			// ランダム係数の追加
			int		ranAddValue = Random.Range( 0, 100 );
			int		ranRate = 0;
			if ( ranAddValue < 15 ){
				ranRate = -2;
			}
			else if ( ranAddValue < 40 ){
				ranRate = -1;
			}
			else if ( ranAddValue >= 85 ){
				ranRate = 2;
			}
			else if ( ranAddValue >= 60 ){
				ranRate = 1;
			}
			// とまりやすくなる
			if ( ranRate > 0 ){
				friction = 1.4f * fpsRate;
			}
			// とまりにくくなる
			if ( ranRate < 0 ){
				friction = (1.5f-0.05f*ranRate) * fpsRate;
			}
			simulationAngle += pieceAngle * ranRate;

			// The spin is told to travel the adjusted angle. The stop piece is the current z angle
			// moved by that amount in the spin direction, with negative results wrapped back by
			// adding a full circle.
			rotateAngle = simulationAngle;
			float	chkAngle = getRouletteAngle();
			if (fClockWise) {
				chkAngle = (chkAngle - rotateAngle) % Define.CIRCLE_ANGLE;
				if ( chkAngle < 0 ){
					chkAngle += Define.CIRCLE_ANGLE;
				}
			} else {
				chkAngle = (chkAngle + rotateAngle) % Define.CIRCLE_ANGLE;
			}

			// 停止時の番号
			stopValue = getValueOfAngle( chkAngle );

			funcRotateExec = funcRotationAccel;
		}

		return true;
	}

	/// <summary>
	/// Sets the route angle.
	/// </summary>
	/// <param name="value">Value.</param>
	public virtual void setRouletteAngle( int value )
	{
		if ( value < 0 ){
			// The index is clamped to 0 through devisionCount-1. The angle comes from the drawer's
			// part layout when a drawer is set, and otherwise is the index times pieceAngle.
			value = 0;
		}
		if ( value >= devisionCount ){
			value = devisionCount-1;
		}
		if ( draw != null ){
			gObjTrans.localEulerAngles = new Vector3( 0, 0, draw.getPartsRotateAngle( value ) );
		}
		else{
			gObjTrans.localEulerAngles = new Vector3( 0, 0, pieceAngle * value );
		}
	}
	
	public virtual float getRouletteAngle()
	{
		if ( gObjTrans == null ){
			return 0f;
		}
		return gObjTrans.localEulerAngles.z;
	}

	/// <summary>
	/// 現在の角度の番号取得
	/// </summary>
	private int		getValueOfNowAngle()
	{
		float	angle = getRouletteAngle();
		return getValueOfAngle( angle );
	}

	/// <summary>
	/// 角度加算
	/// </summary>
	/// <param name="angle">角度.</param>
	public virtual void addRouletteAngle( float angle )
	{
		// The pointer flick and rotate sound fire only when the added angle moves a different
		// piece under the pointer.
		int	preValue = getValueOfNowAngle();

		float	newAngle = getRouletteAngle();
		newAngle = (newAngle + angle) % Define.CIRCLE_ANGLE;
		gObjTrans.localEulerAngles = new Vector3( 0, 0, newAngle );

		if ( pointer != null && preValue != getValueOfNowAngle() ){
			pointer.startExec( 0.5f, angle < 0.0f );
			// 回転音
			playRotateSound( angle );
		}
	}

	public virtual int	getStopValue()
	{
		return stopValue;
	}	
	
	public virtual bool isRotation()
	{
		return ( funcRotateExec != null );
	}

	public virtual bool isSkip(){
		return fSkip;
	}

	/// <summary>
	/// スワイプしているかどうかのフラグを設定
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public void setSwipe( bool flag ){
		fSwipe = flag;
	}
	
	public bool isSwipe(){
		return fSwipe;
	}

	/// <summary>
	/// ルーレットが有効かどうかを取得
	/// </summary>
	/// <returns></returns>
	public bool		isEnable(){
		return fEnable;
	}
	
	/// <summary>
	/// ルーレットの有効状態を設定
	/// </summary>
	/// <param name="flag"></param>
	public void		setEnable( bool flag ){
		fEnable = flag;
	}
	
	/// <summary>
	/// Runs the three phases without moving the transform and sums each step's speed, which is the
	/// angle moved per frame. Speed, acceleration and friction are saved and restored so the live
	/// spin starts from the same state.
	/// </summary>
	private float	simulationRotaet()
	{
		float	backVel = rotateVel;
		float	backAccel = acceleration;
		float	backFriction = friction;
		
		float	angle = 0.0f;
		
		// 加速中に回る角度
		while( !rotateAccel() ){
			angle += rotateVel;
		}
		// 減速中に回る角度
		while( !rotateSlowDown( stopVel, ROTATE_UP_FRICTION ) ){
			angle += rotateVel;
		}
		while( !rotateSlowDown( minVel, ROTATE_DOWN_FRICTION ) ){
			angle += rotateVel;
		}

		// 最後の1回分の回転が残るので、それも足す
		angle += minVel;
		
		rotateVel = backVel;
		acceleration = backAccel;
		friction = backFriction;
		
		return angle;
	}

	private bool	rotateAccel()
	{
		// Returns true once acceleration has run out. The step that empties it clamps acceleration
		// to 0 before adding, so that step adds no speed.
		if ( acceleration <= 0.0f ){	return true;	}

		bool	flag = false;
		acceleration -= friction;
			
		if ( acceleration <= 0.0f ){
			flag = true;
			acceleration = 0.0f;
		}

		// 徐々に加速
		rotateVel += acceleration;
		return flag;
	}
	private bool	rotateSlowDown( float checkVel, float downFriction )
	{
		// Takes 1/downFriction of the speed off on each step; with 30, a speed of 9 becomes 8.7.
		// It clamps to checkVel and returns true when it reaches it or is already at or below it.
		if ( rotateVel <= checkVel ){	return true;	}
		
		bool	flag = false;
		// 徐々に減速
		rotateVel -= (rotateVel/downFriction);
		if ( rotateVel < checkVel ) {
			rotateVel = checkVel;
			flag = true;
		}

		return flag;
	}

	/// <summary>
	/// 加速段階
	/// </summary>
	/// <returns></returns>
	protected virtual RouletteRotateFunction	funcRotationAccel()
	{
		RouletteRotateFunction func = funcRotationAccel;
		
		// 加速
		if ( rotateAccel() ){
			func = funcRotationSlowDown;
		}
		// ルーレットをまわす
		else{
			updateRouletteAngle();
		}

		return func;
	}

	/// <summary>
	/// 徐々減速段階
	/// </summary>
	/// <returns></returns>
	protected virtual RouletteRotateFunction	funcRotationSlowDown()
	{
		RouletteRotateFunction func = funcRotationSlowDown;
		
		bool flag = false;

		// This phase ends when the speed reaches stopVel, whatever angle remains.
		flag = rotateSlowDown( stopVel, ROTATE_UP_FRICTION );

		if ( flag ){
			func = funcRotationStop;
		}
		else{
			// ルーレットをまわす
			updateRouletteAngle();
		}
		
		return func;
	}
	
	/// <summary>
	/// 減速段階
	/// </summary>
	/// <returns></returns>
	protected virtual RouletteRotateFunction	funcRotationStop()
	{
		RouletteRotateFunction func = funcRotationStop;

		// Slows toward minVel and keeps turning until updateRouletteAngle has used up rotateAngle;
		// the stop piece is then re-read from the actual angle.
		rotateSlowDown( minVel, ROTATE_DOWN_FRICTION );
		// ルーレットをまわす
		updateRouletteAngle();

		// 回転が無くなったら
		if ( rotateAngle <= 0.0f ){
			// 停止時の番号を取得
			stopValue = getValueOfAngle( getRouletteAngle() );
			// 回転音も止まる
			playRotateSound( 0.0f );
			func = null;
		}
		
		return func;
	}

	/// <summary>
	/// 加速段階
	/// </summary>
	/// <returns></returns>
	protected virtual RouletteRotateFunction	funcRotationAccelFix()
	{
		// ルーレットをまわす
		setRotationStopAngle( fixValue );
		
		// 後で止まるために最低数回回っているようにする
		// 360度毎に初期速度の8分の1毎回多く回る
		float over = (float)Mathf.FloorToInt( rotateVel/8.0f ) * Define.CIRCLE_ANGLE;
		// Adds one extra full turn per 8 units of start speed, rounded down, so speed 10 at
		// fpsRate 1 adds one turn.
		rotateAngle += over;

		// 停止までに回る角度を再計算
		// 最後まで残る角度から速度と停止回転角度を再計算
		float	vel = minVel;
		// Works backwards from the final crawl. Starting at minVel, it undoes slow-down steps,
		// first with divisor 15 up to stopVel and then with divisor 30, summing each speed until
		// the total covers rotateAngle. The speed reached becomes the start speed, so this spin
		// goes straight to slowing down with no acceleration.
		float	remainAngle = vel;
		while( vel < stopVel ){
			vel /= 1.0f - 1.0f/ROTATE_DOWN_FRICTION;
			remainAngle += vel;
		}
		while( remainAngle < rotateAngle ){
			vel /= 1.0f - 1.0f/ROTATE_UP_FRICTION;
			remainAngle += vel;
		}
		rotateVel = vel;

		// Each fixed spin uses up one count, and at zero the result is unfixed again. A count of 0
		// or less keeps the fixed value in place.
		if ( fixCount > 0 ){
			fixCount--;
			if ( fixCount <= 0 ){
				fixValue = -1;
			}
		}

		return funcRotationSlowDown;
	}

	/// <summary>
	/// ルーレットを回して指定個所に停止状態にする
	/// </summary>
	/// <param name="value">Value.</param>
	private void		setRotationStopAngle( int value )
	{
		// 等分数丸め
		if ( value >= devisionCount ){	value = devisionCount-1;	}
		if ( value < 0 ){	value = 0;	}
		stopValue = value;

		float	nowangle = getRouletteAngle();
		float	angle = stopValue * pieceAngle;

		// ポイント描画ノードがあるなら、その情報を使う
		if ( draw != null )
		{
			angle = draw.getPartsRotateAngle( stopValue );
		}
		
		// ルーレットの停止位置は幅分のブレを持つようにする
		float	halfAngle = pieceAngle;

		// ポイント描画ノードがあるなら、その情報を使う
		if ( draw != null )
		{
			halfAngle = draw.getPartsViewAngle( stopValue );
		}

		// halfAngle starts as the full piece width. After taking off a 0.2 margin, a quarter of it
		// is the random offset limit, so a 60-degree piece allows up to ±14.95 degrees.
		halfAngle -= 0.2f;
		if ( halfAngle > 0 ){
			halfAngle *= 0.25f;
			angle += Random.Range( -halfAngle, halfAngle );
		}

		// Adds a full circle to one angle where needed so that their difference is the travel in
		// the spin direction.
		if ( fClockWise ) {
			if( angle > nowangle ){	nowangle += Define.CIRCLE_ANGLE;}
		} else {
			if( angle < nowangle ){	angle += Define.CIRCLE_ANGLE;}
		}
		
		rotateAngle = Mathf.Abs( angle - nowangle );
	}
	
	/// <summary>
	/// ルーレット回転
	/// </summary>
	protected virtual void			updateRouletteAngle()
	{
		if ( rotateVel <= 0 )	return;

		// 現在見ている番号
		int	preValue = getValueOfNowAngle();

		if ( rotateAngle > 0 ){
			rotateAngle -= rotateVel;
			// 回転終了
			if ( rotateAngle < 0.0f ) {
				rotateVel = -rotateAngle;
				rotateAngle = 0.0f;
			}
		}
		
		// ルーレットをまわす
		float	newAngle = getRouletteAngle();
		if ( fClockWise ) {
			newAngle = (newAngle - rotateVel) % Define.CIRCLE_ANGLE;
		} else {
			newAngle = (newAngle + rotateVel) % Define.CIRCLE_ANGLE;
		}
		gObjTrans.localEulerAngles = new Vector3( 0, 0, newAngle );

		// The pointer flick and tick sound fire only when a step carries the wheel into a
		// different piece.
		if ( pointer != null && preValue != getValueOfNowAngle() ){
			pointer.startExec( 0.5f, fClockWise );
			// 回転音
			playRotateSound( rotateVel );
		}
	}


	/// <summary>
	/// 角度から番号取得
	/// </summary>
	private int		getValueOfAngle( float angle )
	{
		if ( draw != null )
		{
			return draw.getSortNo( angle );
		}

		// Without a drawer, the half-piece shift centres each piece on its angle. With 6 pieces,
		// 25 degrees plus 30 gives 55, which is piece 0, and 35 gives 65, which is piece 1.
		angle += pieceAngle*0.5f;
		if ( angle < 0.0f ){
			angle += Define.CIRCLE_ANGLE;
		}

		return ((int)(angle/pieceAngle)) % devisionCount;
	}

	/// <summary>
	/// ルーレットの回転をスキップ
	/// </summary>
	public virtual void	rotationSkip()
	{
		// Fast-forwards a spin inside one call: it runs acceleration to its end, then the later
		// phases until no more than half a piece of angle remains, and leaves the rest to Update.
		// It runs once per spin, because startRotate resets fSkip.
		if ( fSkip ){	return;	}

		fSkip = true;
		while( funcRotateExec == (RouletteRotateFunction)funcRotationAccel ){
			funcRotateExec = funcRotationAccel();
		}
		while( funcRotateExec == (RouletteRotateFunction)funcRotationSlowDown ){
			if ( rotateAngle <= pieceAngle*0.5f ){	return;	}
			funcRotateExec = funcRotationSlowDown();
		}
		while( funcRotateExec == (RouletteRotateFunction)funcRotationStop ){
			if ( rotateAngle <= pieceAngle*0.5f ){	return;	}
			funcRotateExec = funcRotationStop();
		}
	}

	/// <summary>
	/// ルーレットを回す方向の判定
	/// </summary>
	/// <returns><c>true</c>, if rotate clock wise was ised, <c>false</c> otherwise.</returns>
	public bool		isRotateClockWise(){
		return fClockWise;
	}

	/// <summary>
	/// 回転の音を再生
	/// </summary>
	/// <param name="angle">角度</param>
	private void playRotateSound( float angle )
	{
		SoundDefine.SE id = SoundDefine.SE.RotateRoulette;

		// One SoundPlayer is created on the first call and reused after that.
		if ( rotateSe == null ){
			rotateSe = SoundPlayer.playSoundSE( id, true, false, true );
		}else{
			rotateSe.playSE( id, true, false, true );
		}
	}

	/// <summary>
	/// 待機アクションの初期化
	/// </summary>
	/// <param name="rotTrans">回転プレートのトランスフォーム</param>
	public void	initWaitingAction( Transform rotTrans )
	{
		waitingRotationTrans = rotTrans;
	}

	/// <summary>
	/// 待機アクションのリセット
	/// </summary>
	public void resetWaitingAction()
	{
		// A delay of 0 or more means a shine coroutine may still be waiting, so only then is it
		// stopped. The wobble is stopped on every call, and the waiting transform returns to zero
		// rotation.
		if ( waitingActionDelayTime >= 0.0f ){
			StopCoroutine( "waitingActionShine" );
			waitingActionDelayTime = -1.0f;
		}
		StopCoroutine( "waitingActionVibe" );

		if ( waitingRotationTrans != null ){
			waitingRotationTrans.localEulerAngles = new Vector3( 0.0f, 0.0f, 0.0f );
		}
	}

	/// <summary>
	/// 待機アクションのオンオフ
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public void setEnableWaitingAction( bool flag, float delayTime=0.0f )
	{
		if ( fWaitingAction == flag ){	return;	}
		
		if ( flag ){
			startWaitingAction( delayTime );
		}else{
			endWaitingAction( delayTime );
		}
		fWaitingAction = flag;
	}
	
	/// <summary>
	/// 待機アクション開始
	/// </summary>
	public void	startWaitingAction( float delayTime=0.0f )
	{
		resetWaitingAction();
		waitingActionDelayTime = delayTime;
		StartCoroutine( "waitingActionShine", true );
		StartCoroutine( "waitingActionVibe" );
	}
	
	/// <summary>
	/// 待機アクション終了
	/// </summary>
	public void	endWaitingAction( float delayTime=0.0f )
	{
		resetWaitingAction();
		waitingActionDelayTime = delayTime;
		StartCoroutine( "waitingActionShine", false );
	}

	private IEnumerator waitingActionShine( bool flag )
	{
		if ( waitingActionDelayTime > 0.0f ){
			// The delay is zeroed before waiting so it stays non-negative, which lets
			// resetWaitingAction still stop this coroutine.
			float setDelay = waitingActionDelayTime;
			waitingActionDelayTime = 0.0f;
			yield return new WaitForSeconds( setDelay );
		}

		// Drawがないなら待機
		while( draw == null ){
			yield return null;
		}

		// ディレイ完了
		waitingActionDelayTime = -1.0f;

		if ( flag ){
			// 回転キラキラ
			if ( rFrameShine == null ){
				rFrameShine = RouletteFrameShine.createInstance( draw.getRadius()*0.01f );
			}
			if ( rFrameShine != null ){
				MyUtils.setRelationShip( gObjTrans, rFrameShine.gameObject.transform, false );
				rFrameShine.setOffsetAngle( getRouletteAngle() );
				rFrameShine.setActive( flag );
			}
		}
		else{
			if ( rFrameShine != null ){
				rFrameShine.setActive( flag );
				Destroy( rFrameShine.gameObject );
				rFrameShine = null;
			}
		}
	}

	private IEnumerator waitingActionVibe()
	{
		// Wobbles the waiting transform about its y axis until the coroutine is stopped, skipping
		// frames while no transform is set. Steps 1 to 4 swing to -4 degrees and back, then to +4
		// and back, each leg taking MIN_BASE_VEL (0.4) seconds. This cycle runs twice, then step 5
		// waits four seconds and restarts at step 1.
		bool fOn = true;
		int step = 0;
		float angle = 0.0f;
		float addAngle = 0.0f;
		float time = 0.0f;

		// 待ち時間
		float waitTime = 4.0f;
		// 回転する時間
		float rotTime = MIN_BASE_VEL;
		// 回転角度
		float rotAngle = 4.0f;
		// 往復する回数
		int rotCount = 2;
		int count = 0;

		while ( fOn ){
			if ( waitingRotationTrans != null ){
				switch ( step ){
				case 0:
					waitingRotationTrans.localEulerAngles = new Vector3( 0.0f, 0.0f, 0.0f );
					time = 0.0f;
					addAngle = -rotAngle;
					step++;
					break;
					
				// 左から右への移動
				case 1:
				case 3:
					time += Time.deltaTime;
					if ( time >= rotTime ){
						waitingRotationTrans.localEulerAngles = new Vector3( 0.0f, addAngle, 0.0f );
						time = 0.0f;
						step++;
					}else{
						angle = addAngle * ( time / rotTime );
						waitingRotationTrans.localEulerAngles = new Vector3( 0.0f, angle, 0.0f );
					}
					break;

				// 右から左への移動
				case 2:
				case 4:
					time += Time.deltaTime;
					if ( time >= rotTime ){
						waitingRotationTrans.localEulerAngles = new Vector3( 0.0f, 0.0f, 0.0f );
						time = 0.0f;
						addAngle = -addAngle;
						if ( step == 4 ){
							count++;
							if ( count < rotCount ){
								step = 1;
							}
						}
						if ( step != 1 ){
							step++;
						}
					}else{
						angle = addAngle * ( 1.0f - ( time / rotTime ) );
						waitingRotationTrans.localEulerAngles = new Vector3( 0.0f, angle, 0.0f );
					}
					break;
					
				// 待ち状態
				case 5:
					time += Time.deltaTime;
					if ( time >= waitTime ){
						time = 0.0f;
						count = 0;
						step = 1;
					}
					break;
				}
			}
			yield return null;
		}
	}
}
