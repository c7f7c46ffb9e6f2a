/*
 * Turns the user item response into a list of item ids with owned counts, then sends
 * OnUserItemListReceived to the same object, where ItemGrid builds its buttons from itemList.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sugoroku.Api.Item;

public class ItemUListStrategy : MonoBehaviour, IItemUListStrategy
{
	/** ユーザアイテムリスト取得 */
	public	List<ITEM_INFO>  itemList;
	
	public struct ITEM_INFO {
		public int		item_id;
		public int		num;
	}

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}
	
	public void Execute(IDictionary param)
	{
		IDictionary items=(IDictionary)param["user_item"];
		itemList = new List<ITEM_INFO>();
		//対策　データーが無い時にエラー
		if(items!=null){
		foreach(string key in items.Keys){
			IDictionary anItem = (IDictionary)items[key];	
			
			ITEM_INFO info;
			info = new ITEM_INFO();
			info.item_id = int.Parse(anItem["item_id"].ToString());
			info.num =int.Parse(anItem["num"].ToString());
			itemList.Add(info);
		}
		}
		
		gameObject.SendMessage("OnUserItemListReceived", SendMessageOptions.DontRequireReceiver);
	}
	
	public void Fail(Sugoroku.Api.ApiException apiException)
	{
		if(apiException.GetErrorCode()==AUTH_ERROR_CODE.NO_AUTH){
		}
	}
}
