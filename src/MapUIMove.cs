/*
 * Slides a UI object onto or off the screen through MapAutoMove, then sends a callback message and
 * removes itself. attachSlideIn and attachSlideOut add or reuse the component, compute a start or
 * end point just past a screen edge, start the move and set the status; Update waits until the
 * move ends. Positions use the screen centre as origin, in the NGUI-adjusted size from
 * MapUIViewPoint.getUIScreenSize.
 */
using UnityEngine;

public class MapUIMove : MapAutoMove
{
	public enum MapUIStatus
	{
		Init = -1,
		SlideIn = 0,
		SlideOut,
		Move,
	}
	
	

	private UIWidget widget;
	private GameObject callBackTarget;
	private string callBackEventName;

	private MapUIStatus status = MapUIStatus.Init;
	

	void Awake()
	{
		widget = this.gameObject.GetComponent<UIWidget>();
		if (widget == null)
		{
			widget = this.gameObject.transform.GetComponentInChildren<UIWidget>();
		}
		callBackTarget = null;
		callBackEventName = null;
	}
	
	public override void Update()
	{
		// With status still Init, as when attachSlideIn found no widget size, the callback fires
		// and the component is removed on the next frame.
		if (status != MapUIStatus.Init &&
			isAuto())
		{
			return;
		}
		
		if (callBackTarget != null)
		{
			callBackTarget.SendMessage(callBackEventName, this.gameObject, SendMessageOptions.DontRequireReceiver);
		}
		Destroy(this);
	}
	
	
	public void changeStatus(MapUIStatus _status)
	{
		if (status == _status)
		{
			return;
		}
		
		status = _status;
	}
	

	private static Vector2 getScreenSize()
	{
		return MapUIViewPoint.getUIScreenSize ();
	}
	
	/// <summary>
	/// Widget size times getScale(); zero when no UIWidget is on the object or its children.
	/// </summary>
	public Vector2 getViewSize()
	{
		float scale = getScale();
		if (widget != null)
		{
			return new Vector2(widget.width * scale, widget.height * scale);
		}
		else
		{
			return new Vector2(0.0f, 0.0f);
		}
	}

	
	
	/// <summary>
	/// A null target makes the message go to this object itself.
	/// </summary>
	public void setCallBack(string _callBackMethod, GameObject _callBackTarget = null)
	{
		callBackEventName = _callBackMethod;
		if (_callBackTarget == null)
		{
			_callBackTarget = this.gameObject;
		}
		callBackTarget = _callBackTarget;
	}
	
	

	private static MapUIMove attachComponent(GameObject target, string callBackMethod, GameObject callBackTarget = null)
	{
		if (target == null)
		{
			return null;
		}
		
		MapUIMove moveUi = target.GetComponent<MapUIMove>();
		if (moveUi == null)
		{
			moveUi = target.AddComponent<MapUIMove>();
		}
		else
		{
			// Reusing a component stops its current move and replaces its callback, so the earlier
			// callback is never sent.
			moveUi.cancelAuto ();
		}
		
		moveUi.setCallBack(callBackMethod, callBackTarget);
		return moveUi;
	}
	
	
	public static MapUIMove attachSlideIn(GameObject target, MapUIViewPoint viewPoint, short slideDirect, 
		 								  float speed, string callBackMethod, GameObject callBackTarget = null)
	{
		if (viewPoint == null)
		{
			return null;
		}
		
		MapUIMove moveUi = attachComponent (target, callBackMethod, callBackTarget);
		if (moveUi == null)
		{
			return null;
		}
		
		Vector2 screenSize = getScreenSize ();
		float screenWidth  = screenSize.x;
		float screenHeight = screenSize.y;
		
		Vector2 viewSize = moveUi.getViewSize();
		// Without a sized widget the object is not moved and status stays Init, so Update sends
		// the callback at once.
		if (viewSize.x == 0 || viewSize.y == 0)
		{
			return moveUi;
		}
		
		Vector3 posNext = viewPoint.getScreenPosition(viewSize.x, viewSize.y, screenWidth, screenHeight);
		Vector3 posFirst = posNext;
		// The flag is the direction of travel: LEFT starts past the right edge. Screen width 1280
		// and view width 200 give x = 740, the widget centre half its width beyond the edge.
		switch (slideDirect)
		{
		case MapUIMoveDirect.LEFT:
			posFirst.x = (screenWidth + viewSize.x) * 0.5f;
			break;
		case MapUIMoveDirect.DOWN:
			posFirst.y = (screenHeight + viewSize.y) * 0.5f;
			break;
		case MapUIMoveDirect.UP:
			posFirst.y = -(screenHeight + viewSize.y) * 0.5f;
			break;
		// RIGHT and any other value, including NONE or combined flags, start past the left edge.
		default:
		case MapUIMoveDirect.RIGHT:
			posFirst.x = -(screenWidth + viewSize.x) * 0.5f;
			break;
		}
		moveUi.setPosition(posFirst);

		Vector3[] posList = {
			posNext,
		};
		moveUi.startAutoMove(posList, speed);

		moveUi.changeStatus(MapUIMove.MapUIStatus.SlideIn);
		return moveUi;
	}
	public static MapUIMove attachSlideOut(GameObject target, short slideDirect, 
		 								   float speed, string callBackMethod, GameObject callBackTarget = null)
	{
		MapUIMove moveUi = attachComponent (target, callBackMethod, callBackTarget);
		if (moveUi == null)
		{
			return null;
		}
		
		Vector2 screenSize = getScreenSize ();
		float screenWidth  = screenSize.x;
		float screenHeight = screenSize.y;
		
		Vector2 viewSize = moveUi.getViewSize();
		
		// Starts from the current position and ends past the edge the object travels toward, so
		// LEFT ends at negative x.
		Vector3 posNext = moveUi.getPosition();
		switch (slideDirect)
		{
		case MapUIMoveDirect.LEFT:
			posNext.x = -(screenWidth + viewSize.x) * 0.5f;
			break;
		case MapUIMoveDirect.UP:
			posNext.y = (screenHeight + viewSize.y) * 0.5f;
			break;
		case MapUIMoveDirect.DOWN:
			posNext.y = -(screenHeight + viewSize.y) * 0.5f;
			break;
		default:
		case MapUIMoveDirect.RIGHT:
			posNext.x = (screenWidth + viewSize.x) * 0.5f;
			break;
		}
		Vector3[] posList = {
			posNext,
		};
		moveUi.startAutoMove(posList, speed);

		moveUi.changeStatus(MapUIMove.MapUIStatus.SlideOut);
		return moveUi;
	}
}
