/*
 * Runs a shop window as a singleton that starts scaled to zero. open and close tween its scale,
 * and the TweenScale reference doubles as a busy flag. createItemList fills a grid with one row
 * prefab per item, and a row's purchase calls onBuy. onBuy opens a yes/no popup when the player's
 * medals cover the price, or a notice otherwise. onBuyYes deducts the price from the status data
 * passed to open.
 */
using UnityEngine;

public class MapShopManager : SingletonMonoBehaviour<MapShopManager>
{
	// 拡縮完了までの時間.
	private const float SCALING_TIME = 0.2f;		

	// インスタンス             
	private Transform gObjTrans = null;
	private Transform listGridTrans = null;
	private bool fOpen = false;
	private TweenScale comTweenScale = null;
	
	// Closeボタン用.
	public GameObject objCloseButton;

	private MapPlayerStatusData statusData = null;

	private PopupMenu popUpMenu = null;
	private MapShopItemData buyItem = null;

	private int itemCount;

	/// <summary>
	/// Six fixed entries of the same type that createItemList accepts.
	/// </summary>
	public MapShopItemData[] testItemData = {
		new MapShopItemData(0, "普通の薬",   10),
		new MapShopItemData(1, "変わった薬", 20),
		new MapShopItemData(2, "楽しい薬",   30),
		new MapShopItemData(3, "怪しい薬",   40),
		new MapShopItemData(4, "優しい薬",   50),
		new MapShopItemData(5, "悲しい薬",   60),
	};


	/// <summary>
	/// awake
	/// </summary>             
	public void Awake()
	{
		// Any duplicate beyond the registered instance removes its whole object.
		if(this != SingletonMonoBehaviour<MapShopManager>.Instance)
		{
			GameObject.Destroy(this.gameObject);
			return;
		}

		this.gObjTrans = this.gameObject.transform;
		this.gObjTrans.localScale = new Vector3(0f, 0f, 0f);
		this.fOpen = false;

		this.comTweenScale = null;

		// Rows are parented here; when the path is missing, addItemList returns false and
		// clearItemList does nothing.
		this.listGridTrans = this.gObjTrans.FindChild("Window/ScrollView/Grid");

		this.itemCount = 0;
	}

	protected override void OnDestroy()
	{
		this.clearItemList();

		if (this.comTweenScale != null)
		{
			GameObject.Destroy(this.comTweenScale);
			this.comTweenScale = null;
		}

		base.OnDestroy();
	}

	public bool addItemList(GameObject gObj)
	{
		if (this.listGridTrans != null &&
		    gObj != null)
		{
			Vector3 dist = gObj.transform.localPosition;
			// Rows stack 90 units apart downward by insertion count, so the third row lands at y
			// -180; x and z come from the prefab.
			gObj.transform.localPosition = new Vector3(dist.x, this.itemCount * -90, dist.z);

			MyUtils.setRelationShip(this.listGridTrans, gObj.transform, true);

			this.itemCount += 1;

			return true;
		}

		return false;
	}

	public void createItemList(MapShopItemData[] itemData)
	{
		this.clearItemList();

		if (itemData == null)
		{
			return;
		}

		foreach (MapShopItemData item in itemData)
		{
			if (item == null)
			{
				continue;
			}

			// A failed load or a missing grid skips that item, because addItemList then returns
			// false.
			GameObject listInstance = MapResPath.instance.loadPrefab("MapShopList", MapResPath.PrefabKind.UI);

			if (this.addItemList(listInstance))
			{
				MapShopList comList = listInstance.GetComponent<MapShopList>();
				if (comList != null)
				{
					comList.setItem(item);
					// Row purchases are routed by name to onBuy on this object.
					comList.setCallBackEvent(this.gameObject, "onBuy");
				}
			}
		}
	}

	public void clearItemList()
	{
		if (this.listGridTrans != null)
		{
			int childCnt = this.listGridTrans.childCount;

			// Walks the children backwards and resets the count, so later rows restart at y 0.
			for (int i = (childCnt - 1); i >= 0; --i)
			{
				Transform trans = this.listGridTrans.GetChild(i);
				if (trans != null)
				{
					GameObject.Destroy(trans.gameObject);
					trans = null;
				}
			}

			this.itemCount = 0;
		}
	}

	/// <summary>
	/// オープン設定.
	/// </summary>
	public void open(MapPlayerStatusData _statusData)
	{
		// Ignored while already open or while a scale tween runs, so repeated calls start only one
		// tween.
		if (this.fOpen ||
		    this.comTweenScale != null)
		{
			return;
		}

		TweenScale comTween = TweenScale.Begin(this.gameObject, SCALING_TIME, new Vector3(1f, 1f, 1f));
		if (comTween != null)
		{
			EventDelegate.Add(comTween.onFinished, onFinishOpen);
			this.comTweenScale = comTween;
		}

		this.statusData = _statusData;
	}

	/// <summary>
	/// オープンしきる.        
	/// </summary>
	private void onFinishOpen()
	{
		// fOpen turns true only here, after the tween has finished; close is refused before then.
		if (this.comTweenScale != null)
		{
			GameObject.Destroy(this.comTweenScale);
			this.comTweenScale = null;

			this.fOpen = true;
		}
	}

	/// <summary>
	/// クローズ設定.     
	/// </summary>
	public void close(bool fDelete = true)
	{
		// Only a fully open window with no tween running can close.
		if (this.fOpen == false ||
		    this.comTweenScale != null)
		{
			return;
		}

		TweenScale comTween = TweenScale.Begin(this.gameObject, SCALING_TIME, new Vector3(0f, 0f, 0f));
		if (comTween != null)
		{
			if (fDelete)
			{
				// The default fDelete removes the whole object after the shrink; false keeps it
				// for a later open.
				EventDelegate.Add(comTween.onFinished, onFinishCloseDestroy);
			}
			else
			{
				EventDelegate.Add(comTween.onFinished, onFinishClose);
			}
			this.comTweenScale = comTween;
		}
	}

	/// <summary>
	/// クローズしきる.        
	/// </summary>
	private void onFinishClose()
	{
		if (this.comTweenScale != null)
		{
			GameObject.Destroy(this.comTweenScale);
			this.comTweenScale = null;

			this.fOpen = false;
		}
	}

	/// <summary>
	/// クローズしきる(destroy).        
	/// </summary>
	private void onFinishCloseDestroy()
	{
		this.onFinishClose();
		GameObject.Destroy(this.gameObject);
	}

	public void onBuy(MapShopItemData item)
	{
		if (item == null)
		{
			return;
		}

		if (this.statusData == null)
		{
			return;
		}

		// One popup at a time: further purchases are ignored until closePopupMenu clears it.
		if (this.popUpMenu != null)
		{
			return;
		}

		// A price equal to the medal count is affordable.
		if (this.statusData.getMedal() >= item.value)
		{
			PopupYNMenu popup = MapUIManager.getInstance().createMenu<PopupYNMenu>("PopupYNMenu");
			if (popup != null)
			{
				MyUtils.setRelationShip(this.gObjTrans, popup.gameObject.transform, true);

				this.popUpMenu = popup;
				popup.setBodyText(item.name + "を購入しますか？");
				popup.setCallBack("onBuyYes", "onBuyNo", this.gameObject);
				popup.open(null, null);
			}

			// The chosen item is held for onBuyYes, which reads its price after the player
			// confirms.
			this.buyItem = item;
		}
		else
		{
			PopupOkMenu popup = MapUIManager.getInstance().createMenu<PopupOkMenu>("PopupOkMenu");
			if (popup != null)
			{
				MyUtils.setRelationShip(this.gObjTrans, popup.gameObject.transform, true);

				this.popUpMenu = popup;
				popup.setBodyText("コインが足りません");
				popup.setCallBack("closePopupMenu", this.gameObject);
				popup.open(null, null);
			}
		}
	}

	public void onBuyYes()
	{
		if (this.statusData != null)
		{
			// The price is passed negated, so buying a 30 item lowers medals by 30.
			this.statusData.addMedal(-this.buyItem.value, true);
		}

		this.buyItem = null;
		this.closePopupMenu();
	}

	public void onBuyNo()
	{
		this.buyItem = null;
		this.closePopupMenu();
	}

	public void closePopupMenu()
	{
		if (this.popUpMenu != null)
		{
			this.popUpMenu.close();
			this.popUpMenu = null;
		}
	}
}
