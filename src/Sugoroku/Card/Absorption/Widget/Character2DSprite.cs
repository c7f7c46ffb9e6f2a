/*
 * Lets the player end the growing stage by clicking this sprite. OnClick, the click message the UI
 * sends to this object, logs the object's name and calls OnCompleteGrowing on the object named
 * Card Absorption Animation.
 */
using UnityEngine;

namespace Sugoroku.Card.Absorption.Widget
{
    public class Character2DSprite : MonoBehaviour
    {
        public Character2DSprite()
        {
        }

        private void Start()
        {
        }

        private void Update()
        {
        }

        private void OnClick()
        {
            Debug.Log("Clicked --> " + gameObject.name);

            CardAbsorptionAnimation cardAbsorptionAnimation = GameObject.Find("Card Absorption Animation").GetComponent<CardAbsorptionAnimation>();
            cardAbsorptionAnimation.OnCompleteGrowing();
        }
    }
}
