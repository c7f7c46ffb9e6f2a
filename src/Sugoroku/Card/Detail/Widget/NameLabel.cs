/*
 * Shows a card's name on the attached UILabel. Owned cards get it from the card service; master
 * cards use their Name field directly.
 */
using UnityEngine;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
namespace Sugoroku.Card.Detail.Widget
{
    public class NameLabel : MonoBehaviour
    {
        // Use this for initialization
		void Start () {
		}

        // Update is called once per frame
        void Update () {
        }

        public void SetName(UserCardTableEntity userCard) {
            GameObject	gameObject 		= GameObject.Find("Card Application Context");
            var 		context    		= gameObject.GetComponent<CardApplicationContext>();
            var 		service    		= new CardApplicationService(context.MasterCardDictionary);
            // Owned cards hold only ids, so the name is resolved through the master card
            // dictionary behind the service.
            var 		name       		= service.GetName(userCard);
            var 		label      		= this.GetComponent<UILabel>();

            label.text = name;
            Debug.Log("Name --> " + label.text);
        }

        public void SetName(MasterCardTableEntity masterCard) {
            // No scene lookup is needed, because the master entity already carries its name.
            var name = masterCard.Name;
            var label = this.GetComponent<UILabel>();

            label.text = name;

			Debug.Log("Name --> " + label.text);
        }
    }
}
