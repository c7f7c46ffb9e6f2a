/*
 * Drives the item shop screen. A click compares the item's price with the stone count held by the
 * "User Api Stone" broker. If stones are short, it offers the stone shop; otherwise it stores the
 * item and opens a yes/no confirm. Yes sends the buy through a ShopBuyStrategy on this object,
 * whose OnBuyItemReceived deducts the stored price locally, refreshes the header and shows a
 * receipt. Popups are closed by looking them up by name.
 */
using UnityEngine;
using Sugoroku.Api.Db.User;
using Sugoroku.Shop.Item.Widget;

namespace Sugoroku.Shop.Item{
	public class ItemShopEvents : MonoBehaviour
	{
		/// <summary>
		/// Holds the selected item between the confirm popup and the purchase reply; every
		/// affordable click overwrites these fields.
		/// </summary>
		private int buyShopId;
		private int buyItemId;
		private int buyItemAmount;
		private int buyPrice;
		/// <summary>
		/// Set on leaving, so a repeated Android back key does not start a second scene load.
		/// </summary>
		private bool isBacked;

		// Use this for initialization
		void Start ()
		{
			this.isBacked = false;
		}
		
		// Update is called once per frame
		void Update ()
		{
			// On Android the back key is reported as KeyCode.Escape.
			if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape) && isBacked == false)
			{
				OnBackButtonClicked();
			}
		}
		
		public void OnBackButtonClicked()
		{
			this.isBacked = true;
			GameObject root = GameObject.Find("UI Root");
			if (root != null) {
				// Disables the colliders under the UI root so nothing else can be tapped during
				// the fade.
				SceneTransit.SetAllCollider(root, false);
			}
			SoundPlayer.playSoundSE ((short)SoundDefine.SE.SYS_SE_DECIDE, true, false, false);
			SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("shop_menu", ConstManager.FADE_INOUT_SPD);
		}
		
		public void OnItemButtonClicked(GameObject item)
		{
			Debug.Log("OnItemButtonClicked["+item.name+"]");
			
			UserStoneApiBroker userstone_broker = GameObject.Find("User Api Stone").GetComponent<UserStoneApiBroker>();
			ItemShopButton itemshop_button = item.GetComponent<ItemShopButton>();
			
			// A balance equal to the price is enough: 100 stones can buy a 100-stone item.
			if (userstone_broker.userStoneTableEntity.StoneNum < itemshop_button.price)
			{
				PopupYNMenu popup = PopupYNMenu.createInstance();
				popup.SetPriority(10);
				
				popup.setBodyText("購入に必要な異空石が足りません。\n異空石を購入しますか？");
				popup.setCallBack("OnBuyStoneYesSelected", "OnBuyStoneNoSelected", this.gameObject);
				popup.callBackClose.set(this.gameObject, "OnBuyStoneNoSelected");
				popup.transform.parent = GameObject.Find("UI Root").transform;
				popup.transform.localScale = new Vector3(1, 1, 1);
				// OnBuyStoneNoSelected destroys the popup by this name.
				popup.name = "BuyStoneConfirm";
				
				popup.open();
				return;
			}
			
			this.buyItemId = itemshop_button.itemId;
			this.buyShopId = itemshop_button.shopId;
			this.buyItemAmount = itemshop_button.amount;
			this.buyPrice = itemshop_button.price;
			PopupYNMenu popup_confirm = PopupYNMenu.createInstance();
			popup_confirm.SetPriority(10);
			
			popup_confirm.setBodyText(ItemIcon.getIconViewName(ItemIcon.Category.Ticket, itemshop_button.itemId) + itemshop_button.amount + "個を\n購入しますか？");
			popup_confirm.setCallBack("OnBuyConfirmYesSelected", "OnBuyConfirmNoSelected", this.gameObject);
			popup_confirm.callBackClose.set(this.gameObject, "OnBuyConfirmNoSelected");
			popup_confirm.transform.parent = GameObject.Find("UI Root").transform;
			popup_confirm.transform.localScale = new Vector3(1, 1, 1);
			// OnBuyConfirmYesSelected and OnBuyConfirmNoSelected destroy the popup by this name.
			popup_confirm.name = "BuyConfirm";
			
			popup_confirm.open();
			return;
		}
		
		public void OnBuyItemReceived()
		{
			UserStoneTableEntity userStone = GameObject.Find("User Api Stone").GetComponent<UserStoneApiBroker>().userStoneTableEntity;
			// The balance is reduced locally by the stored price; for example, 300 stones and a
			// price of 100 leave 200 shown in the header.
			userStone.StoneNum -= this.buyPrice;
			HeaderConfig header_conf =GameObject.Find("MainHeader").GetComponent<HeaderConfig>();
			header_conf.SetParameter(userStone);
			
			PopupOkMenu popup = PopupOkMenu.createInstance();
			popup.SetPriority(20);
			
			popup.setBodyText(ItemIcon.getIconViewName(ItemIcon.Category.Ticket, this.buyItemId) + buyItemAmount + "個を\n購入しました。\n※プレゼントボックスへお送りしました。");
			popup.transform.parent = GameObject.Find("UI Root").transform;
			popup.transform.localScale = new Vector3(1, 1, 1);
			popup.open();
		}
		
		public void OnBuyStoneYesSelected()
		{
			// Hands "shop_item" to SceneTransit before fading to the stone shop scene.
			SceneTransit.SetNextTransit("shop_item");
			SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("shop_stone", ConstManager.FADE_INOUT_SPD);
		}
		
		public void OnBuyStoneNoSelected()
		{
			GameObject.Destroy(GameObject.Find("BuyStoneConfirm"));
		}
		
		public void OnBuyConfirmYesSelected()
		{
			// The confirm popup is removed before the request, so its Yes button cannot be pressed
			// again.
			GameObject.Destroy(GameObject.Find("BuyConfirm"));
			
			ShopApiBroker broker = gameObject.AddComponent<ShopApiBroker>();
			Sugoroku.Api.Shop.IShopBuyStrategy strategy = gameObject.AddComponent<ShopBuyStrategy>();
			
			// Only buyShopId is sent; the other stored fields are used afterwards for the local
			// deduction and the receipt text.
			broker.RequestShopBuy(this.buyShopId, strategy);
			return;
		}
		
		public void OnBuyConfirmNoSelected()
		{
			GameObject.Destroy(GameObject.Find("BuyConfirm"));
		}
	}
}
