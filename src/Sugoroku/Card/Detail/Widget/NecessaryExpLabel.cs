/*
 * Writes a card's value from CalculateRelativeNecessaryExp to the attached UILabel with thousands
 * grouping. Owned cards at or above their service-computed max level show "MAX" instead. Master
 * cards always get the computed value, with no max-level check.
 */
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
using UnityEngine;
namespace Sugoroku.Card.Detail.Widget
{
	public class NecessaryExpLabel : MonoBehaviour
	{
		// Use this for initialization
		void Start () {}
		// Update is called once per frame
		void Update () {}

		public void SetNecessaryExp(UserCardTableEntity userCard)
		{
			GameObject gameObject = GameObject.Find("Card Application Context");
			var context = gameObject.GetComponent<CardApplicationContext>();

			var service = new CardApplicationService(context.MasterCardDictionary);
			UILabel label = this.gameObject.GetComponent<UILabel>();
			uint maxLevel = service.GetMaxLevel(userCard);
			// The test is >=, so any level at or beyond the maximum shows "MAX" without calling
			// the calculation.
			if (userCard.Level >= maxLevel) {
				label.text = "MAX";
			}
			else {
				long num = service.CalculateRelativeNecessaryExp(userCard);
				// "#,0" groups digits, for example 1500 becomes "1,500".
				label.text = num.ToString("#,0");
			}
			Debug.Log("Necessary exp --> " + label.text);
		}

        public void SetNecessaryExp(MasterCardTableEntity masterCard)
		{
			GameObject gameObject = GameObject.Find("Card Application Context");
			var context = gameObject.GetComponent<CardApplicationContext>();

			var service = new CardApplicationService(context.MasterCardDictionary);
			// No max-level check is made here; the service's master-card calculation is always
			// shown.
			long num = service.CalculateRelativeNecessaryExp(masterCard);

            UILabel label = this.gameObject.GetComponent<UILabel>();
			label.text = num.ToString("#,0");
			Debug.Log("Necessary exp --> " + label.text);
		}
	}
}
