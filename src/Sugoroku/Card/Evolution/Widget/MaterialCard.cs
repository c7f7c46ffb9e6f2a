using UnityEngine;

namespace Sugoroku.Card.Evolution.Widget
{
		/// <summary>
		/// One evolution material slot ("Material Card PanelN"): the widgets MaterialPartPanel fills,
		/// linked in the scene. The sprite shows the material, the labels how many the evolution
		/// needs and how many the user has.
		/// </summary>
		public class MaterialCard : MonoBehaviour
		{
				public UI2DSprite CardSprite;
				public UILabel NecessaryLabel;
				public UILabel CurrentLabel;
		}
}
