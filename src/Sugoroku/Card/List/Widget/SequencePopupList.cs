/*
 * Drives the ascending/descending popup of the card list, in parallel with the sort-key popup.
 * Start copies the controller's saved sequence into the popup, adds the two items and subscribes
 * OnChange. OnChange stores the new value, rebuilds the sorted card list from the application
 * context and restarts the grid's reset coroutine. OnPress removes any open drop-down list.
 */
using UnityEngine;

namespace Sugoroku.Card.List.Widget
{
    //*
    //* Sequence Popup List
    //*
    public class SequencePopupList
        : MonoBehaviour
    {
        //*
        //* Constructor
        //*
        public
        SequencePopupList()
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
            UIPopupList sequencePopupList =
                gameObject.GetComponent<UIPopupList>();

            //*
            //* Set sort sequence value
            //*
            CardListController cardListController =
                SingletonMonoBehaviour<CardListController>.Instance;
            // The saved sequence is applied without checking that it matches one of the two items
            // added next.
            sequencePopupList.value =
                cardListController.SortSequence;

            //*
            //* Add items to popup list
            //*
            sequencePopupList.items.Add("昇順");
            sequencePopupList.items.Add("降順");

            EventDelegate.Add(sequencePopupList.onChange, OnChange);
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
        OnChange()
        {
            // The value is read from UIPopupList.current, the popup whose change is being
            // dispatched, rather than from a stored reference as in the order popup.
            Debug.Log("Sort sequence is " + UIPopupList.current.value);
            CardListController cardListController =
                GameObject.Find("Card List Controller")
                    .GetComponent<CardListController>();

            cardListController.SortSequence = UIPopupList.current.value;

            //*
            //* Set sort user cards by popup list
            //*
            CardApplicationContext cardApplicationContext =
                GameObject.Find("Card Application Context")
                    .GetComponent<CardApplicationContext>();
            // SortSequence is stored before the sorted list is rebuilt, the same order the
            // sort-key popup uses.
            cardListController.SortCardList =
                cardApplicationContext.CreateSortCardList();

            //*
            //* Re-allocate card grid
            //*
            CardGrid cardGrid =
                GameObject.Find("Card Grid")
                    .GetComponent<CardGrid>();
            // The reset coroutine runs on this component, so it stops if this object is disabled
            // or destroyed.
            StartCoroutine(cardGrid.ResetUserCards());
        }

        //*
        //* ポップスサイズポジションリストを修正！
        //*
        void
        OnPress(bool isPressed)
        {
            Debug.Log("Pressed --> " + gameObject.name);
            Debug.Log("isPressed --> " + isPressed);

            //*
            //* Destroy drop-down list
            //*
            GameObject ddlObject =
                GameObject.Find("Drop-down List");
            //*
            //* Firebase Crashlytics に報告があった NullReferenceException の対応！
            //*
            if (ddlObject != null) {
                // The drop-down is destroyed on every press event, down or up.
                Destroy(ddlObject);
            }
        }
    }
}
