/*
 * Builds and owns the list of EventSelectButton entries inside a scroll view's grid as a
 * singleton. createList clears any previous entries, loads one prefab per data item, stacks the
 * entries downward by their height, and enables scrolling only above SCROLL_VIEW_MAX entries.
 * Start and setViewArea pass the view's bounds to EventSelectButton so each entry can test whether
 * it is visible. clearList destroys every grid child and drops the shared inner pool.
 */
using UnityEngine;
using System.Collections.Generic;

// イベント選択のUIを表示するクラス
public class EventSelectScrollViewManager : SingletonMonoBehaviour<EventSelectScrollViewManager>
{
	public const int SCROLL_VIEW_MAX = 4;

	private Transform gObjTrans;				// 自クラスをコピーした余分な emty_object を消すために使用
	private Transform listGridTrans;			// リストの登録先Trnasform
	private int listCount;						// リスト数
	private List<EventSelectButton> selectList = new List<EventSelectButton>();
	
	public UIScrollView view;	// スクロールビュー
	public UIScrollBar bar;		// スクロールバー
	
	// Use this for initialization
	public void Awake()
	{
		// Any duplicate instance destroys itself, so only the singleton's Instance runs the rest
		// of Awake.
		if( this != SingletonMonoBehaviour<EventSelectScrollViewManager>.Instance )
		{
			Destroy( this.gameObject );
			return;
		}
		gObjTrans		= this.gameObject.transform;
		listGridTrans	= gObjTrans.FindChild("ScrollView/Grid");
		listCount		= 0;
	}
	
	void Start()
	{
		EventSelectButton.initializeCheckScreenOut(view);
	}
	
	protected override void OnDestroy()
	{
		clearList();
		base.OnDestroy();
	}

	// 自クラス削除(画面遷移した際に呼ぶ)
	public void release()
	{
		Destroy(this.gameObject);
	}

	// 一覧作成
	public void createList(EventSelectButton.EventSelectData[] pDatas)
	{
		// The clear happens before the null check, so a null array still empties the list.
		clearList();

		if(null == pDatas)
		{
			return;
		}
		int max = pDatas.Length;
		if (max > 0)
		{
			// スクロール無効の状態の時間を短くするためにGameObject複数生成は不要になり一つにした
			for (int i = 0; i < max; i++)
			{
				GameObject go = MyUtils.loadResourcePrefab("EventSelectButton", "Prefab/Main");
				if (go == null)
				{
					continue;
				}
				EventSelectButton esbtn = go.GetComponentInChildren<EventSelectButton>();
				if (esbtn != null)
				{
					if (esbtn.set(pDatas[i]))
					{
						addList(esbtn);
					}
					else
					{
						EventSelectButton.deleteObject(esbtn);
					}
				}
				esbtn = null;
			}

			if (view != null)
			{
				view.ResetPosition();
			}
		}

		if (view != null)
		{
			// For example, 4 entries turn scrolling off, while 5 turn it on with scroll bars shown
			// only when needed.
			if (max <= SCROLL_VIEW_MAX)
			{	// スクロールビューを使うとアイテム整列の際、画像がきれいに映らない
				view.showScrollBars = UIScrollView.ShowCondition.WhenDragging;
				view.enabled		= false;
			}
			else
			{
				view.showScrollBars = UIScrollView.ShowCondition.OnlyIfNeeded;
				view.enabled		= true;
			}
		}		
	}

	public void addList(EventSelectButton comList)
	{
		if ((listGridTrans != null) && (comList != null)) {

			GameObject temp		= comList.getRootObject();

			Vector3 pos			= temp.transform.localPosition;
			float			h	= comList.getSize().y;
			// Each entry is placed listCount heights below the first. For example, the third entry
			// with a height of 120 lands at y -240.
			temp.transform.localPosition	= new Vector3(pos.x, listCount * -h, pos.z);
			MyUtils.setRelationShip(listGridTrans, temp.transform, true);
			selectList.Add(comList);
			listCount++;
		}
	}
	
	public void clearList(EventSelectButton comList)
	{
		if (selectList.Count <= 0) {
			return;
		}
		
		// The removed entry's object is kept. Each later entry copies its successor's data, and
		// then the last object is destroyed. For example, removing index 1 of 4 copies 2 into 1
		// and 3 into 2, then deletes object 3, so positions stay contiguous.
		int ind	= selectList.IndexOf(comList);
		if (ind < 0) {
			return;
		}
		
		int max	= selectList.Count;
		for (int i = ind + 1; i < max; i++) {
			selectList[i - 1].copy(selectList[i]);
		}

		EventSelectButton esbtn	= selectList[max-1];

		selectList.RemoveAt(max-1);
				
		if (esbtn != null) {
			EventSelectButton.deleteObject(esbtn);
			esbtn = null;
		}

		listCount--;
	}

	// 一覧をクリアしたいとき
	public void clearList()
	{
		if( listGridTrans != null ) {
			selectList.Clear();
			
			int num	= listGridTrans.childCount;
			for( int i = num-1; i >= 0; i-- ) {
				Transform child	= listGridTrans.GetChild(i);
				if( child == null ) {
					continue;
				}
				Destroy( child.gameObject );
				child	= null;
			}
			listCount		= 0;
			
			// スクロールビューデータ削除
			EventSelectButton.deleteInners();
		}
	}
	
	public int getListNum(){
		return selectList.Count;
	}

	// スクロールビューの表示位置と高さを変える
	// ※親オブジェクトの height が違うとスクロールバーの位置もおかしな位置になるため スクロールビュー(UIScrollView)だけサイズ変更も行う
	public void setViewArea(float topY, float h)
	{
		if (gObjTrans == null) {
			return;
		}
		Vector3 pos	= gObjTrans.localPosition;
		pos.y		= topY;
		gObjTrans.localPosition	= pos;
		
		if (view != null) {
			UIPanel panel	= view.GetComponent<UIPanel>();
			if (panel != null) {
				Vector4 cli		= panel.baseClipRegion;
				// Only the clip height changes; the clip centre and width are kept.
				cli.w	= h;
				panel.baseClipRegion	= cli;
			}
		}
		
		if (bar != null) {
			UIWidget[] widgets	= bar.GetComponentsInChildren<UIWidget>();
			foreach (UIWidget widget in widgets) {
				if (widget == null) {
					continue;
				}
				// For example, h 500 makes every scroll bar widget 450 high.
				widget.height	= (int)(h * 0.9f);
			}
		}

		// The visibility bounds are recomputed because the view has just moved and been resized.
		EventSelectButton.initializeCheckScreenOut(view);
	}
}
