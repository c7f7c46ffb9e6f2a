/*
 * Anchors the sum panel to the main footer's Gacha object, then decides once at start whether the
 * panel is shown. It follows the same per-service rules as the selection panel. Growing shows it
 * only when a base card exists, evolution and formation hide it, and chara and material show it.
 * The anchor is assigned before the service switch, so it is set even when the panel ends up
 * hidden.
 */
using UnityEngine;

using Sugoroku.Card;
using Sugoroku.Card.Growing;

namespace Sugoroku.Card.List.Widget
{
    //*
    //* Sum panel
    //*
    public class SumPanel
        : MonoBehaviour
    {
        //*
        //* Constructor
        //*
        public
        SumPanel()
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
            //* Anchor to main footer
            //*
            UIAnchor anchor
                = this.gameObject.GetComponent<UIAnchor>();

            // If no object exists at this path, Find returns null and null is assigned as the
            // anchor container.
            GameObject container
                = GameObject.Find("UnDestroyObjects/MainFooter/Base/Gacha");

            anchor.container = container;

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
                // Growing mode reads the base card from the CardGrowingContext component on Card
                // Application Context.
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
                        // HavingPanel looks up Sum Panel by name. GameObject.Find skips inactive
                        // objects, so hiding the panel here makes it count as absent there.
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
                // Unlisted services keep the panel's existing active state.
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
