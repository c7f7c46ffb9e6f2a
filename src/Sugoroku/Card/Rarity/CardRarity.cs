/*
 * Builds read-only rarity settings from the master table held by CardApplicationContext and hands
 * them out by rarity code. The static constructor runs once, on first use of the class, and copies
 * each ConfigCardRareTableEntity into a private instance keyed by its Rare value. getInstance then
 * only looks up that dictionary.
 */
using System;
using System.Collections.Generic;
using Sugoroku.Card;
using Sugoroku.Api.Db.Master;

namespace Sugoroku.Card.Rarity
{

	/// <summary>
	/// カードのレアリティーごとの設定ですわ ☆（＾～＾）
	/// </summary>
    public class CardRarity
    {
        /// <summary>
        /// Rarity codes 1 to 5, which must match Rare values in the master table for getInstance to
        /// find them.
        /// </summary>
        public const int RARITY_N = 1;
        public const int RARITY_R = 2;
        public const int RARITY_SR = 3;
        public const int RARITY_UR = 4;
        public const int RARITY_XR = 5;

        public byte Rare { get; private set; }              //  ～ カードのレアリティー
        public String Name { get; private set; }            //  噛ませ犬
        public uint MaxLevel { get; private set; }          //  レベル上限
        public long BaseExp { get; private set; }           //  基準経験値
        public long Hp { get; private set; }                //  HP
        public long Attack { get; private set; }            //  強さ
        public uint SyntheticExp { get; private set; }      //  被合成時経験値
        public uint SyntheticMedal { get; private set; }    //  被合成時メダル
        public uint SellMedal { get; private set; }         //  売却価格メダル
        public uint SellRing { get; private set; }          //  売却価格リング
        public uint BoostLimitHp { get; private set; }      //  ブースト回数上限（HP）
        public uint BoostLimitAttack { get; private set; }  //  ブースト回数上限（攻撃力）

        static readonly IDictionary<byte, CardRarity> cardRarityDictionary;

        private CardRarity( ConfigCardRareTableEntity configCardRare )
        {
            Rare = configCardRare.Rare;
            Name = configCardRare.Name;
            MaxLevel = configCardRare.LevelMax;
            BaseExp = configCardRare.ExpBase;
            Hp = configCardRare.HpBase;
            Attack = configCardRare.AtkBase;
            SyntheticExp = configCardRare.SyntheticBase;
            SyntheticMedal = configCardRare.SyntheticMedal;
            SellMedal = configCardRare.SellMedal;
            SellRing = configCardRare.SellRing;
            BoostLimitHp = configCardRare.BoostHpLimit;
            BoostLimitAttack = configCardRare.BoostAtkLimit;
        }

        static CardRarity()
        {
            cardRarityDictionary = new Dictionary<byte, CardRarity>();

            // Requires the Card Application Context object and its loaded CardParameters at first
            // use; if this throws, the type stays unusable and every later access fails with
            // TypeInitializationException.
            CardApplicationContext _context = UnityEngine.GameObject.Find( "Card Application Context" ).GetComponent<CardApplicationContext>();
            IDictionary<byte, ConfigCardRareTableEntity> _rarityDictionary = _context.CardParameters.ConfigCardRarityDictionary;

            foreach( ConfigCardRareTableEntity _configCardRare in _rarityDictionary.Values ) {
                // Keyed by the entity's Rare, so when two rows share the same Rare only the last
                // one is kept.
                cardRarityDictionary[_configCardRare.Rare] = new CardRarity( _configCardRare );
            }
        }

        public static CardRarity getInstance( byte rare )
        {
            // An unknown rare code throws KeyNotFoundException instead of returning null.
            return cardRarityDictionary[rare];
        }
    }
}
