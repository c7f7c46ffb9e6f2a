/*
 * Writes a card's experience into the attached UILabel, taken from the card service's relative
 * current-exp calculation. An owned card whose level is at or above its service-computed max shows
 * "MAX" instead. A master card always shows 0.
 */
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
using UnityEngine;
namespace Sugoroku.Card.Detail.Widget
{
	public class CurrentExpLabel : MonoBehaviour
	{
		// Use this for initialization
		void Start () {}
		// Update is called once per frame
		void Update () {}
		public void SetCurrentExp(UserCardTableEntity userCard)
		{
			GameObject gameObject = GameObject.Find("Card Application Context");
			var context = gameObject.GetComponent<CardApplicationContext>();

			var service = new CardApplicationService(context.MasterCardDictionary);
			UILabel label = this.gameObject.GetComponent<UILabel>();
			uint maxLevel = service.GetMaxLevel(userCard);
			// The test is >=, so any level at or past the maximum shows "MAX" without computing
			// experience.
			if (userCard.Level >= maxLevel) {
				label.text = "MAX";
            }
            else {
				long num = service.CalculateRelativeCurrentExp(userCard);
				// "#,0" adds thousands separators, for example 12345 becomes "12,345".
				label.text = num.ToString("#,0");
			}
			Debug.Log("Current exp --> " + label.text);
		}

        public void SetCurrentExp(MasterCardTableEntity masterCard)
		{
			var num = 0L;
            var label = this.gameObject.GetComponent<UILabel>();

			label.text = num.ToString("#,0");
			Debug.Log("Current exp --> " + label.text);
		}
	}
}
