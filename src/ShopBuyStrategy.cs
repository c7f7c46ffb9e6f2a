/*
 * Handles a shop purchase result: zero sends OnBuyItemReceived to components on the same object,
 * and any other value shows a failure popup.
 */
using UnityEngine;
using Sugoroku.Api;

public class ShopBuyStrategy : MonoBehaviour, Sugoroku.Api.Shop.IShopBuyStrategy {
	void Start () {
	}

	void Update () {
	}

	public void Execute(int result) {
		if (result == 0) {
			// Sent without DontRequireReceiver, so Unity logs an error if no component handles it.
			this.gameObject.SendMessage("OnBuyItemReceived");
		} else {
			PopupOkMenu popup = PopupOkMenu.createInstance();
			popup.SetPriority(20);
			
			popup.setBodyText("購入に失敗しました。\n時間をあけて再度お試しください。");
			popup.transform.parent = GameObject.Find("UI Root").transform;
			popup.transform.localScale = new Vector3(1, 1, 1);
			popup.open();
		}
	}
	public void Fail(ApiException apiException)
	{
	}
}
