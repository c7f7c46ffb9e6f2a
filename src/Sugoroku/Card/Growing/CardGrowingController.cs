/*
 * Starts and submits an enhancement. SelectBaseCard stores the chosen base in CardGrowingContext,
 * empties the material list and opens the card list scene so materials can be picked. GrowCard
 * gathers the base card's id and each material's UniqueCardId and sends a synthesis request
 * together with a CardSyntheticStrategy, which defines how success and failure are handled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Growing
{
    public class CardGrowingController : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void SelectBaseCard(UserCardTableEntity userCard){
            CardGrowingContext cardGrowingContext = GameObject.Find("Card Application Context").GetComponent<CardGrowingContext>();
            cardGrowingContext.BaseCard = userCard;
            // Choosing a new base throws away any materials picked for the previous base.
            cardGrowingContext.InitializeMaterialCardList();

            CardApplicationController cardApp = gameObject.GetComponent<CardApplicationController>();
            cardApp.PushCardScene("card_list");
        }

        public void GrowCard(){
            Api.Card.CardApiBroker cardApiBroker = GameObject.Find("Card Api Broker").GetComponent<Api.Card.CardApiBroker>();
            Api.Card.ICardSyntheticStrategy strategy = new CardSyntheticStrategy();

            CardGrowingContext cardGrowingContext = GameObject.Find("Card Application Context").GetComponent<CardGrowingContext>();
            uint baseCardId = cardGrowingContext.BaseCard.UniqueCardId;
            IList<UserCardTableEntity> materialCardList = cardGrowingContext.MaterialCardList;
            List<uint> materialBoostList = new List<uint>();
            foreach(UserCardTableEntity materialCard in materialCardList)
            {
                // Material ids are sent in the order they are held in MaterialCardList.
                materialBoostList.Add(materialCard.UniqueCardId);
            }

            cardApiBroker.RequestCardSynthetic(strategy, baseCardId, materialBoostList);

        }
    }
}
