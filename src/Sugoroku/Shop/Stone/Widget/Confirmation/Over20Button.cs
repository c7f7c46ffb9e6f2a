/*
 * Destroys the age popup, records the over-20 band (3) and goes straight to RequestProductData, so
 * no parental-consent popup appears and StartPurchase applies no monthly cap.
 */
using System;
using UnityEngine;

namespace Sugoroku.Shop.Stone.Widget.Confirmation
{
	public class Over20Button : MonoBehaviour
	{
		private void Start ()
		{
		}

		private void Update ()
		{
		}

		public void OnClick ()
		{
			Debug.Log ("Clicked --> " + base.gameObject.name);

			GameObject popup = GameObject.Find ("PopupAgeVerification");
			UnityEngine.Object.Destroy (popup);

			ShopStoneController.AgeVerification = ShopStoneService.AGE_VERIFICATION_OVER_20;
			ShopStoneController shopStoneController = GameObject.Find ("Shop Stone Controller").GetComponent<ShopStoneController>();
			shopStoneController.RequestProductData ();	
		}			
	}
}
