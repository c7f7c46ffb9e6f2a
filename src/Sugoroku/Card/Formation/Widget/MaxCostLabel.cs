/*
 * Shows the player's maximum cost from the User Api Broker's userStatusTableEntity in this
 * object's UILabel. The value is read once in Start and is not refreshed afterward.
 */
using UnityEngine;

namespace Sugoroku.Card.Formation.Widget
{
    public class MaxCostLabel : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            UserApiBroker userApiBroker = GameObject.Find("User Api Broker").GetComponent<UserApiBroker>();

            int costMax = userApiBroker.userStatusTableEntity.CostMax;
            UILabel label = this.gameObject.GetComponent<UILabel>();
            label.text = costMax.ToString();
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
