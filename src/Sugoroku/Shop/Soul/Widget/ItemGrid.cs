/*
 * On Start, requests the soul shop list through components added to this object. When
 * OnShopSoulListReceived comes back, creates one SoulShopButton per entry in list order and stacks
 * them downward.
 */
using UnityEngine;

namespace Sugoroku.Shop.Soul.Widget {
    public class ItemGrid : MonoBehaviour {

        private const int ITEM_TOP = 0;

        // 項目の間隔
        private const int ITEM_HEIGHT = 120;

        // Use this for initialization
        void Start () {
            var api = gameObject.AddComponent<ShopApiBroker>();
            Sugoroku.Api.Shop.IShopSoulListStrategy response = gameObject.AddComponent<ShopSoulListStrategy>();
            api.RequestShopSoulList(response);
        }
	
        // Update is called once per frame
        void Update () {
            
        }

        public void OnShopSoulListReceived() {

            var strategy = gameObject.GetComponent<ShopSoulListStrategy>();

            // 下にオフセットしていく
            float offset = ITEM_TOP;
            foreach (var info in strategy.itemList) {

                var instance = SoulShopButton.createInstance();
                // Rows sit ITEM_HEIGHT apart going down from ITEM_TOP: 0, -120, -240 and so on.
                instance.transform.localPosition = new Vector3(0.0f, offset, 0.0f);
                // Each button object is named after its shop id.
                instance.name = info.shopId.ToString();

                var sender = instance.GetComponent<SoulShopButton>();
                // These fields are set before the button's Start runs, and Start reads them to
                // fill its labels.
                sender.shopId = info.shopId;
                sender.type = info.type;
                sender.value1 = info.value1;
                sender.value2 = info.value2;
                sender.price = info.price;
                
                offset -= ITEM_HEIGHT;
            }

            var boxCol = gameObject.GetComponent<BoxCollider>();
            boxCol.enabled = false;
            boxCol.enabled = true;

            var uiAnchor = gameObject.GetComponent<UIAnchor>();
            uiAnchor.runOnlyOnce = true;
        }
    }
}
