using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// タッチ機能を管理するManager
/// </summary>
public class TouchManager : SingletonMonoBehaviour<TouchManager> 
{
	/// <summary>
	/// タッチ移動量の補正値
	/// </summary>
	public const float touchPixelAdjustValue = 0.01f;

	/// <summary>
	/// 同時に扱うタッチの数
	/// </summary>
	private const int enableTouchCount = 2;

	/// <summary>
	/// Cameras that turn screen points into rays. resetCamera fills an unset one from Camera.main.
	/// </summary>
	public Camera RayCamera3D;
	public Camera RayCamera2D;

	private int nowTouchCount;
	private TouchObject oldTouchObject;
	private bool fScreenTouch;
	private bool fScreenTap;
	private bool fPinch;
	private float pinchDistance;
	private float backPinchDistance;
	private List<TouchObject> list2DObject = new List<TouchObject>();
	private TouchPointInfo[] tpInfo = new TouchPointInfo[enableTouchCount];
	private TouchPointInfo oldTpInfo = new TouchPointInfo();
	/// <summary>
	/// -1 sets every bit, so raycasts test all layers. Update starts a screen touch only while the
	/// mask is exactly -1.
	/// </summary>
	private int layerMask = -1;

	private void Awake()
	{
		// Singleton guard: a duplicate destroys its own GameObject and skips setup.
		if ( this != Instance )
		{
			Destroy( gameObject );
			return;
		}
	}

	private void Start()
	{
		resetCamera();
		// The slots are created only here. cleanUp and updateTouchPointInfo index them, so both
		// rely on Start having run.
		for ( int i = 0; i < enableTouchCount; i++ )
		{
			tpInfo[i] = new TouchPointInfo();
		}
	}

	protected override void OnDestroy()
	{
		RayCamera3D = null;
		RayCamera2D = null;
		base.OnDestroy();
	}

	/// <summary>
	/// Resets the camera.
	/// </summary>
	/// <param name="cam3D">3D camera.</param>
	/// <param name="cam2D">2D camera.</param>
	public void resetCamera( Camera cam3D = null, Camera cam2D = null )
	{
		// A camera passed in always replaces the current one. With no argument, only an unset
		// camera is filled, so a bare call keeps cameras already set.
		if ( RayCamera3D == null || cam3D != null )
		{
			if ( cam3D != null )	RayCamera3D = cam3D;
			else					RayCamera3D = Camera.main;
		}
		if ( RayCamera2D == null || cam2D != null )
		{
			if ( cam2D != null )	RayCamera2D = cam2D;
			else					RayCamera2D = Camera.main;
		}
	}

	/// <summary>
	/// Adds the 2D touch object.
	/// </summary>
	/// <param name="tObj">Touch object.</param>
	public void addTouch2DObject( TouchObject tObj )
	{
		if ( tObj == null ) return;
		if ( tObj.is3DCameraLayer ) return;
		// Duplicates are ignored, and 3D-layer objects are never stored here.
		if ( list2DObject.IndexOf( tObj ) >= 0 ) return;
		list2DObject.Add( tObj );
	}

	/// <summary>
	/// Removes the 2D touch object.
	/// </summary>
	/// <param name="tObj">Touch object.</param>
	public void subTouch2DObject( TouchObject tObj )
	{
		if ( tObj == null ) return;
		int index = list2DObject.IndexOf( tObj );
		if ( index < 0 ) return;
		list2DObject.RemoveAt( index );
	}

	/// <summary>
	/// Gets the hit object on the 2D camera.
	/// </summary>
	protected TouchObject getHitObject2D( Vector3 inputPoint, Camera camera2D = null )
	{
		if ( camera2D == null ) camera2D = RayCamera2D;
		Vector2 worldPoint = camera2D.ScreenToWorldPoint( inputPoint );
		RaycastHit2D hit = Physics2D.Raycast( worldPoint, Vector2.zero, Mathf.Infinity, layerMask );
		if ( hit )
		{
			// A collider whose object has no TouchObject gives null, which callers treat as no
			// hit.
			return hit.collider.gameObject.GetComponent<TouchObject>();
		}
		return null;
	}

	/// <summary>
	/// Gets the hit object on the 3D camera.
	/// </summary>
	protected TouchObject getHitObject3D( Vector3 inputPoint )
	{
		Ray ray = RayCamera3D.ScreenPointToRay( inputPoint );
		RaycastHit hit = new RaycastHit();
		if ( Physics.Raycast( ray, out hit, Mathf.Infinity, layerMask ) )
		{
			return hit.collider.gameObject.GetComponent<TouchObject>();
		}
		return null;
	}

	/// <summary>
	/// Cleans up.
	/// </summary>
	public void cleanUp()
	{
		if ( tpInfo != null )
		{
			for ( int i = 0; i < enableTouchCount; i++ )
			{
				// Slots are cleared first, then the held object gets onCancel and the screen flags
				// drop.
				tpInfo[i].cleanUp();
			}
		}
		cancelTouchObject();
		cancelTouchScreen();
	}

	private void cancelTouchScreen()
	{
		// The pinch only ends when a screen touch was active, but the tap flag is always cleared.
		if ( fScreenTouch )
		{
			endPinch();
			fScreenTouch = false;
		}
		fScreenTap = false;
	}

	private void cancelTouchObject()
	{
		// onCancel ends the object's touch without a release. Clearing oldTpInfo makes the next
		// finger search fall back to slot 0.
		if ( oldTouchObject != null )
		{
			oldTouchObject.onCancel();
			oldTouchObject = null;
			oldTpInfo.cleanUp();
		}
	}

	/// <summary>
	/// Sends the slot's status to the target, cancelling a different held object first. Returns
	/// null for no target or a disabled target. NONE, STATIONARY and CANCEL send nothing but still
	/// return the target, so it stays held.
	/// </summary>
	private TouchObject onTouchEvent( int touchId, TouchObject tgObj )
	{
		if ( touchId < 0 || tgObj == null ) return null;
		TouchPointInfo point = tpInfo[touchId];
		bool isSame = false;
		if ( oldTouchObject != null )
		{
			isSame = tgObj.Equals( oldTouchObject );
			if ( isSame == false )
			{
				cancelTouchObject();
			}
		}
		TouchObject target = oldTouchObject;
		if ( isSame == false )
		{
			target = tgObj;
		}
		if ( target.fEnable == false ) return null;

		switch ( point.status )
		{
		case TouchPointInfo.InputStatus.PUSH:
			target.onPush( point );
			break;
		case TouchPointInfo.InputStatus.MOVE:
			target.onMove( point );
			break;
		case TouchPointInfo.InputStatus.RELEASE:
			target.onRelease( point );
			break;
		}
		return target;
	}

	private void updateTouchPointInfo()
	{
		// A slot bound to another finger rejects touch i, takes the next slot's data, and touch i
		// is skipped this frame. E.g. fingers 3 and 5 are down and 3 lifts: slot 0 gets finger 5's
		// previous data and updates on the next frame.
		nowTouchCount = Input.touchCount;
		if ( nowTouchCount <= 0 )
		{
			for ( int i = 0; i < enableTouchCount; i++ )
			{
				tpInfo[i].cleanUp();
			}
			return;
		}
		int index = 0;
		for ( int i = 0; i < nowTouchCount; i++ )
		{
			// Touches beyond the second are ignored.
			if ( index >= enableTouchCount ) break;
			if ( tpInfo[index].update( Input.GetTouch( i ) ) == false )
			{
				if ( index + 1 < enableTouchCount )
				{
					Log.i( "Change Finger 0!!" );
					tpInfo[index].copy( tpInfo[index + 1] );
					tpInfo[index + 1].cleanUp();
				}
				else
				{
					Log.i( "Change Finger 1!!" );
					tpInfo[index].cleanUp();
				}
			}
			else
			{
				index++;
			}
		}
		// Slots not filled this frame are reset to empty.
		for ( ; index < enableTouchCount; index++ )
		{
			tpInfo[index].cleanUp();
		}
	}

	protected virtual void Update()
	{
		// fScreenTap is true for one frame only: the frame every finger lifts after a screen
		// touch.
		fScreenTap = false;
		// An object disabled while held is cancelled before routing.
		if ( oldTouchObject != null && oldTouchObject.fEnable == false )
		{
			cancelTouchObject();
		}
		// NGUIのオブジェクト上ではタッチを無効にする
		if ( UICamera.hoveredObject != null )
		{
			// While NGUI reports a hovered object, all touch state is cancelled every frame.
			cleanUp();
			return;
		}
		updateTouchPointInfo();
		if ( nowTouchCount <= 0 )
		{
			// Read before cleanUp clears it. A tap is any screen touch that ends, however far the
			// finger moved.
			bool wasScreenTouch = fScreenTouch;
			cleanUp();
			fScreenTap = wasScreenTouch;
			return;
		}
		if ( fScreenTouch )
		{
			// Once a screen touch is on, objects get no events until all fingers lift. Two fingers
			// pinch instead.
			if ( nowTouchCount >= enableTouchCount )
			{
				startPinch();
				pinch();
			}
			else
			{
				endPinch();
			}
		}
		else
		{
			// Follows the held object's finger if it still has a slot; otherwise uses slot 0.
			int touchId = 0;
			if ( oldTpInfo.fingerId >= 0 )
			{
				for ( int i = 0; i < enableTouchCount; i++ )
				{
					if ( tpInfo[i].fingerId == oldTpInfo.fingerId )
					{
						touchId = i;
						break;
					}
				}
			}
			Vector3 point = new Vector3( tpInfo[touchId].inputPoint.x, tpInfo[touchId].inputPoint.y, 0.0f );
			// 2D objects take priority over 3D ones at the same point.
			TouchObject hitObj = onTouchEvent( touchId, getHitObject2D( point ) );
			if ( hitObj == null )
			{
				hitObj = onTouchEvent( touchId, getHitObject3D( point ) );
			}
			if ( hitObj != null )
			{
				oldTouchObject = hitObj;
				oldTpInfo.copy( tpInfo[touchId] );
			}
			else
			{
				cancelTouchObject();
				// A screen touch starts only when nothing was hit, the mask is -1, and the finger
				// is pressing or moving.
				if ( layerMask == -1 )
				{
					if ( tpInfo[touchId].status == TouchPointInfo.InputStatus.PUSH || tpInfo[touchId].status == TouchPointInfo.InputStatus.MOVE )
					{
						fScreenTouch = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Gets the screen move distance.
	/// </summary>
	/// <returns>The screen move distance.</returns>
	public float getScreenMoveDistance()
	{
		if ( fScreenTouch == false ) return 0.0f;
		if ( fPinch == true ) return 0.0f;
		float pDist = Vector2.Distance( getScreenMoveVector(), new Vector2( 0.0f, 0.0f ) );
		// ピクセルベースでずらす距離を合わせる
		var adj = UIRoot.GetPixelSizeAdjustment( gameObject );
		pDist *= adj;
	
		return ( pDist * touchPixelAdjustValue );
	}
	
	/// <summary>
	/// Determines whether this instance is screen touch.
	/// </summary>
	/// <returns><c>true</c> if this instance is screen touch; otherwise, <c>false</c>.</returns>
	public bool isScreenTouch()
	{
		return fScreenTouch;
	}
	
	/// <summary>
	/// Determines whether this instance is screen tap.
	/// </summary>
	/// <returns><c>true</c> if this instance is screen tap; otherwise, <c>false</c>.</returns>
	public bool isScreenTap()
	{
		return fScreenTap;
	}
	
	/// <summary>
	/// Determines whether this instance is screen slide.
	/// </summary>
	/// <returns><c>true</c> if this instance is screen slide; otherwise, <c>false</c>.</returns>
	public bool isScreenSlide()
	{
		if ( fScreenTouch == false ) return false;
		if ( fPinch == true ) return false;
		float len = getScreenMoveDistance();
		// Any nonzero movement counts; a stationary finger reads 0.
		if ( len == 0.0f ) return false;
		return true;
	}
	
	/// <summary>
	/// Determines if anything is touch anything
	/// </summary>
	/// <returns><c>true</c> if this instance is anythinng touch; otherwise, <c>false</c>.</returns>
	public bool isAnythingTouch()
	{
		// タッチしているか
		if ( Input.touchCount > 0 ) return true;
		return false;
	}

	/// <summary>
	/// Gets the screen move vector.
	/// </summary>
	/// <returns>The screen move vector.</returns>
	public Vector2 getScreenMoveVector()
	{
		if ( fScreenTouch == false ) return new Vector2( 0.0f, 0.0f );
		if ( fPinch == true ) return new Vector2( 0.0f, 0.0f );
		// ピクセルベースでずらす距離を合わせる
		var adj = UIRoot.GetPixelSizeAdjustment( gameObject );
		// Slot 0's per-second movement from TouchPointInfo.update, scaled by NGUI's pixel
		// adjustment.
		return tpInfo[0].moveDirect * adj;
	}
	
	/// <summary>
	/// Gets the world move vector.
	/// </summary>
	/// <returns>The world move vector.</returns>
	/// <param name="camera">Camera.</param>
	/// <param name="vecZ">Vec z.</param>
	public Vector3 getWorldMoveVector( Camera camera, float vecZ )
	{
		if ( fScreenTouch == false ) return new Vector3 ( 0.0f, 0.0f, 0.0f );
		if ( fPinch == true ) return new Vector3 ( 0.0f, 0.0f, 0.0f );
		// The move vector is given to ScreenToWorldPoint as a screen position at depth vecZ, so
		// the result is a world position.
		Vector3 nvec = new Vector3( tpInfo[0].moveDirect.x, tpInfo[0].moveDirect.y, vecZ );
		return camera.ScreenToWorldPoint( nvec );
	}
	
	/// <summary>
	/// Gets the screen touch point.
	/// </summary>
	/// <returns>The screen touch point.</returns>
	public Vector2 getScreenTouchPoint()
	{
		// -9999 means no point, the same value TouchPointInfo.cleanUp uses.
		if ( fScreenTouch == false ) return new Vector2 ( -9999.0f, -9999.0f );
		if ( fPinch == true ) return new Vector2 ( -9999.0f, -9999.0f );
		return tpInfo[0].inputPoint;
	}
	
	/// <summary>
	/// Starts the pinch.
	/// </summary>
	private void startPinch()
	{
		// Only the first call records the spacing, and both distances start equal, so the first
		// pinch frame reads 0.
		if ( fPinch == true || tpInfo == null ) return;
		fPinch = true;
		pinchDistance = Vector2.Distance(tpInfo[0].inputPoint, tpInfo[1].inputPoint);
		backPinchDistance = pinchDistance;
	}
	
	/// <summary>
	/// Ends the pinch.
	/// </summary>
	private void endPinch()
	{	
		if (fPinch == false || tpInfo == null) {
			return;
		}
		fPinch = false;
		pinchDistance = 0;
		backPinchDistance = 0;
		// Zeroing slot 0's movement makes slide queries read nothing in the frame the pinch ends.
		tpInfo[0].moveDirect = new Vector2(0,0);
	}
	
	private void pinch() {

		if (fPinch == false || tpInfo == null) {
			return;
		}
		backPinchDistance = pinchDistance;
		pinchDistance = Vector2.Distance(tpInfo[0].inputPoint, tpInfo[1].inputPoint);
	}
	
	public float getPinchDistance()
	{
		if (fPinch == false) { return 0.0f; }
		// Spacing change since the last frame times 0.01. E.g. 300 px to 320 px gives 0.2;
		// positive when spreading.
		return ( pinchDistance - backPinchDistance ) * touchPixelAdjustValue;
	}
	
	/// <summary>
	/// Adds the layer mask.
	/// </summary>
	/// <param name="layerName">Layer name.</param>
	public void addLayerMask (string layerName )
	{
		var li = LayerMask.NameToLayer( layerName );
		// NameToLayer gives -1 for unknown names, which are ignored.
		if ( li < 0 ) return;
		layerMask = layerMask | ( 1 << li );
	}
	
	/// <summary>
	/// Subs the layer mask.
	/// </summary>
	/// <param name="layerName">Layer name.</param>
	public void subLayerMask (string layerName )
	{
		var li = LayerMask.NameToLayer( layerName );
		if ( li < 0 ) return;
		// Clears only this layer's bit. The mask is then no longer -1, so screen touches cannot
		// start until clearLayerMask.
		int otherLayers = ~( 1 << li );
		layerMask = layerMask & otherLayers;
	}
	
	/// <summary>
	/// Clears the layer mask.
	/// </summary>
	public void clearLayerMask()
	{
		// Restores all layers and lets screen touches start again.
		layerMask = -1;
	}
}
