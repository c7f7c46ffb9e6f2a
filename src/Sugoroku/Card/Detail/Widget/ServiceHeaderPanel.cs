/*
 * At Start, when the card service is GROWING, hides the header's Back Button and disables this
 * object's UIPanel. For every other service the header stays as it is, and since this runs once,
 * later service changes have no effect.
 */
using UnityEngine;

namespace Sugoroku.Card.Detail.Widget
{
	public class ServiceHeaderPanel : MonoBehaviour
	{
		// Use this for initialization
		void Start ()
		{
			CardApplicationController controller =
				GameObject.Find ("Card Application Controller").GetComponent <CardApplicationController> ();
			if (controller.CurrentCardService == CardServices.GROWING) {
				UIButton button = GameObject.Find ("Card Detail Panel/Service Header Panel/Back Button").GetComponent <UIButton > ();
				button.gameObject.SetActive (false);
				UIPanel panel = this.gameObject.GetComponent <UIPanel> ();
				panel.enabled = false;
			}
		}
		
		// Update is called once per frame
		void Update ()
		{
		}
	}
}
