/*
 * Drives the map camera on top of MapAutoMove. XY moves are clamped to a rectangle derived from a
 * base area size and the current view. Scale is read from and written to MapStageWorld, so zooming
 * changes the world's scale, then rebuilds the rectangle and reclamps the position. Each Update
 * first runs the optional scaling step, which walks the scale toward queued values, then the
 * current state delegate: neutral, moving, paused or following a target. focusTarget queues a move
 * and a matching scale; once both finish, executeMove turns the focus into a follow target.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapCamera : MapAutoMove {
	
	/// <summary>
	/// Snapshot taken by backUpTransform in Start and restored by resetPosition and resetRotate;
	/// focusTarget also adds defaultPosition to orthographic targets.
	/// </summary>
	protected Vector3 defaultPosition;
	protected Vector3 defaultRotation;

	public float baseMoveSpeed = 1f;
	public float baseMoveAngle = 30f;
	
	private FunctionExecuteMain funcExecuteMain = null;
	
	// カメラターゲット情報
	private Transform targetTrans;
	/// <summary>
	/// Distance last applied by setTargetDistance; it starts at getDefaultTargetDistance, and
	/// moveBack is applied only for the difference from it.
	/// </summary>
	private float targetDistance;
	
	// フォーカスターゲット情報
	private GameObject focusTargetTrans;
	private float focusTargetDistance;
	/// <summary>
	/// Kept after the focus ends, so later setTargetDistance calls still add it to the followed
	/// target's position.
	/// </summary>
	private Vector3 focusTargetOffset;
	
	// 移動設定
	private MapStageWorld msw;
	private int baseAreaW, baseAreaH;
	/// <summary>
	/// Clamp rectangle for the camera's local XY: LT holds the minimum x and maximum y, RB the
	/// maximum x and minimum y.
	/// </summary>
	private Vector3 localAreaLT, localAreaRB;
	
	// スケール補完
	protected float moveScaleSpeed;
	protected bool fScale = false;
	protected List<float> scaleList = new List<float>();
	private FunctionExecuteScaling funcExecuteScaling = null;
	
	/// <summary>
	/// カメラコンポーネント
	/// </summary>
	public Camera comCamera{
		get; private set;
	}
	
	/// <summary>
	/// MainCamera距離最大
	/// </summary>
	public float maxMainCameraDistance{
		get; private set;
	}

	/// <summary>
	/// MainCamera距離最小
	/// </summary>
	public float minMainCameraDistance{
		get; private set;
	}

	private void Awake() {
		// Runs before the distance default is taken, so comCamera is set and
		// getDefaultTargetDistance can read the projection.
		setActive(true);
		
		maxMainCameraDistance = 1.3f;
		minMainCameraDistance = 1.0f;
		
		targetDistance = getDefaultTargetDistance();
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	public virtual void Start () {
		backUpTransform();
		
		msw = SingletonMonoBehaviour<MapStageWorld>.Instance;
		
		changeStatus(new FunctionExecuteMain(executeNeutral));
	}
	
	private void changeStatus(FunctionExecuteMain _status){
		// Delegates compare by target and method, so a new delegate for the current method leaves
		// the state unchanged.
		if(funcExecuteMain == _status){
			return;
		}
		
		funcExecuteMain = _status;
	}
	
	// アクティブ化
	public void setActive(bool flag){
		camera.enabled = flag;
		AudioListener audioListener = gameObject.GetComponent<AudioListener>();
		if(audioListener != null){//カメラによっては入っていないので
			audioListener.enabled = flag;
		}
		
		// comCamera is set only when enabling, so disabling keeps the last reference.
		if(flag){
			comCamera = gameObject.GetComponent<Camera>();
		}
	}
	
	public void backUpTransform(){
		defaultPosition = gameObject.transform.localPosition;
		defaultRotation = gameObject.transform.localEulerAngles;
	}
	
	/// <summary>
	/// 移動可能領域設定
	/// </summary>
	public void setEnableMoveArea(int w, int h)
	{
		if (w <= 0) {
			w = 1;
		}
		if (h <= 0) {
			h = 1;
		}
		
		baseAreaW = w;
		baseAreaH = h;
		updateEnableMoveArea();
	}
	
	/// <summary>
	/// 移動可能領域の更新
	/// </summary>
	public void updateEnableMoveArea()
	{
		if (comCamera == null) {
			return;
		}
		// Example: an 800 by 600 area gives ±4 and ±3 before the view correction. local is the
		// screen's bottom-left corner in camera space; with it at (−2, −1.5), the camera's x is
		// held in −2..2 and y in −1.5..1.5, which keeps the screen edges inside ±4 and ±3.
		float hW = baseAreaW * 0.5f;
		float hH = baseAreaH * 0.5f;
		
		// 画面中央基準のスクリーン座標-＞ワールド座標
		Vector3 world = comCamera.ScreenToWorldPoint(new Vector3(0, 0, 0));
		Vector3 local = gameObject.transform.InverseTransformPoint(world);
		
		localAreaLT = new Vector3(-hW * 0.01f - local.x, hH * 0.01f + local.y, 0);
		localAreaRB = new Vector3(hW * 0.01f + local.x, -hH * 0.01f - local.y, 0);
	}
	
	private float convertMovedX(float x)
	{
		// If the view is wider than the area, LT.x exceeds RB.x and the second check wins, pinning
		// x to RB.x.
		if (x < localAreaLT.x) {
			x = localAreaLT.x;
		}
		if (x > localAreaRB.x) {
			x = localAreaRB.x;
		}
		
		return x;
	}
	
	private float convertMovedY(float y)
	{
		// Y is inverted against X: LT.y is the upper limit and RB.y the lower one.
		if (y > localAreaLT.y) {
			y = localAreaLT.y;
		}
		if (y < localAreaRB.y) {
			y = localAreaRB.y;
		}
		
		return y;
	}
	
	public static Vector3 getCameraToWorldVector(MapCamera camera, Vector3 vec)
	{
		if (camera == null) {
			return new Vector3(0f, 0f, 0f);
		}
		return camera.gameObject.transform.TransformDirection(vec);
	}
	
	public virtual void moveForward(float speed)
	{
		if (speed != 0) {
			// An orthographic camera zooms through the world scale instead of translating.
			if (comCamera.isOrthoGraphic) {
				moveScale(speed);
			} else {
				Vector3 pos = getCameraToWorldVector(this, new Vector3(0, 0, speed));
				movePosition(pos.x, pos.y, pos.z);
			}
		}
	}

	public virtual void moveBack(float speed)
	{
		if (speed != 0) {
			if (comCamera.isOrthoGraphic) {
				moveScale(-speed);
			} else {
				Vector3 pos = getCameraToWorldVector(this, new Vector3(0, 0, -speed));
				movePosition(pos.x, pos.y, pos.z);
			}
		}
	}
	
	public virtual void movePositionFromCamera(float x, float y, float z)
	{
		movePositionFromCamera(new Vector3(x,y,z));
	}
	
	public virtual void movePositionFromCamera(Vector3 speed)
	{
		Vector3 worldPos = getCameraToWorldVector(this, speed);
		movePosition(worldPos.x, worldPos.y, worldPos.z);
	}
	
	/// <summary>
	/// 座標移動
	/// </summary>
	public override void movePosition(float x, float y, float z)
	{
		// 範囲内移動制御
		Vector3 current = getPosition();
		// Deltas are rewritten so the result stays clamped, while z passes through unclamped: at x
		// 1.5 with RB.x 2, a delta of 1 becomes 0.5.
		x = convertMovedX(current.x + x) - current.x;
		y = convertMovedY(current.y + y) - current.y;
		
		base.movePosition(x, y, z);
	}
	
	/// <summary>
	/// 座標設定
	/// </summary>
	public virtual void setPosition(float x, float y, float z)
	{
		setPosition(new Vector3(x, y, z));
	}
	
	/// <summary>
	/// 座標設定
	/// </summary>
	public override void setPosition(Vector3 position)
	{
		gameObject.transform.localPosition = new Vector3(convertMovedX(position.x), 
														 convertMovedY(position.y), 
														 position.z);
	}
	
	/// <summary>
	/// 座標取得
	/// </summary>
	public override Vector3 getPosition()
	{
		return gameObject.transform.localPosition;
	}

	/// <summary>
	/// XY平行移動
	/// </summary>
	public void moveParallelXY(float speedX, float speedY)
	{
		movePosition(speedX, speedY, 0f);
	}

	/// <summary>
	/// YZ平衡移動
	/// </summary>
	public void moveParallelYZ(float speedY, float speedZ)
	{
		movePosition(0f, speedY, speedZ);
	}

	/// <summary>
	/// ZX平衡移動
	/// </summary>
	public void moveParallelZX(float speedZ, float speedX)
	{
		movePosition(speedX, 0f, speedZ);
	}

	/// <summary>
	/// 表示スケール取得
	/// </summary>
	public override float getScale()
	{
		return msw.getScale();
	}
	
	/// <summary>
	/// 表示スケール設定
	/// </summary>
	public override void setScale(float scale)
	{
		// The clamp rectangle depends on the view, so it is rebuilt after the scale change, and
		// the current position is set again so it falls back inside the rectangle.
		msw.setScale(scale);
		updateEnableMoveArea();		// 移動可能領域更新
		
		// 可動域の制限更新のために座標設定
		setPosition(getPosition());
	}
	
	/// <summary>
	/// 表示スケール移動
	/// </summary>
	public override void moveScale(float scale)
	{
		msw.addScale(scale);
		updateEnableMoveArea();		// 移動可能領域更新
		
		// 可動域の制限更新のために座標設定
		setPosition(getPosition());
	}
	
	public virtual void changeRotate(float x, float y, float z){
		// The given angles are turned from a local direction into a world direction before Rotate
		// applies them.
		Vector3 v = gameObject.transform.TransformDirection(new Vector3(x, y, z));
		gameObject.transform.Rotate(v);
	}
	
	public virtual void setRotate(float x, float y, float z){
		setRotate(new Vector3(x, y, z));
	}
	
	/// <summary>
	/// 回転設定
	/// </summary>
	public virtual void setRotate(Vector3 rot){
		gameObject.transform.localEulerAngles = rot;
	}
	
	/// <summary>
	/// 回転取得
	/// </summary>
	public virtual Vector3 getRotate(){
		return gameObject.transform.localEulerAngles;
	}
	
	public void resetPosition () {
		//保存いてあった位置に座標設定
		gameObject.transform.localPosition = defaultPosition;
	}	
	 
	public void resetRotate () {
		gameObject.transform.localEulerAngles = defaultRotation;
	}
	
	public void resetAll () {
		resetPosition();
		resetRotate();
	}
	
	public void setTarget(GameObject obj, float distance = 0f){
		if(obj == null){
			targetTrans = null;
			changeStatus(new FunctionExecuteMain(executeNeutral));
		} else {
			// Any running path is stopped before the camera snaps to the new target.
			onEndAutoMove();
			targetTrans = obj.transform;
			setTargetDistance(distance);
			changeStatus(new FunctionExecuteMain(executeTargetMove));
		}
	}
	
	public float getDefaultTargetDistance(){
		if (comCamera == null) {
			return 0f;
		}
		//カメラのデフォ 標準？
		if (comCamera.isOrthoGraphic) {
			return 1f;
		} else {
			return 0f;
		}
	}
	
	public void setTargetDistance(float distance, bool fTargetPass = false)
	{
		// fTargetPass=trueは、ターゲットは参照しない
		if (targetTrans != null && fTargetPass == false) {
			// With a target, the camera is first reset to the default distance on top of the
			// target's position plus focusTargetOffset. When orthographic it keeps its own z and
			// resets the scale. The requested distance is then reached from there, and because
			// executeTargetMove calls this every frame, the camera is re-snapped to the target
			// each frame.
			targetDistance = getDefaultTargetDistance();
			Vector3 pos = targetTrans.localPosition + focusTargetOffset;
			if (comCamera.isOrthoGraphic) {
				pos.z = getPosition().z;
				setScale(targetDistance);
			}
			setPosition(pos);
		}
		
		if (targetDistance == distance) {
			return;
		}
		// Only the difference goes to moveBack: going from default 1 to 1.3 gives moveBack(0.3).
		// An orthographic camera turns that into a scale change and a perspective one into a move
		// along its view axis.
		float diff = distance - targetDistance;

		//移動
		moveBack(diff);
		targetDistance = distance;
	}
	
	public float getTargetDistance(){
		return targetDistance;
	}
	
	/// <summary>
	/// Returns false for a missing object or camera; otherwise it queues the move and scale and
	/// switches to the moving state.
	/// </summary>
	public bool focusTarget(GameObject obj, float distance, Vector3 offset, float speed = 1f){
		//ターゲットオブジェクトの位置に移動するパスを追加します？

		if(obj == null){
			return false;
		}
		
		if(comCamera == null){
			return false;
		}
		
		focusTargetTrans = obj;
		focusTargetDistance = distance;
		focusTargetOffset = offset;
		
		//焦点になる位置座標を求める？
		Vector3 targetPos;
		if(comCamera.isOrthoGraphic){
			// Orthographic: the target's position shifted by the start position and the offset,
			// clamped into the area. Perspective: the target backed off by distance along the view
			// axis, not clamped here.
			targetPos = focusTargetTrans.transform.localPosition + defaultPosition + focusTargetOffset;
			targetPos.x = convertMovedX(targetPos.x);
			targetPos.y = convertMovedY(targetPos.y);
		} else {
			targetPos = focusTargetTrans.transform.localPosition 
				+ getCameraToWorldVector(this, new Vector3(0f, 0f, -distance))
				+ focusTargetOffset;
		}
		
		//スピード
		float autoSpeed = speed;
		float scaleSpeed = 0f;
		float distDiff = Mathf.Abs(focusTargetDistance - getScale());
		
		// カメラ移動速度合わせ
		if (autoSpeed != 0f) {
			// 目的地までの距離
			float dist = Mathf.Abs(Vector3.Distance(targetPos, getPosition()));
			// Sizes the scale speed so both finish together: 10 units at speed 2 take 5 seconds,
			// so a scale gap of 0.5 moves at 0.1 per second.
			if (dist != 0f) {
				// 目的地まで移動時間
				float time = dist / speed;
				if (time != 0f) {
					// 移動時間と目的距離による移動速度
					scaleSpeed = distDiff / time;
				}
			}
		} else {
			// With speed 0 this is 0 too, so startAutoMove and startAutoScale both jump straight
			// to their end values.
			scaleSpeed = autoSpeed * 0.1f;
		}
		
		Vector3[] autoFocusPath = { targetPos };
		startAutoMove(autoFocusPath, autoSpeed);

		float[] scaleFocusPath = { focusTargetDistance };
		startAutoScale(scaleFocusPath, scaleSpeed);

		//状態更新
		changeStatus(new FunctionExecuteMain(executeMove));
		
		// A speed-0 jump can already leave d at 0, so false also means nothing is left to move.
		float d = Vector3.Distance(getPosition(), targetPos);

		// 距離 0 のとき移動しない
		return (d != 0);
	}
	
	public bool focusTarget(GameObject obj, float distance, float speed = 1f)
	{
		return focusTarget(obj, distance, new Vector3(0, 0, 0), speed);
	}
	
	public void endFocusTarget()
	{
		// Hands the focused object to setTarget, which snaps to it and switches to following.
		if(focusTargetTrans != null){
			setTarget(focusTargetTrans, focusTargetDistance);
			
			focusTargetTrans = null;
			focusTargetDistance = 0;
		}
	}

	public override bool isAuto()
	{
		return (fScale || base.isAuto());
	}

	public override void cancelAuto()
	{
		onEndScale();
		
		base.cancelAuto();
	}

	//-------------------------------------------------

	private void onUpdateScale()
	{

		// An empty queue ends scaling at once.
		if (scaleList.Count == 0) {
			onEndScale();
			return ;
		}
		
		//次のスケール値？
		float destination = scaleList[0];
		float current = getScale();
		float speed = moveScaleSpeed * Time.deltaTime;
		float diff = destination - current;
		
		// Each frame moves the scale by moveScaleSpeed × deltaTime toward the head value and snaps
		// when that step reaches or passes it. Going from 1.0 to 1.3 at 0.6 per second with a 0.5
		// s frame, the 0.3 step snaps exactly to 1.3 and drops the head.
		if (Mathf.Abs(speed) >= Mathf.Abs(diff)) {
			// 目標地点に到着した場合
			setScale(destination);
			scaleList.RemoveAt(0);
			if (scaleList.Count <= 0) {
				//完了
				onEndScale();
			}
		} else {
			//移動
			moveScale(Mathf.Sign(diff) * Mathf.Abs(speed));
		}
	}

	public void onEndScale()
	{
		//パス移動完了
		scaleList.Clear();
		funcExecuteScaling = null;
		fScale = false;		// パス移動完了？
	}

	public void startAutoScale(float[] scale, float speed = 1f)
	{
		// 先に処理残っていた場合、末尾に追加
		
		if (scale != null) {
			// As with startAutoMove, a speed of 0 sets the last value directly. Otherwise the
			// values are appended, and the stepping delegate is installed only if none is running.
			if (speed == 0f) {
				setScale(scale[scale.Length - 1]);
				return ;
			}
			for (int i = 0; i < scale.Length; i++) {
				scaleList.Add(scale[i]);
			}
			
			if (speed != 0f) {
				moveScaleSpeed = speed;
			} else {
				moveScaleSpeed = 1f;
			}
			
			if (fScale == false) {
				fScale = true;
				funcExecuteScaling = new FunctionExecuteScaling(onUpdateScale);
			}
		}
	}

	public override void Update()
	{
		// Scaling steps before the state delegate, so a state that checks isAuto sees this frame's
		// scaling result.
		if (funcExecuteScaling != null) {
			funcExecuteScaling();
		}
		
		if (funcExecuteMain != null) {
			funcExecuteMain();
		}
	}

	//--------STATUS CHANGE------------------------
	
	private void executeNeutral()
	{
		// Neutral only watches for motion started from outside, such as startAutoMove or
		// focusTarget.
		if(isAuto()){
			changeStatus(new FunctionExecuteMain(executeMove));
		}
	}
	
	private void executePauseMove()
	{
		if(!isPause()){
			if(!isAuto()){
				changeStatus(new FunctionExecuteMain(executeNeutral));
			} else {
				changeStatus(new FunctionExecuteMain(executeMove));
			}
		}
	}
	
	private void executeMove()
	{
		// When all motion and scaling have ended, a pending focus becomes a follow target;
		// endFocusTarget then switches the state to following, replacing the neutral state set
		// just above.
		if(!isAuto()){
			changeStatus(new FunctionExecuteMain(executeNeutral));
			if(focusTargetTrans != null){
				endFocusTarget();
			}
			
		} else if(isPause()){
			changeStatus(new FunctionExecuteMain(executePauseMove));
		}
	}
	
	private void executeTargetMove()
	{
		// 違うシーン行って消えた場合とか
		if(targetTrans == null){
			// A target destroyed by Unity compares equal to null, so following simply stops moving
			// the camera.
			return;
		}

		// Reapplies the stored distance so the camera tracks the target's current position every
		// frame.
		setTargetDistance(targetDistance);
	}

    //--------ALTERNATIVE METHOD FUNCS---------
    private delegate void FunctionExecuteMain();
	private delegate void FunctionExecuteScaling();
}
