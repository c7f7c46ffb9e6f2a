using UnityEngine;

using Sugoroku.Card;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.List.Widget
{
    //*
    //* Sum 1 Unit Label
    //*
    public class Sum1UnitLabel
        : MonoBehaviour
    {
        //*
        //* Constructor
        //*
        public
        Sum1UnitLabel()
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
            //* Set text format as current card service
            //*
            string unitText = string.Empty;
            // The first total's unit depends on the service: growing uses one unit, and both sale
            // services share another.
            if (cardApplicationController.CurrentCardService == CardServices.GROWING) {
                unitText = "枚";
            } else if (cardApplicationController.CurrentCardService == CardServices.CHARA) {
                unitText = "個";
            } else if (cardApplicationController.CurrentCardService == CardServices.MATERIAL) {
                unitText = "個";
            }
            UILabel uiLabel = gameObject.GetComponent<UILabel>();
            // The unit is set once in Start and does not follow later service changes.
            uiLabel.text = unitText;
            Debug.Log("Sum1UnitLabel --> " + uiLabel.text);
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
