/*
 * Makes the back button behave exactly like the positive button, by finding that button in the
 * detail panel's button panel and calling its ExecutePositive on click.
 */
using UnityEngine;

namespace Sugoroku.Card.Detail.Widget
{
    public class BackButton : MonoBehaviour
    {
        public BackButton()
        {
        }

        void Start()
        {
        }
    
        void Update()
        {
        }

        void OnClick()
        {
            PositiveButton positiveButton = GameObject.Find("Card Detail Panel/Button Panel/Positive Button").GetComponent<PositiveButton>();
            positiveButton.ExecutePositive();
        }
    }
}
