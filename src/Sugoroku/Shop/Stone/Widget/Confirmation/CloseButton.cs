/*
 * Dismisses the age popup by destroying the object named PopupAgeVerification, without setting an
 * age band or starting a purchase.
 */
using System;
using UnityEngine;

namespace Sugoroku.Shop.Stone.Widget.Confirmation
{
	public class CloseButton : MonoBehaviour
	{
		private void Start()
		{
		}

		private void Update()
		{
		}

		public void OnClick ()
		{
			Debug.Log ("Clicked --> " + base.gameObject.name);

			GameObject popup = GameObject.Find ("PopupAgeVerification");
			UnityEngine.Object.Destroy (popup);
		}
	}
}
