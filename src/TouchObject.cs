using UnityEngine;

/// <summary>
/// Calls arrive via SendMessage by name, so receivers must keep these exact method names.
/// </summary>
public interface TouchEventInterface
{
	void onTouchEventPush( TouchPointInfo point );
	void onTouchEventRelease( TouchPointInfo point );
	void onTouchEventMove( TouchPointInfo point );
	void onTouchEventCancel();
}

/// <summary>
/// タッチイベント対象のオブジェクト
/// ※これがついているオブジェクトはタッチ対象になる
/// 
/// 使い方:
/// UnityのオブジェクトにTouchObjectをアタッチする
/// 選択タイミングを検知させたい場合は、TouchEventInterfaceを実装する
/// 
/// </summary>
public class TouchObject : MonoBehaviour
{
	public bool isScrollFocusOn;
	
	public GameObject messageTarget;
	
	private const string callFunctionPush = "onTouchEventPush";
	private const string callFunctionRelease = "onTouchEventRelease";
	private const string callFunctionMove = "onTouchEventMove";
	private const string callFunctionCancel = "onTouchEventCancel";
	
	/// <summary>
	/// Picks the collider type added in Awake. addTouch2DObject only accepts objects with this set
	/// to false.
	/// </summary>
	public bool is3DCameraLayer = true;
	
	
	/// <summary>
	/// Gets a value indicating whether this <see cref="TouchObject"/> is enable.
	/// </summary>
	/// <value><c>true</c> if enable; otherwise, <c>false</c>.</value>
	public bool fEnable { get; private set; }
	
	/// <summary>
	/// Gets a value indicating whether this <see cref="TouchObject"/> is focus.
	/// </summary>
	/// <value><c>true</c> if focus; otherwise, <c>false</c>.</value>
	public bool fFocus { get; private set; }

	//-----------------------------------------------------

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected virtual void Awake()
	{
		// Adds a collider only when missing so raycasts can hit. The 3D path adds none if either
		// kind is present.
		if ( is3DCameraLayer )
		{
		if ( gameObject.collider == null && gameObject.collider2D == null )
		{
				gameObject.AddComponent<BoxCollider>();
			}
		}
		else
		{
			if ( gameObject.collider2D == null )
			{
				gameObject.AddComponent<BoxCollider2D>();
			}
		}
		// With no target set, messages go to this object.
		if ( messageTarget == null )
		{
			messageTarget = gameObject;
		}
		
		// デフォルトで有効になる
		fEnable		= true;
		fFocus		= false;
	}

	/// <summary>
	/// Sets the enable.
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public void setEnable ( bool	flag )
	{
		fEnable	= flag;
		// Disabling sends cancel so the receiver sees the touch end. TouchManager also drops the
		// object next frame.
		if ( fEnable == false )
		{
			// タッチ自体を無効にされた時は
			// タッチキャンセル関数をコールして終了させる
			onCancel ();
		}
	}

	/// <summary>
	/// Ons the focus.
	/// </summary>
	public virtual void onFocus()
	{
		if ( fFocus == false )
		{
			fFocus = true;
		}
	}
	
	/// <summary>
	/// Losts the focus.
	/// </summary>
	public virtual void lostFocus()
	{
		if ( fFocus == true )
		{
			fFocus = false;
		}
	}

	/// <summary>
	/// Ons the push.
	/// </summary>
	/// <param name="point">Point.</param>
	public virtual void onPush ( TouchPointInfo point )
	{
		onFocus();
		Send( callFunctionPush, point );
	}
	
	/// <summary>
	/// Ons the release.
	/// </summary>
	/// <param name="point">Point.</param>
	public virtual void onRelease ( TouchPointInfo point )
	{	
		lostFocus();
		Send( callFunctionRelease, point );
	}
	
	/// <summary>
	/// Ons the move.
	/// </summary>
	/// <returns><c>true</c>, if move was oned, <c>false</c> otherwise.</returns>
	/// <param name="point">Point.</param>
    public virtual bool onMove( TouchPointInfo point )
	{
		// A move with no prior push, such as a finger sliding on, is ignored unless
		// isScrollFocusOn, which takes focus instead.
		if ( fFocus == false )
		{
			if ( isScrollFocusOn == false )
			{
				return false;
			}
			onFocus();
		}
		Send( callFunctionMove, point );
        return true;
	}
	
	/// <summary>
	/// Ons the cancel.
	/// </summary>
	public virtual void onCancel()
	{
		lostFocus();
		// Cancel carries a null point.
		Send( callFunctionCancel, null);
	}
	
	public void Send ( string targetFunction, TouchPointInfo point )
	{
		if ( messageTarget == null || targetFunction == null ) return;
		// With DontRequireReceiver, a target without the handler is not an error.
		messageTarget.SendMessage( targetFunction, point, SendMessageOptions.DontRequireReceiver );
	}
}
