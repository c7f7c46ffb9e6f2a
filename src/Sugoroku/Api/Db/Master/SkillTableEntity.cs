/*
 * Describes one skill row: its cost, turn, target, graphic, five effect values, seven target ids
 * and an event binding. A skill whose SkillId is at least 10000000 counts as a special-effect
 * skill. For those skills, Category reports the stored base category shifted by
 * CATEGORY.SPECIAL_EFFECT, and IsEnableSpecialEffectSkill accepts only an event whose category and
 * version both equal the skill's. copy duplicates the skill's own properties onto another
 * instance.
 */
using System;

namespace Sugoroku.Api.Db.Master
{
    public class SkillTableEntity : TableEntity
    {
        // ////////////////////////////////////////////////////////////////
        // Const
        // ////////////////////////////////////////////////////////////////
		public enum STATUS_TYPE : byte
		{
			NON = 0,
			ATK_UP = 1,
			HP_UP = 2,
			/// <summary>
			/// 3 is numerically ATK_UP | HP_UP (1 | 2).
			/// </summary>
			ATKHP_UP = 3,
		}

		// 特殊効果リーダースキル(SPECIAL_LEADER)の種類: 13 はバトルの手数を減らす
		public enum TYPE : byte
		{
			TYPE_BATTLE_INITIAL_TURN_COUNT = 13,
		}

        // スキルの種類
        public enum CATEGORY : byte
        {
            NON             = 0,
            BATTLE          = 1,  // バトル
            LEADER          = 2,  // リーダー
            POSITION        = 3,  // ポジション
            SUGOROKU        = 4,  // スゴロク
            STATUS          = 5,  // ステータス

            COST            = 6,  // コスト

            /// <summary>
            /// Each SPECIAL_ member is its plain counterpart plus 10, which is exactly the offset
            /// the Category getter adds, so a special skill with base STATUS (5) reads as
            /// SPECIAL_STATUS (15).
            /// </summary>
            SPECIAL_EFFECT  = 10,														// スペシャルエフェクト
            SPECIAL_BATTLE = 1 + SPECIAL_EFFECT,  // SE  バトル
            SPECIAL_LEADER = 2 + SPECIAL_EFFECT,  // SE  リーダー
            SPECIAL_POSITION = 3 + SPECIAL_EFFECT,  // SE  ポジション
            SPECIAL_SUGOROKU = 4 + SPECIAL_EFFECT,  // SE  スゴロク
            SPECIAL_STATUS = 5 + SPECIAL_EFFECT,  // SE  ステータス

            SPECIAL_COST = 6 + SPECIAL_EFFECT,  // SE  コスト

            /// <summary>
            /// Takes the next value after SPECIAL_COST, which is 17.
            /// </summary>
            SPECIAL_MAX,														// SE  MAX
        }
		
        // ////////////////////////////////////////////////////////////////
        // Constructor
        // ////////////////////////////////////////////////////////////////
        public SkillTableEntity()
        {
        }

        // ////////////////////////////////////////////////////////////////
        // Property
        // ////////////////////////////////////////////////////////////////
        public UInt32 SkillId
        {
            get;
            set;
        }

		// Indexから使用するスキルのカテゴリ
		// スペシャルエフェクトに対応のため変更
        public Byte Category
        {
            get
            {
				if (IsSpecialEffectSkill == false)
				{
					return baseCategory;
				}
                else
                {
                    // Example: SkillId 10000003 with baseCategory 2 returns 12, which is
                    // CATEGORY.SPECIAL_LEADER; SkillId 9999999 with the same base returns 2.
                    return (Byte)((int)CATEGORY.SPECIAL_EFFECT + (int)(baseCategory));
                }
            }

            set
            {
                // The setter stores the value unshifted, so it must receive the base category.
                // Writing back a value read from Category on a special skill with base 4 would
                // store 14 and then read 24.
                baseCategory = value;
            }
        }

		/// <summary>
		/// Backing store for Category; it holds the raw base value, never the shifted one.
		/// </summary>
		private Byte baseCategory;

        public String Name
        {
            get;
            set;
        }

        public Byte Cost
        {
            get;
            set;
        }

		public Byte CostItem
		{
			get;
			set;
		}

		public Byte Type
		{
			get;
			set;
		}

        public sbyte Turn
        {
            get;
            set;
        }

		// スキルの対象
        public sbyte Target
        {
            get;
            set;
        }

		public int GraphicId
		{
			get;
			set;
		}

		// スキルの効果値１
		// 通常のprobabilityにあたる
        public int EffectValue1
        {
            get;
            set;
        }

		// スキルの効果値２
        public int EffectValue2
        {
            get;
            set;
        }

		// スキルの効果値３
        public int EffectValue3
        {
            get;
            set;
        }

		// スキルの効果値４
        public int EffectValue4
        {
            get;
            set;
        }

		// スキルの効果値５
        public int EffectValue5
        {
            get;
            set;
        }

		// 効果対象１
		// AttributeクラスのTypeの値
        public UInt32 TargetId1
        {
            get;
            set;
        }

		// 効果対象２
        public UInt32 TargetId2
        {
            get;
            set;
        }

		// 効果対象３
        public UInt32 TargetId3
        {
            get;
            set;
        }

		// 効果対象４
        public UInt32 TargetId4
        {
            get;
            set;
        }

		// 効果対象５
		public UInt32 TargetId5
        {
            get;
            set;
        }

		// 効果対象６
        public UInt32 TargetId6
        {
            get;
            set;
        }

		// 効果対象７
		public UInt32 TargetId7
        {
            get;
            set;
        }

		public String Description
		{
			get;
			set;
		}

        /// <summary>
        /// Together with EventVersion, this names the event in which a special-effect skill is
        /// active; IsEnableSpecialEffectSkill ignores it for ordinary skills.
        /// </summary>
        public AppEventDefine.Category EventCategory
        {
            get;
            set;
        }

        public UInt16 EventVersion
        {
            get;
            set;
        }

        public bool FriendEnable
        {
            get;
            set;
        }

        public bool IsSpecialEffectSkill
        {
            get
            {
                // This threshold alone decides whether a skill is special; the Category getter and
                // both IsEnableSpecialEffectSkill overloads depend on it.
                return (SkillId >= 10000000);
            }
        }

        public bool IsEnableSpecialEffectSkill(AppEventDefine.Category cat, UInt32 ver)
        {
            if (IsSpecialEffectSkill == false) { return false; }
            if (cat != EventCategory) { return false; }
            // ver is a UInt32 compared with the UInt16 EventVersion, so any value above 65535
            // never matches.
            if (ver != EventVersion) { return false; }

            return true;
        }

        public bool IsEnableSpecialEffectSkill(EventBaseEntity eventData)
        {
            // A null event disables the skill rather than throwing.
            if (eventData == null) { return false; }

            return IsEnableSpecialEffectSkill(eventData.category, eventData.version);
        }

        /// <summary>
        /// Category is copied from the stored base value, so a special skill with base 4 reads
        /// back 14 in the copy as well.
        /// </summary>
        public virtual void copy(SkillTableEntity srcSkill)
        {
            if (srcSkill == null)
            {
                return;
            }

            // The inherited DateInsert and DateUpdate are not copied and keep the target's own
            // values; a null source leaves the target unchanged.
            SkillId = srcSkill.SkillId;
            baseCategory = srcSkill.baseCategory;
            Name = srcSkill.Name;
            Cost = srcSkill.Cost;
			CostItem = srcSkill.CostItem;
            Type = srcSkill.Type;
            Turn = srcSkill.Turn;
            Target = srcSkill.Target;
            GraphicId = srcSkill.GraphicId;
            EffectValue1 = srcSkill.EffectValue1;
            EffectValue2 = srcSkill.EffectValue2;
            EffectValue3 = srcSkill.EffectValue3;
            EffectValue4 = srcSkill.EffectValue4;
            EffectValue5 = srcSkill.EffectValue5;
            TargetId1 = srcSkill.TargetId1;
            TargetId2 = srcSkill.TargetId2;
            TargetId3 = srcSkill.TargetId3;
            TargetId4 = srcSkill.TargetId4;
            TargetId5 = srcSkill.TargetId5;
            TargetId6 = srcSkill.TargetId6;
            TargetId7 = srcSkill.TargetId7;
            Description = srcSkill.Description;
            EventCategory = srcSkill.EventCategory;
            EventVersion = srcSkill.EventVersion;
            FriendEnable = srcSkill.FriendEnable;
        }
    }
}
