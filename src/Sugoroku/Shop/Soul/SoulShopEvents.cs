/*
 * Handles input in the soul shop. The back button, or Escape on Android, blocks all UI colliders
 * and fades to shop_menu, and isBacked keeps that to once. A soul button click shows a shortage
 * notice when the user's Ring is below the price, otherwise a yes/no exchange popup. Yes sends a
 * buy request through ShopApiBroker and ShopBuyStrategy components added to this object.
 * OnBuyItemReceived takes the price off Ring locally, refreshes the header and reports the
 * exchange.
 */
using Sugoroku.Api;
using Sugoroku.Api.Data;
using Sugoroku.Api.Db.Master;
using UnityEngine;

namespace Sugoroku.Shop.Soul {
    public class SoulShopEvents : MonoBehaviour {

        /// <summary>
        /// Nonzero while a notice or confirm popup from a click is open; it blocks further clicks,
        /// and every close path sets it back to 0.
        /// </summary>
        private int buyShopId;
        private int buyType;
        private int buyValue1;
        private int buyValue2;
        private int buyItemAmount;
        private int buyPrice;

        private bool isBacked;

        // Use this for initialization
        void Start () {
            buyShopId = 0;
            isBacked = false;
        }
	
        // Update is called once per frame
        void Update () {
            // Escape is read only on Android, and only before the first back action.
            if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape) && !isBacked) {
                OnBackButtonClicked();
            }
        }

        public void OnBackButtonClicked() {
            isBacked = true;
            var root = GameObject.Find("UI Root");
            if (root != null) {
                SceneTransit.SetAllCollider(root, false);
            }

            SoundPlayer.playSoundSE(SoundDefine.SE.SE_GAME_SELECT, true);
            // フェードアウト開始
            FadeManager.Instance.LoadLevel("shop_menu", ConstManager.FADE_INOUT_SPD);

        }

        public void OnSoulButtonClicked(GameObject item) {
            // Ignores clicks while an earlier click's popup is open; a shop id of 0 or below never
            // sets this guard.
            if (buyShopId > 0) return;

            Debug.Log("OnSoulButtonClicked[" + item.name + "]");

            var context = GameObject.Find("User Api Broker").GetComponent<UserApiBroker>();

            var sender = item.GetComponent<Widget.SoulShopButton>();
            buyShopId = sender.shopId;
            // buyShopId is set before this check, so the shortage notice also blocks clicks until
            // OnNoticeClicked clears it.
            if (context.userStatusTableEntity.Ring < sender.price) {
                
                var popup = PopupOkMenu.createInstance();
                popup.SetPriority(10);
                popup.setBodyText("購入に必要なソウルが足りません。");
                popup.setCallBack("OnNoticeClicked", this.gameObject);
                popup.callBackClose.set(this.gameObject, "OnNoticeClicked");
                popup.transform.parent = GameObject.Find("UI Root").transform;
                popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                popup.name = "SoulNotice";
                popup.open();
            }
            else {
                // These stay set after the popup closes so OnBuyItemReceived can still name the
                // product and subtract the price.
                buyType = sender.type;
                buyValue1 = sender.value1;
                buyValue2 = sender.value2;
                buyPrice = sender.price;

                var popup = PopupYNMenu.createInstance();
                popup.SetPriority(10);
                popup.setBodyText(GetProductName(buyType, buyValue1, buyValue2) + "を\n交換しますか？");
                popup.setCallBack("OnBuyConfirmYesSelected", "OnBuyConfirmNoSelected", gameObject);
                popup.callBackClose.set(this.gameObject, "OnBuyConfirmNoSelected");
                popup.transform.parent = GameObject.Find("UI Root").transform;
                popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                popup.name = "BuyConfirm";
                popup.open();
            }
        }

        public void OnBuyItemReceived() {
            var data = GameObject.Find("User Api Broker").GetComponent<UserApiBroker>().userStatusTableEntity;
            // Ring is lowered by the stored buyPrice, not by any value from the response.
            data.Ring -= buyPrice;

            var header = GameObject.Find("MainHeader").GetComponent<HeaderConfig>();
            header.SetParameter(data);

            var popup = PopupOkMenu.createInstance();
            popup.SetPriority(20);
            popup.setBodyText(GetProductName(buyType, buyValue1, buyValue2) + "を\n交換しました。\n※プレゼントボックスへお送りしました。");
            popup.transform.parent = GameObject.Find("UI Root").transform;
            popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            popup.open();
        }

        public void OnNoticeClicked() {
            Destroy(GameObject.Find("SoulNotice"));
            buyShopId = 0;
        }

        public void OnBuyConfirmYesSelected() {
            Destroy(GameObject.Find("BuyConfirm"));

            var api = gameObject.AddComponent<ShopApiBroker>();
            Sugoroku.Api.Shop.IShopBuyStrategy response = gameObject.AddComponent<ShopBuyStrategy>();
            api.RequestShopBuy(buyShopId, response);
            // The guard is cleared right after sending, so clicks are accepted again while the
            // request is pending.
            buyShopId = 0;
        }

        public void OnBuyConfirmNoSelected() {
            Destroy(GameObject.Find("BuyConfirm"));
            buyShopId = 0;
        }

        private string GetProductName(int type, int value1, int value2) {
            // type picks the category. Type 5 uses value1 as the ticket kind and value2 as the
            // count, and the others use value1 as the count; e.g. type 2 with value1 100 gives the
            // Medal name followed by 100枚. Unknown types return null, so the popup text starts
            // with just the suffix.
            switch (type) {
            case 1:      // カード
                return ItemIcon.getIconViewName(ItemIcon.Category.Card, value1) + "1枚";
            case 2:      // コイン
                return ItemIcon.getIconViewName(ItemIcon.Category.Medal, 0) + value1 + "枚";
            case 3:      // ソウル
                return ItemIcon.getIconViewName(ItemIcon.Category.Soul, 0) + value1 + "個";
            case 4:     // ストーン
                return ItemIcon.getIconViewName(ItemIcon.Category.Stone, 0) + value1 + "個";
            case 5:    // チケット
                return ItemIcon.getIconViewName(ItemIcon.Category.Ticket, value1) + value2 + "個";
            case 6:     // フレンドポイント
                return ItemIcon.getIconViewName(ItemIcon.Category.FrientPt, 0) + value1 + "個";
            default:
                break;
            }
            return null;
        }
	}
}
