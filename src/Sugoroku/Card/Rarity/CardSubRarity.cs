/*
 * Loads sub-rarity names and experience coefficients from CardApplicationContext once, on first
 * use of the class, and serves them by SubRare code through getInstance.
 */
using System;
using System.Collections.Generic;
using Sugoroku.Api.Db.Master;

namespace Sugoroku.Card.Rarity
{

	/// <summary>
	/// カードのサブレアリティーごとの設定ですわ ☆（＾～＾）
	/// </summary>
    public class CardSubRarity
    {
        public int SubRare { get; private set; }            //  ～ カードのサブレアリティー
        public String Name { get; private set; }            //  通常
        public float Coefficient { get; private set; }      //  経験値計算用係数

        static readonly IDictionary<int, CardSubRarity> cardSubRarityDictionary;
        
        private CardSubRarity( ConfigCardSubRareTableEntity configCardSubRarity )
        {
            SubRare = configCardSubRarity.SubRare;
            Name = configCardSubRarity.Name;
            Coefficient = configCardSubRarity.Magnification;
        }

        static CardSubRarity()
        {
            cardSubRarityDictionary = new Dictionary<int, CardSubRarity>();

            // Needs the Card Application Context object to be present at first access, and a
            // failure here makes every later use throw TypeInitializationException.
            UnityEngine.GameObject _gameObject = UnityEngine.GameObject.Find( "Card Application Context" );
            CardApplicationContext _context = _gameObject.GetComponent<CardApplicationContext>();
            IDictionary<int, ConfigCardSubRareTableEntity> _subRarityDictionary = _context.CardParameters.ConfigCardSubRarityDictionary;
            foreach( ConfigCardSubRareTableEntity _configCardSubRarity in _subRarityDictionary.Values ) {
                // When rows share a SubRare, each overwrites the one before and the last is kept.
                cardSubRarityDictionary[_configCardSubRarity.SubRare] = new CardSubRarity( _configCardSubRarity );
            }
        }

        public static CardSubRarity getInstance( int subRare )
        {
            // Throws KeyNotFoundException for a code that is not in the master table.
            return cardSubRarityDictionary[subRare];
        }
    }
}
