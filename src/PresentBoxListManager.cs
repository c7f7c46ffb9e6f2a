/*
 * Singleton owning the scrolling list of present rows. It instantiates one PresentList prefab per
 * PresentData and stacks the rows downward under a grid child. Rows are removed by instance or by
 * present id, and removal shifts data upward instead of moving objects. The row count it reports
 * feeds the header counter. A full clear destroys every grid child and discards PresentList's
 * shared inner pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class PresentBoxListManager : SingletonMonoBehaviour<PresentBoxListManager>
{
	//-----------------------------------------------------------------
	// private
	//-----------------------------------------------------------------
	// リストView生成系
	private Transform gObjTrans = null;
	private Transform listGridTrans = null;
	/// <summary>
	/// Mirrors presentList.Count and gives the next row's slot index; addList and every clear path
	/// keep the two in step.
	/// </summary>
	private int listCount;
	private List<PresentList> presentList = new List<PresentList>();

	public UIScrollView	view = null;
	public UIScrollBar bar = null;

	//-----------------------------------------------------------------
	// public
	//-----------------------------------------------------------------
	//---------------------------------------
	// アプリケーション系
	//---------------------------------------
	public void Awake()
	{
		if (this != PresentBoxListManager.Instance)
		{
			GameObject.Destroy(gameObject);
			return;
		}

		gObjTrans = gameObject.transform;
		listGridTrans = gObjTrans.FindChild("ScrollView/Grid");
		listCount = 0;
	}

	private void Start()
	{
		// Records the scroll view's screen-space top and bottom, which rows use to decide whether
		// they are visible.
		PresentList.initializeCheckScreenOut(view);
	}

	protected override void OnDestroy()
	{
		clearList();
		base.OnDestroy();
	}
	
	public void release()
	{
		GameObject.Destroy(gameObject);
	}

	public void createList(
		PresentData[] pDatas,
		GameObject callBackTarget,
		string callBackMethod
		)
	{
		clearList();

		if(pDatas == null)
		{
			return;
		}

		int len = pDatas.Length;
		if(len > 0)
		{
			for(int i=0; i<len; i++)
			{
				// A row whose prefab fails to load is skipped. A row whose data set rejects
				// (category -1) is destroyed.
				var prefPots = MyUtils.loadResourcePrefab("PresentList", "Prefab/PresentBox");
				if(prefPots == null)
				{
					continue;
				}
				var inIns = prefPots.GetComponentInChildren<PresentList>();
				if(inIns != null &&
				   inIns.set(pDatas[i])
				   )
				{
					inIns.setCallBackEvent(callBackTarget, callBackMethod);
					addList(inIns);
				}
				else
				{
					PresentList.deleteObject(inIns);
				}
				inIns = null;
			}

			if(view != null)
			{
				view.ResetPosition();
			}
		}
	}

	public void addList(PresentList comList)
	{
		if(listGridTrans != null &&
		   comList != null
		   )
		{
			GameObject rootObj = comList.getRootObject();

			var parentPos = rootObj.transform.localPosition;
			// Each row goes one row height below the previous one; with height 102, the third row
			// (listCount 2) lands at y = -204.
			float h = comList.getSize().y;
			rootObj.transform.localPosition = new Vector3(
				parentPos.x,
				listCount * (-h),
				parentPos.z
				);

			MyUtils.setRelationShip(listGridTrans, rootObj.transform);

			presentList.Add(comList);
			listCount++;
		}
	}

	public void clearList(PresentList comList)
	{
		if(presentList.Count <= 0)
		{
			return;
		}

		// Row objects stay in place: each data item after the target is copied one slot up, then
		// the last row object is destroyed. Removing index 1 of 4 copies 2→1 and 3→2, then
		// destroys row 3.
		int findIdx = presentList.IndexOf(comList);
		if(findIdx < 0)
		{
			return;
		}
		int len = presentList.Count;
		for(int i=findIdx+1; i<len; i++)
		{
			presentList[i-1].copy(presentList[i]);
		}

		var point = presentList[len-1];
		presentList.RemoveAt(len-1);
		if(point != null)
		{
			PresentList.deleteObject(point);
			point = null;
		}
		
		listCount--;
	}
	
	public void clearList(PresentData[] dataList)
	{
		if(dataList == null)
		{
			return;
		}

		int listLen = getListNum();
		int comparisonLen = dataList.Length;
				
		// Walks backwards because each removal only shifts in data from later, already-checked
		// indices. Every row whose presentId appears in dataList is removed.
		for(int i=listLen-1; i>=0; i--)
		{
			uint id = presentList[i].presentData.presentId;
			for(int j=0; j<comparisonLen; j++)
			{
				if(dataList[j].presentId == id)
				{
					clearList(presentList[i]);
					break;
				}
			}
		}

		if(view != null)
		{
			view.ResetPosition();
		}
	}

	public void clearList()
	{
		if(listGridTrans != null)
		{
			presentList.Clear();

			// 子ノードを削除する
			int num = listGridTrans.childCount;
			// Children are destroyed from the last index down. GameObject.Destroy defers the
			// actual removal to the end of the frame.
			for(int i=num-1; i>=0; i--)
			{
				Transform child = listGridTrans.GetChild(i);
				if( child != null )
				{
					GameObject.Destroy( child.gameObject );
					child = null;
				}
			}
			listCount = 0;

			PresentList.deleteInners();
		}
	}

	public int getListNum()
	{
		return presentList.Count;
	}

	public void setViewArea(float topY, float h)
	{
		if(gObjTrans == null)
		{
			return;
		}

		var pos = gObjTrans.localPosition;
		pos.y = topY;
		gObjTrans.localPosition = pos;

		if(view != null)
		{
			UIPanel panel = view.GetComponent<UIPanel>();
			if(panel != null)
			{
				var clipRegion = panel.baseClipRegion;
				// Only the clip height (w of the clip region) changes. The scroll bar's widgets
				// are stretched to the same height, truncated to whole pixels.
				clipRegion.w = h;
				panel.baseClipRegion = clipRegion;
			}
		}
		
		if(bar != null)
		{
			UIWidget[] widgets = bar.GetComponentsInChildren<UIWidget>();
			foreach(var w in widgets)
			{
				if(w == null)
				{
					continue;
				}
				w.height = (int)h;
			}
		}
	}
}
