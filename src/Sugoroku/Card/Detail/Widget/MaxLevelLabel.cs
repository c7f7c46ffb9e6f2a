/*
 * Shows a card's maximum level on the attached UILabel. Both overloads build a card service over
 * the master card dictionary of the "Card Application Context" object and ask it for the max
 * level.
 */
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
using UnityEngine;
namespace Sugoroku.Card.Detail.Widget
{
    public class MaxLevelLabel : MonoBehaviour
    {
		// Use this for initialization
		void Start () {
		}

        // Update is called once per frame
        void Update () {
        }

        public void SetMaxLevel(UserCardTableEntity userCard) {
            GameObject			gameObject = GameObject.Find("Card Application Context");
            var 				context    = gameObject.GetComponent<CardApplicationContext>();
            var 				service    = new CardApplicationService(context.MasterCardDictionary);
            var 				maxLevel   = service.GetMaxLevel(userCard);
            var 				label      = this.gameObject.GetComponent<UILabel>();

            // Plain ToString, with no thousands grouping, unlike the exp labels.
            label.text = maxLevel.ToString();
            Debug.Log("Max level --> " + label.text);
        }

        public void SetMaxLevel(MasterCardTableEntity masterCard) {
            GameObject			gameObject = GameObject.Find("Card Application Context");
            var 				context    = gameObject.GetComponent<CardApplicationContext>();
            var 				service    = new CardApplicationService(context.MasterCardDictionary);
            // The master-card overload gets the maximum from the same service, so owned and master
            // views use the same rules.
            var 				maxLevel   = service.GetMaxLevel(masterCard);
			var					label      = this.gameObject.GetComponent<UILabel>();

            label.text = maxLevel.ToString();
            Debug.Log("Max level --> " + label.text);
        }
    }
}
