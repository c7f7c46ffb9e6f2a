using UnityEngine;

using Sugoroku.Card;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.List.Widget
{
    //*
    //* Sum 1 Caption Label
    //*
    public class Sum1CaptionLabel
        : MonoBehaviour
    {
        //*
        //* Constructor
        //*
        public
        Sum1CaptionLabel()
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
            string sum1Text = string.Empty;
            // Growing shows a coin cost as the first total, while both sale services show a soul
            // gain.
            if (cardApplicationController.CurrentCardService == CardServices.GROWING) {
                sum1Text = "必要コイン";
            } else if (cardApplicationController.CurrentCardService == CardServices.CHARA) {
                sum1Text = "獲得ソウル";
            } else if (cardApplicationController.CurrentCardService == CardServices.MATERIAL) {
                sum1Text = "獲得ソウル";
            }
            UILabel uiLabel = gameObject.GetComponent<UILabel>();
            // The caption is set once in Start and does not follow later service changes.
            uiLabel.text = sum1Text;
            Debug.Log("Sum1CaptionLabel --> " + uiLabel.text);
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
