/*
 * Fills the stone shop grid with one buy button per product. Start looks up the shop controller,
 * initializes the GoogleIAB plugin and asks the controller for the purchase list. SetStones builds
 * the buttons from the product entities, lays them out and refreshes the grid collider. Update
 * keeps toggling that collider while no popup menu is open.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sugoroku.Shop.Stone.Widget
{
    public class StoneGrid : MonoBehaviour
    {
        private void Start()
        {

			ShopStoneController shopStoneController = GameObject.Find("Shop Stone Controller").GetComponent<ShopStoneController>();


			GoogleIAB.init("YOUR_GOOGLE_PLAY_LICENSE_KEY");
			shopStoneController.RequestPurchaseList();
        
        }
        
        private void Update () {

			//  ポップアップメニューが出ていない場合、マウス押下で強制的に当たり判定を殺し、再設定することでbuttonのカラーリングの状態を復元する
			if(ShopStoneController.popupMenu == null) {
				// Runs every frame while no popup is open, so the collider is switched off and on
				// again each frame.
				BoxCollider boxCol = GameObject.Find("Stone Grid").GetComponent<BoxCollider>();

				if(boxCol != null) {
					boxCol.enabled = false;
					boxCol.enabled = true;
				}  // end of if()
			}  // end of if()

		}


        /// <summary>
        /// Instantiates a Buy Button prefab under the grid for each product, fills its labels and
        /// BuyButton data, then repositions the grid and toggles its collider so the new buttons
        /// take effect.
        /// </summary>
        public void SetStones(IDictionary<int, Api.Db.Master.PurchaseProductTableEntity> purchaseProductDictionary)
        {
            //グリッドの取得
			UIGrid grid = GameObject.Find("Stone Grid").GetComponent<UIGrid>();

			grid.Reposition();


            //通貨フォーマットを作成
            System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("ja-JP");

			foreach (var product in purchaseProductDictionary.Values) {
				//商品ボタンの生成
				GameObject buyButton = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Shop/Stone/Buy Button"));

				//商品ボタンの名前設定
				buyButton.name = "Buy Button" + (product.StonePaid + product.StoneFree);

				//商品ボタンの親設定
				buyButton.transform.parent = grid.transform;

				//商品ボタンのspriteサイズ設定
				buyButton.transform.localScale = new Vector3(1f, 1f, 1f);

				//ラベル取得
				UILabel unitLabel = buyButton.gameObject.transform.FindChild("Item Panel/Unit Label").GetComponent<UILabel>();

				// With 100 paid and 20 free stones the unit label becomes " 個(100個 + おまけ20個)";
				// when no stones are free the prefab's label text is left unchanged.
				if(product.StoneFree != 0) {
					unitLabel.text = " 個(" + product.StonePaid + "個 + おまけ" + product.StoneFree + "個)";

				} // end of if()

				// Product IDs 12 to 16 inclusive turn on the camp_word sprite.
				if(product.ProductId >= 12 && product.ProductId <= 16) {

					UI2DSprite intro = buyButton.transform.Find("camp_word").GetComponent<UI2DSprite>();
					intro.enabled = true;

				} // end of if()

				//数量部分の設定
				UILabel valueLabel = GameObject.Find(buyButton.name + "/Item Panel/Value Label").GetComponent<UILabel>();
				// Shows the total, for example 120 for 100 paid plus 20 free; this total also
				// forms the button name used in the lookup above.
				valueLabel.text = (product.StonePaid + product.StoneFree).ToString();

				//値段部分の設定
				UILabel priceLabel = GameObject.Find(buyButton.name + "/Price Panel/Value Label").GetComponent<UILabel>();


				// The "#,0" format uses no decimals and groups thousands with the current
				// culture's separator, so 1200 becomes "1,200" under a culture that uses commas.
				priceLabel.text = product.Price.ToString("#,0");


				//商品データ部分の設定
				BuyButton button = buyButton.GetComponent<BuyButton>();

				button.ProductIdApple = product.ProductIdApple;
				button.ProductIdGoogle = product.ProductIdGoogle;

				// Amount holds the total stones granted, paid plus free.
				button.Amount = product.StonePaid + product.StoneFree;

				button.Price = product.Price;

			}  // end of foreach()


			//ボタンをグリッドにセット
			grid.Reposition();

			//当たり判定再設定
			BoxCollider col = GameObject.Find ("Stone Grid").GetComponent<BoxCollider>();
			if(col != null) {
				col.enabled = false;
				col.enabled = true;
			}  // end of if()


			UIAnchor anchor = this.gameObject.GetComponent<UIAnchor>();
			if(anchor != null) {
				anchor.runOnlyOnce = true;
			}  // end of if()
		}  // end of SetStones()
    }  // end of class
}  // end of namespace
