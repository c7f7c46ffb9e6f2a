using UnityEngine;

using Sugoroku.Card;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.List.Widget
{
    //*
    //* Max Having Label
    //*
    public class MaxHavingLabel
        : MonoBehaviour
    {
        //*
        //* Constructor
        //*
        public
        MaxHavingLabel()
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
            //* Set attribute
            //*
            SetMaxHavingCards();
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
        //* Public methods
        //*
        public void
        SetMaxHavingCards()
        {
            //*
            //* Get user api broker
            //*
            UserApiBroker userApiBroker
                = GameObject.Find("User Api Broker")
                    .GetComponent<UserApiBroker>();
            // *
            // * Get max having card count from user status
            // *
            int MaxHavingCards =
                userApiBroker.userStatusTableEntity.MaxCard;

            //*
            //* Set text format as getting max having count
            //*
            UILabel sumLabel = gameObject.GetComponent<UILabel>();
            // The maximum comes from the max card count in the user status entity, so it has to be
            // loaded before this label starts.
            sumLabel.text =
                MaxHavingCards.ToString();
            // A caller can run this again to refresh the label after the limit changes.
            Debug.Log("MaxHavingCard --> " + sumLabel.text);
        }
    }
}
