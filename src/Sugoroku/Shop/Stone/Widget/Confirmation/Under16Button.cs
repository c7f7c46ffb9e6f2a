/*
 * Destroys the age popup, records the under-16 band (1) and shows the parental-consent popup,
 * whose button leads to RequestProductData, where StartPurchase caps the monthly total at 5000.
 */
using System;
using UnityEngine;

namespace Sugoroku.Shop.Stone.Widget.Confirmation
{
	public class Under16Button : MonoBehaviour
	{
		private void Start ()
		{
		}

		private void Update ()
		{
		}

		public void OnClick()
		{
			Debug.Log ("Clicked --> " + base.gameObject.name);

			GameObject popup = GameObject.Find ("PopupAgeVerification");
			UnityEngine.Object.Destroy (popup);

			ShopStoneController.AgeVerification = ShopStoneService.AGE_VERIFICATION_UNDER_16;
			ShopStoneController shopStoneController = GameObject.Find ("Shop Stone Controller").GetComponent<ShopStoneController>();
			shopStoneController.ShowParentalConsentCaution ();		
		}			
	}
}
