using UnityEngine;

using Sugoroku.Card;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.List.Widget
{
    //*
    //* Sum 2 Unit Label
    //*
    public class Sum2UnitLabel
        : MonoBehaviour
    {
        //*
        //* Constructor
        //*
        public
        Sum2UnitLabel()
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
            // The second total's unit depends on the service: growing uses "P", and both sale
            // services share another.
            if (cardApplicationController.CurrentCardService == CardServices.GROWING) {
                unitText = "P";
            } else if (cardApplicationController.CurrentCardService == CardServices.CHARA) {
                unitText = "枚";
            } else if (cardApplicationController.CurrentCardService == CardServices.MATERIAL) {
                unitText = "枚";
            }
            UILabel uiLabel = gameObject.GetComponent<UILabel>();
            // The unit is set once in Start and does not follow later service changes.
            uiLabel.text = unitText;
            Debug.Log("Sum2UnitLabel --> " + uiLabel.text);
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
