using UnityEngine;

using Sugoroku.Card;

namespace Sugoroku.Card.List.Widget
{
    //*
    //* Max Selection Label
    //*
    public class MaxSelectionLabel
        : MonoBehaviour
    {
        //*
        //* Constructor
        //*
        public
        MaxSelectionLabel()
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
            int MaxSelectionCards = 0;
            CardApplicationController cardApplicationController
                = GameObject.Find("Card Application Controller")
                    .GetComponent<CardApplicationController>();
            CardServices cardServices = cardApplicationController.CurrentCardService;

            //*
            //* Set card count as current card service
            //*
            switch (cardServices) {
                // Each of the three selecting services allows at most 10 cards.
                case CardServices.GROWING:
                    MaxSelectionCards =
                        10;
                    break;
                case CardServices.CHARA:
                    MaxSelectionCards =
                        10;
                    break;
                case CardServices.MATERIAL:
                    MaxSelectionCards =
                        10;
                    break;
                // Other services leave the maximum at 0, and the label then shows "0".
                default:
                    break;
            }

            //*
            //* Set text format as selecting max count
            //*
            UILabel sumLabel = gameObject.GetComponent<UILabel>();
            sumLabel.text =
                MaxSelectionCards.ToString();
            // The log prefix reads MaxHavingCard although this label shows the selection limit.
            Debug.Log("MaxHavingCard --> " + sumLabel.text);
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
