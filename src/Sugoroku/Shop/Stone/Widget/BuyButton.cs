/*
 * Starts a stone purchase from a shop button: it locks input, copies its product data into
 * ShopStoneController's statics, then either goes straight to RequestProductData or opens the age
 * popup.
 */
using UnityEngine;

namespace Sugoroku.Shop.Stone.Widget
{
	public class BuyButton : MonoBehaviour
	{
		private void Start ()
		{
		}

		private void Update ()
		{
		}

		public string ProductIdApple { get; set; }

		public string ProductIdGoogle { get; set; }

		public uint Amount { get; set; }

		public uint Price { get; set; }

		private void OnClick ()
		{
			Debug.Log ("Clicked --> " + base.gameObject.name);

			FooterConfig.IsEnableTouch = false;
			GameObject uiroot = GameObject.Find ("UI Root");
			if (uiroot != null)
			{
				SceneTransit.SetAllCollider (uiroot, false);
			}

			// On a platform that is neither iPhone nor Android, ProductId keeps whatever value it
			// had before.
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				ShopStoneController.ProductId = ProductIdApple;
			}

			if (Application.platform == RuntimePlatform.Android) {
				ShopStoneController.ProductId = ProductIdGoogle;
			}

			ShopStoneController.Amount = Amount;
			ShopStoneController.Price = Price;

			UserStoneApiBroker userStoneApiBroker = GameObject.Find ("User Api Stone").GetComponent<UserStoneApiBroker> ();
			Sugoroku.Api.Db.User.UserStoneTableEntity stone = userStoneApiBroker.userStoneTableEntity;

			Debug.Log ("Age verification --> " + stone.AgeVerification);

			// Only a saved band of 3 skips the age popup and is copied into the static; any other
			// value leaves the choice to the popup buttons, which set the band themselves.
			if (stone.AgeVerification == ShopStoneService.AGE_VERIFICATION_OVER_20) {

				ShopStoneController.AgeVerification = stone.AgeVerification;
				ShopStoneController shopStoneController = GameObject.Find ("Shop Stone Controller").GetComponent<ShopStoneController>();
				shopStoneController.RequestProductData ();

			} else {
				ShopStoneController shopStoneController = GameObject.Find ("Shop Stone Controller").GetComponent<ShopStoneController>();
				shopStoneController.ShowAgeVerification ();
			}
		}			
	}
}
