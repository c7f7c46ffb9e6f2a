/*
 * Chooses once, at start, which footer object this panel's UIAnchor follows, depending on whether
 * Sum Panel and SubFooter can be found. GameObject.Find ignores inactive objects, so a sum panel
 * that has already been deactivated counts as absent. When Sum Panel is the container, the offsets
 * keep their prefab values.
 */
using UnityEngine;

using Sugoroku.Card;

namespace Sugoroku.Card.List.Widget
{
    //*
    //* Having panel
    //*
    public class HavingPanel
        : MonoBehaviour
    {
        //*
        //* Constructor
        //*
        public HavingPanel()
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
            //* Set reference container, when sum2ValueLabel has change.
            //*
            UIAnchor uiAnchor = gameObject.GetComponent<UIAnchor>();
            GameObject sumPanel = GameObject.Find("Sum Panel");
            if (sumPanel == null) {
                GameObject subFooter = GameObject.Find("SubFooter");
                if (subFooter == null) {
                    // With neither panel found, the anchor falls back to the main footer's Gacha
                    // object, offset 250 pixels right and 70 up.
                    GameObject Gacha = GameObject.Find("UnDestroyObjects/MainFooter/Base/Gacha");
                    uiAnchor.container = Gacha;
                    uiAnchor.pixelOffset.x = 250;
                    uiAnchor.pixelOffset.y = 70;
                } else {
                    //*
                    //* 素材売却をサブフッター↑あたりに移動
                    //*
                    uiAnchor.container = subFooter;
                    uiAnchor.pixelOffset.y = 60;
                }
            } else {
                GameObject subFooter = GameObject.Find("SubFooter");
                if (subFooter == null) {
                    uiAnchor.container = sumPanel;
                } else {
                    // With both panels found, the one with the higher local y wins. For example,
                    // SubFooter at y 40 against Sum Panel at y 10 selects SubFooter and sets a 60
                    // pixel upward offset.
                    if (subFooter.transform.localPosition.y > sumPanel.transform.localPosition.y) {
                        uiAnchor.container = subFooter;
                        uiAnchor.pixelOffset.y = 60;
                    } else {
                        uiAnchor.container = sumPanel;
                    }
                }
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
    }
}
