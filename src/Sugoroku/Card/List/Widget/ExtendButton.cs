using UnityEngine;

using Sugoroku.Card;
using Sugoroku.Api.Data;

namespace Sugoroku.Card.List.Widget
{
    //*
    //* Extend button
    //*
    public class ExtendButton
        : MonoBehaviour
    {
        //*
        //* Constructor
        //*
        public ExtendButton()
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
                // Only the two sale services show this button; every other listed service hides
                // it.
                case CardServices.GROWING:
                    //*
                    //* Disabled on start
                    //*
                    gameObject.SetActive(false);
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
                // Any other service leaves the active state as set in the scene.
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
            Debug.Log("Clicked --> " + gameObject.name);

            //*
            //* Disabled extend button
            //*
            UIButton uiButton = gameObject.GetComponent<UIButton>();
            // The button is disabled before the request is sent, so repeated taps cannot send it
            // again; nothing in this class enables it again.
            uiButton.isEnabled = false;

            //*
            //* Request data config
            //*
            IDataConfigStrategy dataConfigStrategy = new DataConfigStrategy();
            // The data config request goes through the shared broker using the strategy created
            // just above.
            DataApiBroker.Instance.RequestDataConfig(dataConfigStrategy);
        }
    }
}
