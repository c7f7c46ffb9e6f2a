/*
 * Shows, hides or disables the exclude-all button once at start, depending on the current card
 * service. On click it asks the shared card list controller to drop every selected card. Start
 * finds the card application controller by scene name, and in growing mode also the growing
 * context, so both objects must exist when this component starts. SwitchActive lets other code
 * turn click handling on or off later. A click is ignored once the controller records that execute
 * was pressed.
 */
using UnityEngine;

using Sugoroku.Card;
using Sugoroku.Card.Growing;

namespace Sugoroku.Card.List.Widget
{
    //*
    //* Exclude all button
    //*
    public class ExcludeAllButton
        : MonoBehaviour
    {
        //*
        //* Constructor
        //*
        public ExcludeAllButton()
        {
            //*
            //* Nothing to do
            //*
        }

        //*
        //* Private member methods
        //*	Events
        //*
        void
        Start()
        {
            //*
            //* Get card application controller
            //*
            CardApplicationController cardApplicationController
                = GameObject.Find("Card Application Controller")
                    .GetComponent<CardApplicationController>();

            //*
            //* Analyze current card services
            //*
            switch (cardApplicationController.CurrentCardService) {
                // In growing mode the button is shown only when a base card has already been
                // chosen. With no base card it is hidden.
                case CardServices.GROWING:
                    //*
                    //* Get card application context
                    //*
                    CardGrowingContext cardGrowingContext
                        = GameObject.Find("Card Application Context")
                            .GetComponent<CardGrowingContext>();

                    //*
                    //* Validate base card
                    //*
                    if (cardGrowingContext.BaseCard == null) {
                        gameObject.SetActive(false);
                    } else {
                        gameObject.SetActive(true);
                    }
                    break;
                case CardServices.EVOLUTION:
                    //*
                    //* Disabled on start
                    //*
                    gameObject.SetActive(false);
                    break;
                case CardServices.FORMATION:
                    //*
                    //* Disabled on start
                    //*
                    gameObject.SetActive(false);
                    break;
                // Chara and material share this branch. The button stays visible but starts
                // disabled, so it cannot be clicked until SwitchActive(true) is called.
                case CardServices.CHARA:
                case CardServices.MATERIAL:
                    //*
                    //* Disabled on start
                    //*
                    gameObject.SetActive(true);
                    UIButton uiButton = gameObject.GetComponent<UIButton>();
                    uiButton.isEnabled = false;
                    break;
                // Any other service keeps whatever active state the object already has in the
                // scene.
                default:
                    break;
            }
        }

        //*
        //* Update is called once per frame
        //*
        void
        Update()
        {
            //*
            //* Nothing to do
            //*
        }

        //*
        //* Event - OnClick
        //*
        void
        OnClick()
        {
            CardListController cardListController
                = SingletonMonoBehaviour<CardListController>.Instance;
            // After the execute button sets IsClickedExecute, clearing the selection is refused.
            // This keeps the selection fixed once execution has begun.
            if (cardListController.IsClickedExecute == true) {
                return;
            }

            //*
            //* Exclude selection user card list
            //*
            cardListController.excludeAllCard();
            return;
        }

        //*
        //* Public member methods
        //*
        public void
        SwitchActive(bool isActive)
        {
            // Only the UIButton's isEnabled flag changes and the GameObject stays active. A button
            // hidden in Start, as in growing mode with no base card, therefore stays hidden.
            UIButton uiButton
                = gameObject.GetComponent<UIButton>();
            uiButton.isEnabled = isActive;
            return;
        }
    }
}
