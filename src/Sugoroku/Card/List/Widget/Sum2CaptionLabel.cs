using UnityEngine;

using Sugoroku.Card;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.List.Widget
{
    //*
    //* Sum 2 Caption Label
    //*
    public class Sum2CaptionLabel
        : MonoBehaviour
    {
        //*
        //* Constructor
        //*
        public
        Sum2CaptionLabel()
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
            string sum2Text = string.Empty;
            // Growing shows an experience gain as the second total, while both sale services show
            // a coin gain.
            if (cardApplicationController.CurrentCardService == CardServices.GROWING) {
                sum2Text = "獲得経験値";
            } else if (cardApplicationController.CurrentCardService == CardServices.CHARA) {
                sum2Text = "獲得コイン";
            } else if (cardApplicationController.CurrentCardService == CardServices.MATERIAL) {
                sum2Text = "獲得コイン";
            }
            UILabel uiLabel = gameObject.GetComponent<UILabel>();
            // The caption is set once in Start and does not follow later service changes.
            uiLabel.text = sum2Text;
            Debug.Log("Sum2CaptionLabel --> " + uiLabel.text);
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
