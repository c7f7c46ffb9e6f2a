/*
 * A lightweight list row holding one PresentData plus a background widget and collider. Its
 * visible content is a PresentListInner lent from a static pool shared by all rows. Every frame a
 * row tests whether it lies inside the scroll view's screen range, borrowing an inner on entering
 * and returning it on leaving, so only on-screen rows carry icons and labels. Clicks are forwarded
 * by SendMessage to the registered target with the row itself as the argument.
 */
using UnityEngine;
using System.Collections.Generic;

public class PresentList : MonoBehaviour
{
	//---------------------------------------
	// 定数
	//---------------------------------------
	private const int ListWidth  = 502;
	private const int ListHeight = 102;

	//---------------------------------------
	// static変数
	//---------------------------------------
	static private List<PresentListInner> useInners;
	/// <summary>
	/// useInners holds inners lent to rows, freeInners holds spare ones, and tempInnerParent is an
	/// inactive object parking the spares. All three are created lazily and reset by deleteInners.
	/// </summary>
	static private List<PresentListInner> freeInners;
	static private Transform tempInnerParent;

	static private float scrollTopY;
	static private float scrollBottomY;
	static private int count;
		
	//---------------------------------------
	// 変数
	//---------------------------------------
	public PresentData presentData{ get; private set; }
		
	private UIWidget widgetBg = null;
	private BoxCollider colliderBg = null;
	private Transform gObjTrans = null;

	private PresentListInner	cInner = null;
	private GameObject callBackTarget = null;
	private string callBackFunctionName;
	/// <summary>
	/// 1 means inactive and 2 means active. The reset value 0 matches neither, so the next IsActive
	/// assignment always takes effect.
	/// </summary>
	private byte stActive = 0;

	//---------------------------------------
	// static関数
	//---------------------------------------
	public static void deleteInners()
	{
		if(useInners != null)
		{
			useInners.Clear();
			useInners = null;
		}

		if(freeInners != null)
		{
			freeInners.Clear();
			freeInners = null;
		}

		if(tempInnerParent != null)
		{
			GameObject.Destroy(tempInnerParent.gameObject);
			tempInnerParent = null;
		}
	}

	private static PresentListInner getFreeInnerObject()
	{
		if(freeInners == null)
		{
			freeInners = new List<PresentListInner>();
		}

		PresentListInner retIns = null;
		if(freeInners.Count <= 0)
		{
			retIns = PresentListInner.createInstance();
		}
		else
		{
			// Takes the first spare inner, or creates one when none are spare; either way the
			// inner is recorded as in use.
			retIns = freeInners[0];
			freeInners.RemoveAt(0);
		}

		if(useInners == null)
		{
			useInners = new List<PresentListInner>();
		}
		useInners.Add(retIns);

		return retIns;
	}

	private static void releaseInnerObject(PresentListInner inner)
	{
		if(inner == null)
		{
			return;
		}

		// After deleteInners both lists are null, so the inner is neither pooled nor reparented.
		if(useInners == null || freeInners == null)
		{
			return;
		}
		if(useInners.Contains(inner))
		{
			useInners.Remove(inner);
			freeInners.Add(inner);
		}
		
		if(tempInnerParent == null)
		{
			var parentObj = new GameObject("TempInnerParent");
			tempInnerParent = parentObj.transform;
			parentObj.SetActive(false);
		}
		inner.changeParent(tempInnerParent);
	}
	
	public static void initializeCheckScreenOut(UIScrollView scroll)
	{
		if(scroll == null)
		{
			return;
		}

		// Positions are scaled by the UIRoot pixel adjustment to match the panel's view size. With
		// the centre at scaled y 500 and view height 600, the range is 200 to 800.
		rootAdjust = UIRoot.GetPixelSizeAdjustment(scroll.gameObject);

		var panel = scroll.gameObject.GetComponent<UIPanel>();
		float scrollH = panel.GetViewSize().y;
		Vector3 pos = UICamera.mainCamera.WorldToScreenPoint(scroll.gameObject.transform.position) * rootAdjust;
		scrollTopY = pos.y + scrollH * 0.5f;
		scrollBottomY = pos.y - scrollH * 0.5f;
	}
	
	private static float rootAdjust = 1.0f;
	private static bool isScreenOut(PresentList present)
	{
		if(present == null)
		{
			return true;
		}
		GameObject presentObj = present.getRootObject();
		// A null row counts as off screen, but a missing object or camera counts as visible.
		if(presentObj == null)
		{
			return false;
		}

		if(UICamera.mainCamera == null)
		{
			return false;
		}
		Vector3 pos = UICamera.mainCamera.WorldToScreenPoint(presentObj.transform.position) * rootAdjust;
		float top = pos.y;
		float half = present.widgetBg.height * 0.5f;
		// A row is off screen only when it lies entirely outside the range. With half height 51
		// and top 800, a centre at 850 stays visible (799 is not above 800), while 852 does not
		// (801 is).
		if(top - half > scrollTopY || //上端が撮影範囲の上端よりも上か
		   top + half < scrollBottomY //下端が撮影範囲の下端よりも下か
		   )
		{
			return true;
		}
		return false;
	}

	public static void deleteObject(PresentList present)
	{
		if(present == null)
		{
			return;
		}
		GameObject.Destroy(present.getRootObject());
	}
	
	//---------------------------------------
	// 関数
	//---------------------------------------
	bool IsActive
	{
		set
		{
			// Assigning the same state again does nothing, so per-frame Update only borrows or
			// releases an inner when visibility changes.
			byte tmpStActive = (byte)((value) ? 2 : 1);
			if(stActive == tmpStActive)
			{
				return;
			}

			if(colliderBg != null)
			{
				colliderBg.enabled = value;
			}
			if(value == true)
			{
				if(cInner == null)
				{
					cInner = getFreeInnerObject();
				}
				if(cInner != null)
				{
					cInner.changeViewData(gObjTrans, presentData);
				}
			}
			else
			{
				releaseInnerObject(cInner);
				cInner = null;
			}
			stActive = tmpStActive;
		}
	}

	private void Awake()
	{
		gObjTrans = gameObject.transform;
		
		var rootBase = getRootObject();
		widgetBg = rootBase.GetComponent<UIWidget>();
		colliderBg = rootBase.GetComponent<BoxCollider>();
		
		// Every row gets the fixed 502×102 size, which addList uses as the row spacing.
		widgetBg.width = ListWidth;
		widgetBg.height = ListHeight;
		stActive = 0;
	}

	private void Update()
	{
		IsActive = !isScreenOut(this);

	}

	private void OnDestroy()
	{
		releaseInnerObject(cInner);
		cInner = null;
	}

	private bool initialize(PresentData pData)
	{
		// Category -1 is rejected, and createList then destroys the row.
		if(pData.category == -1)
		{
			return false;
		}

		presentData = pData;

		stActive = 0;

		return true;
	}
	
	//---------------------------------------
	// public
	//---------------------------------------
	public void clearView()
	{
		releaseInnerObject(cInner);
		cInner = null;
		stActive = 0;
	}
	
	public GameObject getRootObject()
	{
		return gameObject;
	}
	
	public bool set(PresentData pData)
	{
		return initialize(pData);
	}
	public void copy(PresentList src)
	{
		if(src == null)
		{
			return;
		}
		// Drops the current inner and resets stActive, so the next Update refills the view from
		// the copied data.
		clearView();
		initialize(src.presentData);
	}
	public void setCallBackEvent(GameObject _callBackTarget, string _callBackFunctionName)
	{
		callBackTarget = _callBackTarget;
		callBackFunctionName = _callBackFunctionName;
	}

	public Vector3 getSize()
	{
		if(widgetBg == null)
		{
			return new Vector3(0, 0, 0);
		}
		return new Vector3(widgetBg.width, widgetBg.height, 0);
	}

	private void OnListClick()
	{
		if(callBackTarget != null)
		{
			SoundPlayer.playSoundSE(SoundDefine.SE.Decide);
			// With DontRequireReceiver, a target lacking the handler is ignored without error.
			callBackTarget.SendMessage(callBackFunctionName, this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
