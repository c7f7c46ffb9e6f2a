using UnityEngine;

using Sugoroku.Card;

namespace Sugoroku.Card.List.Widget
{
    //*
    //* Current Selection Label
    //*
    public class CurrentSelectionLabel
        : MonoBehaviour
    {
        //*
        //* Constructor
        //*
        public
        CurrentSelectionLabel()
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
            //* Nothing to do
            //*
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
        //* Public member methods
        //*
        public void
        SetCurrentSelectionCards()
        {
            // The count comes from the shared list controller, so this label only changes when a
            // caller invokes this method after the selection changes.
            UILabel sumLabel = gameObject.GetComponent<UILabel>();
            int currentCount = 0;

            //*
            //* Calculate current selection card count
            //*
            CardListController cardListController = SingletonMonoBehaviour<CardListController>.Instance;
            currentCount = cardListController.GetSelectionCardCount();

            //*
            //* Set text format as current selection count
            //*
            sumLabel.text =
                currentCount.ToString();
            // The log prefix reads MaxHavingCard although this label shows the current selection
            // count.
            Debug.Log("MaxHavingCard --> " + sumLabel.text);
            return;
        }
    }
}
