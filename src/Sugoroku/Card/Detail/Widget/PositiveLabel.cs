/*
 * Sets the confirm button's caption once, at Start, from the current card service. It reads 戻る
 * only in EVOLUTION when the status is not COMMITMENT, and OK in every other case. That matches
 * PositiveButton, which destroys the panel in the first case and continues the evolution on
 * COMMITMENT. Later status changes are not reflected.
 */
using UnityEngine;

namespace Sugoroku.Card.Detail.Widget
{
	public class PositiveLabel : MonoBehaviour
	{
		// Use this for initialization
		void Start ()
		{
			UILabel label = this.gameObject.GetComponent <UILabel> ();
			CardApplicationController controller =
				GameObject.Find ("Card Application Controller").GetComponent <CardApplicationController> ();
			if (controller.CurrentCardService == CardServices.GROWING || controller.CurrentCardService == CardServices.CHARA) {
				label.text = "OK";
			} else {
				if (controller.CurrentCardService == CardServices.EVOLUTION) {
					var cardEvoController = controller.GetComponent<Sugoroku.Card.Evolution.CardEvolutionController>();
					if( cardEvoController.CurrentCardEvolutionStatuses == Sugoroku.Card.Evolution.CardEvolutionStatuses.COMMITMENT) {
						label.text = "OK";
					}
					else {
						label.text = "戻る";
					}
				}
				else {
					label.text = "OK";
				}
			}
		}
	
		// Update is called once per frame
		void Update ()
		{
		}
	}
}
