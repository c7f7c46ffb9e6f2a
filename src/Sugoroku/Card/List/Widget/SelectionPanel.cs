/*
 * Decides once, at start, whether the selection panel is shown, based on the current card service
 * read from the card application controller. Growing mode shows it only when the growing context
 * already holds a base card. Evolution and formation hide it, chara and material show it, and any
 * other service leaves the scene's state untouched. Nothing is re-evaluated after Start.
 */
using UnityEngine;

using Sugoroku.Card;
using Sugoroku.Card.Growing;

namespace Sugoroku.Card.List.Widget
{
    //*
    //* Selection panel
    //*
    public class SelectionPanel
        : MonoBehaviour
    {
        //*
        //* Constructor
        //*
        public
        SelectionPanel()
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
                // The growing context is read as a CardGrowingContext component on the Card
                // Application Context object.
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
                        // Once inactive, the panel is no longer returned by GameObject.Find
                        // lookups by name.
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
                case CardServices.CHARA:
                    //*
                    //* Enabled on start
                    //*
                    gameObject.SetActive(true);
                    break;
                case CardServices.MATERIAL:
                    //*
                    //* Enabled on start
                    //*
                    gameObject.SetActive(true);
                    break;
                // Unlisted services keep the active state the object already has.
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
    }
}
