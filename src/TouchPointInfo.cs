using UnityEngine;

/// <summary>
/// Data class for touch input information
/// </summary>
public class TouchPointInfo {
	
	/// <summary>
	/// NONE marks an empty slot.
	/// </summary>
	public enum InputStatus
	{
		NONE,
		PUSH,
		MOVE,
		STATIONARY,
		RELEASE,
		CANCEL
	}

	public Camera camera;

	public TouchPointInfo()
	{
		cleanUp();
	}
	
	/// <summary>
	/// Gets the input point.
	/// </summary>
	/// <value>The input point.</value>
    public Vector2 inputPoint { get; private set; }


	/// <summary>
	/// Gets the move direct.
	/// </summary>
	/// <value>The move direct.</value>
    public Vector2 moveDirect { get; set; }


	/// <summary>
	/// Gets the finger identifier.
	/// </summary>
	/// <value>The finger identifier.</value>
	public int fingerId { get; private set; }

	/// <summary>
	/// Gets the status.
	/// </summary>
	/// <value>The status.</value>
	public InputStatus status { get; private set; }

	//---------------------------------------------------------

	/// <summary>
	/// Clean up value.
	/// </summary>
	public void cleanUp()
	{
		// -9999 marks no position, and fingerId -1 lets the slot accept any finger. camera is left
		// as it is.
		inputPoint 		= new Vector2( -9999.0f, -9999.0f );
		moveDirect 		= new Vector2(0.0f,0.0f);
		fingerId		= -1;
		status			= InputStatus.NONE;
	}
	
	//---------------------------------------------------------

	/// <summary>
	/// copy data.
	/// </summary>
	/// <param name="_c">_c</param>
	public void copy( TouchPointInfo _c )
	{
        if ( _c == null ) return;
		inputPoint 		= _c.inputPoint;
		moveDirect 		= _c.moveDirect;
		fingerId		= _c.fingerId;
		status			= _c.status;
		camera			= _c.camera;
	}
	
	//---------------------------------------------------------

	/// <summary>
	/// update data.
	/// </summary>
	/// <param name="t">タッチオブジェクト</param>
	public bool update( Touch t )
	{
		// A bound slot rejects other fingers so TouchManager can shift slots.
		if ( fingerId >= 0 && t.fingerId != fingerId ) return false;
		fingerId = t.fingerId;

		inputPoint = t.position;
		moveDirect = t.deltaPosition;
		if ( t.deltaTime > 0 )
		{
			// Pixels per frame become 0.01 times pixels per second. E.g. 5 px over 0.02 s gives
			// 2.5. With zero deltaTime the raw delta is kept.
			moveDirect = moveDirect * ( TouchManager.touchPixelAdjustValue / t.deltaTime );
		}
		var touchPhase = t.phase;
		// Began on a slot already in PUSH becomes MOVE, so PUSH lasts one frame.
		if ( touchPhase == TouchPhase.Began )
		{
			// 念のためのチェック
			if ( status == InputStatus.PUSH ) status = InputStatus.MOVE;
			else 							  status = InputStatus.PUSH;
		}
		else if ( touchPhase == TouchPhase.Moved )
		{
			status = InputStatus.MOVE;
		}
		else if ( touchPhase == TouchPhase.Stationary )
		{
			// 静止状態なので、移動方向を0にしておく
			moveDirect = new Vector2( 0.0f, 0.0f );
			status = InputStatus.STATIONARY;
		}
		else if ( touchPhase == TouchPhase.Ended )
		{
			status = InputStatus.RELEASE;
		}
		else if ( touchPhase == TouchPhase.Canceled )
		{
			status = InputStatus.CANCEL;
		}
        return true;
	}

    public void debugLog()
    {
        if ( status == InputStatus.NONE ) return;
        Log.i("[" + fingerId + "]:" + status + "\n" + inputPoint + ", " + moveDirect );
    }
	
}
