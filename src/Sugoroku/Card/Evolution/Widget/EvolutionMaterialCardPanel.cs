using UnityEngine;

namespace Sugoroku.Card.Evolution.Widget
{
		/// <summary>
		/// The card sprite of an evolution material slot. MaterialPartPanel gives it the material's
		/// card id; a tap shows that card's detail.
		/// </summary>
		public class EvolutionMaterialCardPanel : MonoBehaviour
		{
				public int CardId { get; set; }

				void OnClick ()
				{
						Debug.Log ("Clicked --> " + this.gameObject.name);

						CardApplicationController controller = GameObject.Find ("Card Application Controller").GetComponent<CardApplicationController> ();
						// 詳細表示中は押せない
						if (controller.isViewButtonLock) {
								return;
						}
						CardApplicationContext context = GameObject.Find ("Card Application Context").GetComponent<CardApplicationContext> ();
						controller.LoadCardDetail (context.GetMasterCardWithSkillIdList (this.CardId));
				}
		}
}
