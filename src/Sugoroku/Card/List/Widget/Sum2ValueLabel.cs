using UnityEngine;

using Sugoroku.Card;
using Sugoroku.Card.List;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.List.Widget
{
    //*
    //* Sum 2 Value Label
    //*
    public class Sum2ValueLabel
        : MonoBehaviour
    {
        //*
        //* Constructor
        //*
        public
        Sum2ValueLabel()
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
        InitializeSum2ValueLabel()
        {
            UILabel sumLabel = gameObject.GetComponent<UILabel>();
            sumLabel.text =
                0.ToString("#,0");
            // This only resets the label to zero; the actual total is written to it elsewhere.
            Debug.Log("Sum2ValueLabel --> " + sumLabel.text);
        }
    }
}
