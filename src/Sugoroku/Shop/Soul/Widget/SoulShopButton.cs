/*
 * A shop row that fills its icon and labels in Start from fields ItemGrid sets, and on click
 * forwards itself to OnSoulButtonClicked on the SoulStoreEvents object.
 */
using Sugoroku.Api;
using Sugoroku.Api.Shop;
using UnityEngine;

namespace Sugoroku.Shop.Soul.Widget {
    public class SoulShopButton : MonoBehaviour {

        public int shopId;
        public int type;
        public int value1;
        public int value2;
        public int price;

        // Use this for initialization
        void Start () {
            var icon = gameObject.transform.Find("ItemIcon").GetComponent<ItemIcon>();
            var name = gameObject.transform.Find("Name").GetComponent<UILabel>();
            var amount = gameObject.transform.Find("Amount").GetComponent<UILabel>();

            // type picks icon and name. Types 1 and 5 pass value1 as the item id, and type 5 shows
            // value2 as the amount where the others show value1. An unknown type leaves icon, name
            // and amount as the prefab has them.
            switch (type) {
            case 1:      // カード
                icon.changeIcon(ItemIcon.Category.Card, value1);
                name.text = ItemIcon.getIconViewName(ItemIcon.Category.Card, value1);
                amount.text = "1枚";

                break;
            case 2:      // コイン
                icon.changeIcon(ItemIcon.Category.Medal, 0);
                name.text = ItemIcon.getIconViewName(ItemIcon.Category.Medal, 0);
                // "#,0" groups thousands by the current culture's separator, e.g. 12000 becomes
                // 12,000 where the separator is a comma.
                amount.text = value1.ToString("#,0") + "枚";

                break;
            case 3:      // ソウル
                icon.changeIcon(ItemIcon.Category.Soul, 0);
                name.text = ItemIcon.getIconViewName(ItemIcon.Category.Soul, 0);
                amount.text = value1.ToString("#,0") + "個";

                break;
            case 4:     // ストーン
                icon.changeIcon(ItemIcon.Category.Stone, 0);
                name.text = ItemIcon.getIconViewName(ItemIcon.Category.Stone, 0);
                amount.text = value1.ToString("#,0") + "個";

                break;
            case 5:    // チケット
                icon.changeIcon(ItemIcon.Category.Ticket, value1);
                name.text = ItemIcon.getIconViewName(ItemIcon.Category.Ticket, value1);
                amount.text = value2.ToString("#,0") + "個";

                break;
            case 6:     // フレンドポイント
                icon.changeIcon(ItemIcon.Category.FrientPt, 0);
                name.text = ItemIcon.getIconViewName(ItemIcon.Category.FrientPt, 0);
                amount.text = value1.ToString("#,0") + "個";
                break;
            default:
                break;
            }

            var cost = gameObject.transform.Find("Price").GetComponent<UILabel>();
            // The price shows as, e.g., x1,500個 for a price of 1500.
            cost.text = "x" + price.ToString("#,0") + "個";
        }
	
        // Update is called once per frame
        void Update () {
            
        }

        void OnClick() {
            SoundPlayer.playSoundSE(SoundDefine.SE.SE_GAME_SELECT, true);
            // Needs an active object named SoulStoreEvents; the row itself is passed, and the
            // handler reads shopId, type, values and price from it.
            GameObject.Find("SoulStoreEvents").SendMessage("OnSoulButtonClicked", this.gameObject);
        }

        public static GameObject createInstance() {

            // The row is parented under the Item Grid path with unit local scale; its position is
            // left to the caller.
            GameObject instance = MyUtils.loadResourcePrefab("Shop/Soul/SoulShopButton", "Prefab");
            instance.transform.parent = GameObject.Find("UI Root/Item Scroll View/Item Grid").transform;
            instance.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            return instance;
        }
    }
}
