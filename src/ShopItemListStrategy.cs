/*
 * Turns a shop item list response into ITEM_INFO records, then sends OnShopItemListReceived so a
 * listener on the same object can read itemList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api;

public class ShopItemListStrategy : MonoBehaviour, Sugoroku.Api.Shop.IShopItemListStrategy {
	public struct ITEM_INFO {
		public int	shopId;
		public int	type;
		public int	value1;
		public int	value2;
		public int	priceType;
		public int	price;
	}
	public List<ITEM_INFO> itemList;

	void Start () {
	}

	void Update () {
	}

	public void Execute(IDictionary param) {
		if (param == null) {
			return;
		}
		
		// Each field is converted to a string and then parsed, so both numbers and numeric strings
		// are accepted; a value that is not an integer makes int.Parse throw, and no message is
		// sent.
		IList list = (IList)(param["list"]);
		// Replaced on every call, so listeners only ever see the latest response.
		itemList = new List<ITEM_INFO>();
		foreach (IDictionary item in list) {
			
			ITEM_INFO item_info = new ITEM_INFO();
			item_info.shopId = int.Parse(item["shop_id"].ToString());
			item_info.type   = int.Parse(item["item_type"].ToString());
			item_info.value1 = int.Parse(item["value_1"].ToString());
			item_info.value2 = int.Parse(item["value_2"].ToString());
			item_info.priceType = int.Parse(item["price_type"].ToString());
			item_info.price = int.Parse(item["price_point"].ToString());
			itemList.Add(item_info);
		}
		
		this.gameObject.SendMessage("OnShopItemListReceived");
	}
	public void Fail(ApiException apiException)
	{
	}
}
