/*
 * Turns the item master response into a list of item id and name pairs, then notifies other
 * components on the same object through OnMasterItemListReceived. Execute expects param to hold an
 * "item_list" dictionary whose values are dictionaries with item_id and name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sugoroku.Api.Item;

public class ItemMListStrategy : MonoBehaviour, IItemMListStrategy
{
	/** アイテムマスター取得 */
	public	List<ITEM_INFO>  itemList;
	
	public struct ITEM_INFO {
		public int		item_id;
		public string	name;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	 void Update () {
	
	}
	
	public void Execute(IDictionary param)
	{
		IDictionary items = (IDictionary)param["item_list"];
		// Replaced on each call, so earlier results are dropped.
		itemList = new List<ITEM_INFO>();
		foreach(string key in items.Keys){
			IDictionary anItem = (IDictionary)items[key];	
			
			ITEM_INFO info;
			info = new ITEM_INFO();
			info.item_id = int.Parse(anItem["item_id"].ToString());
			info.name =anItem["name"].ToString();
			itemList.Add(info);
		}
		
		gameObject.SendMessage("OnMasterItemListReceived", SendMessageOptions.DontRequireReceiver);
	}
	
	public void Fail(Sugoroku.Api.ApiException apiException)
	{
		if(apiException.GetErrorCode()==AUTH_ERROR_CODE.NO_AUTH){
		}
	}
}
