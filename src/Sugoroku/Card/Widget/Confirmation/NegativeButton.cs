/*
 * Cancel button of the confirmation popup. A click hides the Confirmation Panel through the view
 * helper and sets IsClickedExecute on the card list controller back to false, releasing the
 * execute lock.
 */
using UnityEngine;

using Sugoroku.Card.List;

namespace Sugoroku.Card.Widget.Confirmation
{
    public class NegativeButton : MonoBehaviour
    {

        void Start()
        {

        }

        void Update()
        {
        }

        void OnClick()
        {
            GameObject confirmationPanel = GameObject.Find("Confirmation Panel");
            CardConfirmationViewHelper cardConfirmationViewHelper = GameObject.Find("Card Confirmation View Helper").GetComponent<CardConfirmationViewHelper>();
            cardConfirmationViewHelper.DisappearConfirmationPanel(confirmationPanel);

            var cardListController = SingletonMonoBehaviour<CardListController>.Instance;
            cardListController.IsClickedExecute = false;    // ロック解除
        }
    }
}
