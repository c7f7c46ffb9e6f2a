/*
 * Builds the shop's item list in two requests. Start asks a broker for the purchasable items.
 * OnShopItemListReceived then asks for the items the user owns. OnUserItemListReceived reads both
 * strategy components back from this same GameObject and creates one button per shop row. The
 * strategy components must stay attached until that last step, because it finds them with
 * GetComponent.
 */
using UnityEngine;
using Sugoroku.Api.Shop;
using Sugoroku.Api.Item;

namespace Sugoroku.Shop.Item.Widget {
	public class ItemGrid: MonoBehaviour {
		const int ITEM_TOP = 0;	// リストの先頭座標
		const int ITEM_HEIGHT = 120;	// リスト項目の長さ

		public ItemGrid() {
		}
		
		void Start () {
			// 購入可能なアイテムの一覧取得
			ShopApiBroker broker = gameObject.AddComponent<ShopApiBroker>();
			IShopItemListStrategy strategy = gameObject.AddComponent<ShopItemListStrategy>();
			broker.RequestShopItemList(strategy);
		}

		void Update () {
		}

		/// <summary>
		/// シャップアイテムリスト取得時のコールバックメソッド
		/// </summary>
		public void OnShopItemListReceived() {
			// 所有アイテムを取得する
			ItemApiBroker broker = gameObject.AddComponent<ItemApiBroker>();
			IItemUListStrategy strategy = gameObject.AddComponent<ItemUListStrategy>();
			broker.RequestItemUList(strategy);
		}
		/// <summary>
		/// ユーザアイテムリスト取得時のコールバックメソッド
		/// </summary>
		public void OnUserItemListReceived() {
			// 購入可能なアイテム一覧
			ShopItemListStrategy list1 = gameObject.GetComponent<ShopItemListStrategy>();
			// 所有アイテム一覧
			ItemUListStrategy list2 = gameObject.GetComponent<ItemUListStrategy>();

			// リスト作成
			int y = ITEM_TOP;
			// Each row sits ITEM_HEIGHT below the previous one: the first at y=0, the second at
			// -120, the third at -240.
			foreach(ShopItemListStrategy.ITEM_INFO row1 in list1.itemList) {
				
				// アイテム項目
				GameObject obj = ItemShopButton.createInstance();
				obj.transform.localPosition = new Vector3(0.0f, (float)y, 0.0f);
				obj.transform.name = row1.shopId.ToString();

				ItemShopButton item = obj.GetComponent<ItemShopButton>();
				item.shopId = row1.shopId;
				item.itemId = row1.value1;
				item.amount = row1.value2;
				item.price = row1.price;
				item.count = 0;
				// The owned count stays 0 unless a user item's item_id equals this row's value1,
				// and the first match found is used.
				foreach(ItemUListStrategy.ITEM_INFO row2 in list2.itemList) {
					if(row2.item_id == row1.value1) {
						item.count = row2.num;
						break;
					}
				}
				y -= ITEM_HEIGHT;
			}
			// Colliderを再設定
			BoxCollider collider = gameObject.GetComponent<BoxCollider>();
			collider.enabled = false;
			collider.enabled = true;

			UIAnchor anchor = gameObject.GetComponent<UIAnchor>();
			// アイテム数によるスクロールバーの遅延防止
			anchor.runOnlyOnce = true;
		}
	}
}
