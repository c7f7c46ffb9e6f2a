/*
 * Recomputes and shows the medal cost and experience total for the current selection. It takes the
 * base card from CardGrowingContext and the selected cards from CardListController, not from the
 * context's MaterialCardList. The service computes both values, and they are written to the labels
 * of the two sum panels. When no base card is chosen, it does nothing and the labels keep their
 * previous text.
 */
using System.Collections.Generic;
using UnityEngine;
using Sugoroku.Card.List;

namespace Sugoroku.Card.Growing
{
    public class CardGrowingSumStrategy : ICardSumStrategy
    {
        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void CalculateSumFromCards() {
            // Execution Process.
            CardApplicationContext cardAppContext = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
            CardGrowingContext cardGrowingContext = GameObject.Find("Card Application Context").GetComponent<CardGrowingContext>();

            // Without a base card, the medal formula has no level or rarity to work from.
            if (cardGrowingContext.BaseCard != null)
            {

                // Medal
                CardGrowingService cardService = new CardGrowingService(cardAppContext.MasterCardDictionary);
                CardListController cardListController = GameObject.Find("Card List Controller").GetComponent<CardListController>();
                // The selection list is read again separately for the experience total below.
                long medal = cardService.CalculateMedalFromCards(cardGrowingContext.BaseCard, cardListController.GetSelectionCardList());

                // Rendering(Medal)
                UILabel medalLabel = GameObject.Find("Sum1 Panel/Value Label").GetComponent<UILabel>();
                // The format adds group separators: 12345 shows as "12,345" with the current
                // culture's separator.
                medalLabel.text = medal.ToString("#,0");
                Debug.Log("Sum medal --> " + medalLabel.text);

                // Exp
                long exp = cardService.CalculateExpFromCards(cardGrowingContext.BaseCard, cardListController.GetSelectionCardList());

                // Rendering(Exp)
                UILabel expLabel = GameObject.Find("Sum2 Panel/Value Label").GetComponent<UILabel>();
                expLabel.text = exp.ToString("#,0");
                Debug.Log("Sum exp --> " + expLabel.text);
            }
        }
    }
}
