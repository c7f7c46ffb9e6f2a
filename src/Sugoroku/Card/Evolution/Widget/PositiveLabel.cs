/*
 * Sets the attached UILabel's text to the evolve caption when the object starts.
 */
using UnityEngine;

namespace Sugoroku.Card.Evolution.Widget
{
		public class PositiveLabel : MonoBehaviour
		{
		
				void Start ()
				{
						UILabel label = this.gameObject.GetComponent<UILabel> ();
						label.text = "進化させる";
				}
		
				void Update ()
				{
		
				}
		}
}
