/*
 * A single row of the shop list. createInstance loads the prefab and parents it under the item
 * grid. The caller then fills the public fields, and Start copies them into the icon and labels
 * once, so the fields must be set before that first frame. A click plays a sound and sends this
 * GameObject to ItemStoreEvents through OnItemButtonClicked.
 */
using UnityEngine;

namespace Sugoroku.Shop.Item.Widget {
	public class ItemShopButton: MonoBehaviour {
		public int shopId;	// ショップID
		public int itemId;	// アイテムID
		public int amount;	// 購入数量
		public int count;	// 所有数量
		public int price;	// 購入に必要なチケット数

	    public ItemShopButton() {
	    }

		void Start() {
			// Icon
			ItemIcon icon = gameObject.transform.Find("ItemIcon").GetComponent<ItemIcon>();
			icon.changeIcon(ItemIcon.Category.Ticket, itemId);

			// Name
			UILabel lbName = gameObject.transform.Find("Name").GetComponent<UILabel>();
			lbName.text = ItemIcon.getIconViewName(ItemIcon.Category.Ticket, itemId);

			// Amount
			UILabel lbAmount = gameObject.transform.Find("Amount").GetComponent<UILabel>();
			lbAmount.text = amount.ToString() + "個";

			// Price
			UILabel lbPrice = gameObject.transform.Find("Price").GetComponent<UILabel>();
			// The "#,0" format groups thousands, so a price of 12000 shows as "x12,000個".
			lbPrice.text = "x" + price.ToString("#,0") + "個";

			// Count
			UILabel lbCount = gameObject.transform.Find("Count").GetComponent<UILabel>();
			lbCount.text = count.ToString() + "個";
		}
		
		void Update () {
		}
		
		void OnClick() {
			// 押下音
			SoundPlayer.playSoundSE(SoundDefine.SE.OK, true, false, false);
			// 親へメッセージを送る
			GameObject.Find("ItemStoreEvents").SendMessage("OnItemButtonClicked", gameObject);
		}
		
		public static GameObject createInstance() {
			// prefabの複製
			GameObject obj = MyUtils.loadResourcePrefab("Shop/Item/ItemShopButton", "Prefab");
			
			// 親変更
			obj.transform.parent = GameObject.Find("UI Root/Item Scroll View/Item Grid").transform;
			
			// 座標リセット
			obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

			return obj;
		}
	}
}
