/*
 * A popup with a scrollable stone list. Awake sets its priority and starts a coroutine that waits
 * frame by frame until the list has child widgets, then caches those widgets and their buttons. On
 * fade in and fade out, the panel's alpha is copied to each cached widget, and button colliders
 * are enabled only at full opacity. Fading in also sets the age verification popup priority on the
 * shop stone controller one above this menu's maxPriority.
 */
using UnityEngine;
using System.Collections;

public class SimplePurchasePopupMenu : PopupMenu
{

	[SerializeField] private UIScrollView scrollStoneList;
	private UIWidget[] scrollStoneListWidgets;
	private UIButton[] scrollStoneListButtons;

	private bool fInitList;




	public static SimplePurchasePopupMenu createInstance()
	{
		GameObject obj = MyUtils.loadResourcePrefab("SimplePurchasePopupMenu","Prefab/AppCommon/Purchase");
		if(obj == null) return null;
		return obj.GetComponent<SimplePurchasePopupMenu>();
	}



	void Awake()
	{
		SetPriority(Priotity);

		// The coroutine is started by name so OnDestroy can stop it by the same name.
		StartCoroutine("OnInitStoneList");
	}

	void OnDestroy()
	{
		StopCoroutine("OnInitStoneList");
	}

	
	// コンボボタンを初期化
	System.Collections.IEnumerator OnInitStoneList()
	{
		if(scrollStoneList != null)
		{
			fInitList = true;
			// The loop yields before each check, and it keeps waiting for as long as the list has
			// no UIWidget children.
			while(fInitList)
			{
				yield return null;

				// 子のwidgetをすべて取る
				scrollStoneListWidgets = scrollStoneList.GetComponentsInChildren<UIWidget>();

				// 取得したか判定
				if(scrollStoneListWidgets != null )
				{
					fInitList = (scrollStoneListWidgets.Length <= 0);
				}
			}
			scrollStoneListButtons = scrollStoneList.GetComponentsInChildren<UIButton>();
			// This runs again here because fades may have happened before the widget and button
			// arrays were filled.
			updateScrollStoneListAlpha(); // 念のため
		}
	}
	

	//========================================================================================================
	// フェードイン
	public override bool Fadein()
	{
		// The alpha is copied after the base call, so the widgets follow whatever alpha the base
		// fade has set on the panel.
		bool ret = base.Fadein();
		updateScrollStoneListAlpha();

		if( ret )
		{
			//--  Sugoroku.Shop.Stone.ShopStoneControllerで管理する（年齢確認ポップアップのため、一時的に影響を受けない位置に設定する）  --//
			SimplePurchaseManager.Instance.shopStoneController.AgeVerificationPopupPriority = (short)(maxPriority+1);
		}
		
		return ret;
	}

	//========================================================================================================
	// フェードアウト
	public override bool Fadeout()
	{
		bool ret = base.Fadeout();
		updateScrollStoneListAlpha();
		return ret;
	}




	private void updateScrollStoneListAlpha()
	{
		if(panel==null) return;

		if(scrollStoneListWidgets != null)
		{
			foreach(UIWidget widget in scrollStoneListWidgets)
			{
				if( widget == null ) continue;
				
				widget.alpha = panel.alpha;
			}
		}
		
		if(scrollStoneListButtons != null)
		{
			
			// This is an exact comparison, so any alpha below 1, such as 0.99, turns every cached
			// button collider off.
			bool tempb = panel.alpha == 1f;
			foreach(UIButton button in scrollStoneListButtons)
			{
				if( button == null ) continue;

				button.GetComponent<Collider>().enabled = tempb;
			}
		}
	}

}
