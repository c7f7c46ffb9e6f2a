/*
 * Builds, on first use, a table of card types from the CardParameters config held by the scene's
 * "Card Application Context" object, and serves each entry by its integer type. Each CardType
 * copies the name and the HP and attack multipliers of one config row, and getInstance is the only
 * way to get one.
 */
using Sugoroku.Api.Db.Master;
using System.Collections.Generic;
using UnityEngine;

namespace Sugoroku.Card
{
    public class CardType
    {
        private CardType(ConfigCardTypeTableEntity configCardType)
        {
            Type = configCardType.Type;
            Name = configCardType.Name;
            HpCoefficient = configCardType.MagnificationHp;
            AttackCoefficient = configCardType.MagnificationAtk;
        }

        public int Type { get; private set; }
        public string Name { get; private set; }
        public float HpCoefficient { get; private set; }
        public float AttackCoefficient { get; private set; }

        private static readonly IDictionary<int, CardType> cardTypeDictionary;

        /// <summary>
        /// Runs once, before the first getInstance call, so that scene object must already exist.
        /// If it does not, the failure surfaces as a TypeInitializationException and the class
        /// stays unusable.
        /// </summary>
        static CardType()
        {
            cardTypeDictionary = new Dictionary<int, CardType>();
            CardApplicationContext context = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
            IDictionary<int, ConfigCardTypeTableEntity> configCardTypeDictionary = context.CardParameters.ConfigCardTypeDictionary;
            foreach (ConfigCardTypeTableEntity configCardType in configCardTypeDictionary.Values)
            {
                // Keyed by the row's own Type, so two rows with the same Type leave only the later
                // one.
                cardTypeDictionary[configCardType.Type] = new CardType(configCardType);
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for a type that had no config row.
        /// </summary>
        public static CardType getInstance(int type)
        {
            return cardTypeDictionary[type];
        }
    }
}
