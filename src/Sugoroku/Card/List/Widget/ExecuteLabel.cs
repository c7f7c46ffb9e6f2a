using UnityEngine;

using Sugoroku.Card;

namespace Sugoroku.Card.List.Widget
{
    //*
    //* Execute Label
    //*
    public class ExecuteLabel
        : MonoBehaviour
    {
        //*
        //* Constructor
        //*
        public
        ExecuteLabel()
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
            string executeText = string.Empty;
            // Services not listed here, such as evolution or formation, leave the label text
            // empty.
            if (cardApplicationController.CurrentCardService == CardServices.GROWING) {
                executeText = "OK";
            } else if (cardApplicationController.CurrentCardService == CardServices.CHARA) {
                // Both sale services use the same sell caption.
                executeText = "売却する";
            } else if (cardApplicationController.CurrentCardService == CardServices.MATERIAL) {
                executeText = "売却する";
            }
            UILabel uiLabel = gameObject.GetComponent<UILabel>();
            uiLabel.text = executeText;
            Debug.Log("ExecuteLabel --> " + uiLabel.text);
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
