/*
 * Turns a soul shop list response into itemList, then sends OnShopSoulListReceived to its own
 * GameObject, where ItemGrid reads the list.
 */
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api;
using Sugoroku.Api.Shop;
using UnityEngine;

public class ShopSoulListStrategy : MonoBehaviour, IShopSoulListStrategy {

    public struct ITEM_INFO {
        public int shopId;
        public int type;
        public int value1;
        public int value2;
        public int priceType;
        public int price;
    }

    public List<ITEM_INFO> itemList;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Execute(IDictionary param) {

        // A null response returns before itemList is rebuilt or any message is sent.
        if (param == null) return;

        IList paramList = (IList)param["list"];

        // itemList is replaced on every call, not appended to.
        itemList = new List<ITEM_INFO>();
        // Each value goes through ToString and int.Parse, so a missing key or non-integer value
        // throws and the message is never sent.
        foreach (IDictionary dic in paramList) {
            var item = new ITEM_INFO();
            item.shopId = int.Parse(dic["shop_id"].ToString());
            item.type = int.Parse(dic["item_type"].ToString());
            item.value1 = int.Parse(dic["value_1"].ToString());
            item.value2 = int.Parse(dic["value_2"].ToString());
            item.priceType = int.Parse(dic["price_type"].ToString());
            item.price = int.Parse(dic["price_point"].ToString());

            itemList.Add(item);
        }

        gameObject.SendMessage("OnShopSoulListReceived");
    }

    public void Fail(ApiException apiException) {
    }
}
