using UnityEngine;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Growing.Widget{
	/// <summary>
	/// Current hp label.
	/// </summary>
	public class CurrentHpLabel : MonoBehaviour {

		// Use this for initialization
		void Start () {
				// Get card application context
				CardApplicationContext cardApplicationContext	= GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
				// Initialize card application service
				CardApplicationService cardApplicationService	= new CardApplicationService(cardApplicationContext.MasterCardDictionary);
				// Get card growing context
				CardGrowingContext cardGrowingContext			= GameObject.Find("Card Application Context").GetComponent<CardGrowingContext>();
				// Get base Card
				UserCardTableEntity baseCard					= cardGrowingContext.BaseCard;
				// Get base card hp.
				UILabel currentHpLabel							= base.gameObject.GetComponent<UILabel>();
				// Shows the HP before fusion. "#,0" adds culture group separators and no decimals,
				// e.g. 12345 becomes "12,345".
				currentHpLabel.text 							= cardApplicationService.GetCurrentHp(baseCard).ToString("#,0");
				Debug.Log("Current hp --> " + currentHpLabel.text);
				}

		// Update is called once per frame
		void Update () {

				}
		}
}
