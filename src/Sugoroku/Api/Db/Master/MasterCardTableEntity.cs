/*
 * Holds one master card row: card and character ids, names, evolution stage, rarity, cost,
 * attribute, type values, category, world, synthesis experience, sale prices in medals and rings,
 * a description and an active date range.
 */
using System;

namespace Sugoroku.Api.Db.Master
{
    public class MasterCardTableEntity : TableEntity
    {
        /// <summary>
        /// These CATEGORY_ constants share CardCategory's byte type, but the property accepts any
        /// byte, not only 0 to 4.
        /// </summary>
        public const byte CATEGORY_HUMAN				= 0;
        public const byte CATEGORY_EVOLUTION_MATERIAL	= 1;
        public const byte CATEGORY_ANIMAL				= 2;
        public const byte CATEGORY_ANCIENT_DOCUMENT_HP	= 3;
        public const byte CATEGORY_ANCIENT_DOCUMENT_ATTACK = 4;

        public MasterCardTableEntity()
        {
        }

        public int CardId
        {
            get;
            set;
        }

        public int CharacterId
        {
            get;
            set;
        }

        public String Name
        {
            get;
            set;
        }

        public String NameKana
        {
            get;
            set;
        }

        public Byte EvolutionStage
        {
            get;
            set;
        }

        public int Rare
        {
            get;
            set;
        }

        public int RareSub
        {
            get;
            set;
        }

        public int Cost
        {
            get;
            set;
        }

        /// <summary>
        /// Attribute is signed, so it can hold negative values, unlike the unsigned EvolutionStage
        /// and CardCategory.
        /// </summary>
        public sbyte Attribute
        {
            get;
            set;
        }

        public int Type
        {
            get;
            set;
        }

        public int TypeSynthetic
        {
            get;
            set;
        }

        public Byte CardCategory
        {
            get;
            set;
        }

        public int WorldId
        {
            get;
            set;
        }

        public int SyntheticExp
        {
            get;
            set;
        }

        public int SellMedal
        {
            get;
            set;
        }

        public int SellRing
        {
            get;
            set;
        }

        public String Descrpition
        {
            get;
            set;
        }

        /// <summary>
        /// No member compares DateActive or DateDeactive with the clock; the class only stores them
        /// alongside the inherited insert and update dates.
        /// </summary>
        public DateTime DateActive
        {
            get;
            set;
        }

        public DateTime DateDeactive
        {
            get;
            set;
        }
    }
}
