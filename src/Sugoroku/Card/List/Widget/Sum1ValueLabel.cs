using UnityEngine;

using Sugoroku.Card;
using Sugoroku.Card.List;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.List.Widget
{
    //*
    //* Sum 1 Value Label
    //*
    public class Sum1ValueLabel
        : MonoBehaviour
    {
        //*
        //* Constructor
        //*
        public
        Sum1ValueLabel()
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
        //* Public methods
        //*
        public void
        InitializeSum1ValueLabel()
        {
            UILabel sumLabel = gameObject.GetComponent<UILabel>();
            // The "#,0" format gives "0" here; the same format groups thousands, so 12345 would
            // show as "12,345".
            sumLabel.text =
                0.ToString("#,0");
            // This only resets the label to zero; the actual total is written to it elsewhere.
            Debug.Log("Sum1ValueLabel --> " + sumLabel.text);
        }
    }
}
