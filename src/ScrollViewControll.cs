/*
 * Configures an NGUI scroll view at startup. Awake gets the panel, scroll view and drag area from
 * this object or its children. Start optionally resizes the panel's clip region to viewSize and
 * then sizes the drag collider to the panel. When childTypeName is set, Start also makes sure the
 * drag object carries an IScrollChild, adding one by type name if there is none.
 */
using System;
using UnityEngine;

public class ScrollViewControll : MonoBehaviour
{
	///========================================================================
	/// このクラスはメモ書き程度 
	/// カリングの範囲設定や、スワイプのドラッグ範囲設定
	/// ここの情報が変更になるときはリセットのタイミングが必要になってくる
	///
	///========================================================================
	
	///========================================================================
	/// こちらのクラスでの保有変数
	/// 
	///========================================================================
	private GameObject thisObject;
	/// <summary>
	/// The component lookup is cached on first access, so Awake can use it before any other setup
	/// has run.
	/// </summary>
	public GameObject ThisObject	{get { if(thisObject==null){thisObject=this.gameObject;}			return thisObject;}}
	private Transform thisTrans;
	public Transform ThisTrans		{get { if(thisTrans==null){thisTrans=this.transform;}			return thisTrans;}}
	private UIPanel panel; // UIScrollViewに親としてアタッチする
	private UIScrollView scrollView; // UIScrollViewコンポーネント
	[SerializeField] private Vector2 viewSize; // 画面に表示する部分の大きさ

	///========================================================================
	/// こちらのクラスで使用するための機能
	/// 
	///========================================================================
	private ScrollViewDrag scrollDrag; // スワイプする領域のサイズをpanelと同じにさせる
	private IScrollChild scrollChild; // Scrollの実装
	[SerializeField] private string childTypeName;
	
	///========================================================================
	/// Awake
	/// 
	///========================================================================
	private void Awake()
	{
		panel = ThisObject.GetComponent<UIPanel>();
		scrollView = ThisObject.GetComponent<UIScrollView>();
		// GetComponentInChildren checks this object itself before its children.
		scrollDrag = ThisObject.GetComponentInChildren<ScrollViewDrag>();
	}
	///========================================================================
	/// Start
	///========================================================================
	private void Start()
	{
		if(panel!=null)
		{
			Vector4 temp = panel.baseClipRegion;
			
			// In baseClipRegion, x,y are the centre and z,w the size. The size is overridden only
			// when both values are positive, so (0,300) leaves the clip region unchanged.
			if(viewSize.x > 0 && viewSize.y > 0)
			{
				temp.z = viewSize.x;
				temp.w = viewSize.y;
				
				panel.baseClipRegion = temp;
			}
			
			if(scrollDrag!=null)
			{
				// This reads the panel size after the clip region may have changed, so the drag
				// area follows the new size.
				scrollDrag.setAreaSize(panel.width, panel.height);
			}
		}
		
		if(scrollDrag!=null)
		{
			if( ! String.IsNullOrEmpty(childTypeName) )
			{
				scrollChild = scrollDrag.ThisObject.GetComponent<IScrollChild>();
				if(scrollChild == null)
				{
					// This adds a component by type name. The following GetComponent finds it only
					// if that type derives from IScrollChild; otherwise scrollChild stays null.
					scrollDrag.ThisObject.AddComponent(childTypeName);
					scrollChild = scrollDrag.ThisObject.GetComponent<IScrollChild>();
				}
			}
		}
	}
	
	///========================================================================
	/// Update
	///========================================================================
	private void Update()
	{
	}
}
