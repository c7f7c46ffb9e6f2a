/*
 * Sets the attached UILabel to the Japanese title of the card service currently selected on the
 * Card Application Controller. A service with no matching case leaves the label empty.
 */
using UnityEngine;

using Sugoroku.Card;
namespace Sugoroku.Card.Widget
{
    public class CardServiceLabel : MonoBehaviour
    {
        void Start()
        {
            string serviceName = string.Empty;

            CardApplicationController cardController = GameObject.Find("Card Application Controller").GetComponent<CardApplicationController>();

            // CurrentCardService is read once, in Start, so changing the service later does not
            // update the label.
            switch (cardController.CurrentCardService)
            {
                case CardServices.GROWING:
                    serviceName = "強化合成";
                    break;
                case CardServices.EVOLUTION:
                    serviceName = "進化合成";
                    break;
                case CardServices.FORMATION:
                    serviceName = "パーティー編成";
                    break;
                case CardServices.CHARA:
                    serviceName = "キャラ一覧/売却";
                    break;
                case CardServices.MATERIAL:
                    serviceName = "進化素材一覧/売却";
                    break;
            }

            UILabel uilabel = this.gameObject.GetComponent<UILabel>();
            uilabel.text = serviceName;
        }

        void Update()
        {

        }
    }
}
