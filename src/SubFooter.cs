/*
 * Keeps a single footer bar that sits above the main footer and shows either the marquee message
 * for a scene id or a custom string. On its first call, createInstance loads the prefab, stores
 * the scene id and parents it under the first UIRoot; later calls switch the existing footer's
 * message. Start stretches the background to screen width and runs the first refresh.
 * refreshMessage sets the label text, and the label's scroll flag then shows or hides the whole
 * footer. Awake destroys any second copy so that Instance stays the only footer.
 */
using UnityEngine;

[System.Serializable]
public class SubFooter : MonoBehaviour {
	public enum SubFooterType
	{
		Customize	=   -1,
		SettingSceneId	=	0,
	}

	//=====================================================
	private SubFooterType	subFooterType;
	[SerializeField]
	private DataMarqueeStrategy.SceneId	sceneId;
	private string			customizeMessage;
	private Transform	gObjTrans;
	[SerializeField]
	private UIWidget	widgetBg;
	[SerializeField]
	private SubFooterLabel	footerLabel;
	public float		mainFooterOffset;
	public float		subFooterOffset;

	private int			orderId = -1;

	//============================================
	private static SubFooter	instance = null;
	public static SubFooter	Instance
	{
		get{ return instance; }
	}

	/// <summary>
	/// With a None scene id and no existing footer, returns null without loading anything; an
	/// existing footer is passed even a None id.
	/// </summary>
	public static SubFooter	createInstance(DataMarqueeStrategy.SceneId _sceneId, int _orderId=-1)
	{
		if( instance == null) {
			Log.i ("SubFooter : new Create(" + _sceneId + ")");
			if( _sceneId == DataMarqueeStrategy.SceneId.None) {
				Log.i ("=> Needless Create");
				return null;
			}
			var target = MyUtils.loadResourcePrefab("SubFooter", "Prefab/AppCommon");
			if( target != null) {
				target.name = "SubFooter";
				instance = target.GetComponent<SubFooter>();
				if( instance != null) {
					instance.subFooterType = SubFooterType.SettingSceneId;
					instance.sceneId = _sceneId;
				}
				if( UIRoot.list != null && UIRoot.list.Count > 0 && UIRoot.list[0] != null) {
					MyUtils.setRelationShip (UIRoot.list [0].gameObject.transform, target.transform, true);
				}
			}
		} else {
			Log.i ("SubFooter : change(" + _sceneId + ")");
			// Set before changeMessage so that any refresh it triggers reads the new order id;
			// changeMessage skips the refresh when the scene id is unchanged.
			instance.orderId = _orderId;
			instance.changeMessage (_sceneId);
		}
		// Resets the extra offset so the footer sits directly above the main footer.
		instance.setOffset (0);
		// The order id is stored here for a newly created footer, whose first refresh runs in Start.
		instance.orderId = _orderId;
		return instance;
	}
	//------------------------------------------
	void	Awake()
	{
		if (instance == null) {
			instance = this;
		}
		
		// A duplicate also resets the kept footer's offset before removing itself.
		if (instance != this) {
			instance.setOffset (0);
			Destroy(gameObject);
			return;
		}
	}

	void	OnDestroy()
	{
		if (instance == this) {
			instance = null;
		}
	}

	// Use this for initialization
	void	Start () {
		gObjTrans = gameObject.transform;

		updatePosition ();

		Vector2	size = MapUIViewPoint.getUIScreenSize ();
		if (widgetBg != null) {
			// The background and every child widget are set to the full screen width, truncated to
			// int.
			widgetBg.width = (int)size.x;
			var widgetList = widgetBg.gameObject.GetComponentsInChildren<UIWidget> ();
			if (widgetList != null) {
				foreach (var widget in widgetList) {
					if (widget == null) {
						continue;
					}
					widget.width = widgetBg.width;
				}
			}
		}
		refreshMessage ();
	}

	private
	void	updatePosition()
	{
		if (gObjTrans == null) {
			gObjTrans = gameObject.transform;
		}
		// Y is measured from screen centre: the bottom edge is -height/2, raised by the main
		// footer height plus both offsets. Example: screen 960, main footer 100, offsets 0 and 10
		// give -480 + 110 = -370.
		Vector2		size = MapUIViewPoint.getUIScreenSize ();
		var	oTarget = ObjectAccess.getMainFooter ();
		if (oTarget != null) {
			var	widget = oTarget.GetComponent<UIWidget>();
			if( widget != null) {
				gObjTrans.localPosition = new Vector3 (0, -(size.y * 0.5f) + (widget.height + mainFooterOffset + subFooterOffset), 0);
			}
		} else {
			gObjTrans.localPosition = new Vector3 (0, -(size.y * 0.5f) + subFooterOffset, 0);
		}
	}

	public	void	setOffset(float offsetY)
	{
		subFooterOffset = offsetY;
		updatePosition ();
	}

	public	float	getViewHeight()
	{
		if (gObjTrans == null) {
			return 0;
		}
		if (widgetBg == null) {
			return 0;
		}
		// Distance from the screen bottom to the top of the background, e.g. 480 + (-370) + 40 =
		// 150 for a 40-high background; 0 until the transform is cached.
		return (MapUIViewPoint.getUIScreenSize ().y * 0.5f) + gObjTrans.localPosition.y + widgetBg.height;
	}

	public	float	getHeight()
	{
		if (widgetBg != null) {
			return widgetBg.height;
		}
		return 0;
	}

	//======================================================
	void	refreshMessage()
	{
		if( footerLabel == null) {
			return;
		}
		if( subFooterType == SubFooterType.Customize) {
			footerLabel.setText (customizeMessage);
		} else {
			footerLabel.setText (MarqueeManager.Instance.getMessage (sceneId, orderId));
		}
		// The footer is hidden whenever the label had no text to scroll.
		gameObject.SetActive (footerLabel.fScroll);
	}

	public	void	changeMessage(DataMarqueeStrategy.SceneId _sceneId)
	{
		// Repeating the current scene id does nothing, while a custom message always refreshes.
		if( subFooterType == SubFooterType.SettingSceneId && sceneId == _sceneId) {
			return;
		}
		subFooterType = SubFooterType.SettingSceneId;
		sceneId = _sceneId;
		refreshMessage ();
	}

	public	void	changeMessage(string message)
	{
		subFooterType = SubFooterType.Customize;
		customizeMessage = message;
		refreshMessage ();
	}
}
