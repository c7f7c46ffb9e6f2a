using UnityEngine;

using Sugoroku.Card.List;

namespace Sugoroku.Card.Widget.Confirmation
{
    /// <summary>
    /// Close button for the confirmation popup; it hides the panel through the view helper and,
    /// as the cancel button does, clears the execute lock on the card list controller.
    /// </summary>
    public class CloseButton : MonoBehaviour
    {

        void Start()
        {

        }

        void Update()
        {

        }

        /// <summary>
        /// Looks the panel up by name, so only one object named "Confirmation Panel" should be
        /// present.
        /// </summary>
        public void OnClick()
        {
            GameObject confirmationPanel = GameObject.Find("Confirmation Panel");
            CardConfirmationViewHelper cardConfirmationViewHelper = GameObject.Find("Card Confirmation View Helper").GetComponent<CardConfirmationViewHelper>();
            cardConfirmationViewHelper.DisappearConfirmationPanel(confirmationPanel);

            var cardListController = SingletonMonoBehaviour<CardListController>.Instance;
            cardListController.IsClickedExecute = false;    // ロック解除
        }
    }
}
