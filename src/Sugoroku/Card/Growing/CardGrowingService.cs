/*
 * Computes the numbers and rules for card enhancement from master card data, rarity tables and
 * server config values. Medal cost, HP and attack per level, and the boost caps all come from the
 * card's rarity. IsEnableGrowing decides whether a card may be a base. IsEnableMaterial decides
 * whether a card may feed a given base. Both walk an ordered series of checks, and the first check
 * that passes allows the action. The config-based limits are read and parsed with ushort.Parse on
 * every call.
 */
using UnityEngine;
using System.Collections.Generic;
using Sugoroku.Api.Card;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
using Sugoroku.Card.Rarity;
using Sugoroku.Api;
using Sugoroku.Api.Data;

namespace Sugoroku.Card.Growing
{
    /// <summary>
    /// 強化のサービスを取り扱うクラスです。
    /// </summary>
    public class CardGrowingService : CardApplicationService
    {
        public const int MAX_MATERIAL_SELECTION = 10;

        public CardGrowingService(IDictionary<int, CardMasterListJSONEntity> masterCardDictionary) : base(masterCardDictionary)
        {
        }

        /// <summary>
        /// カードセットから合致する素材のメダル数を取得する
        /// </summary>
        /// <param name="baseCard">ベースカードをパラメータで指定する</param>
        /// <param name="materialCardList">素材カードリストをパラメータで指定する</param>
        /// <returns>合致する素材のメダル数を返却する</returns>
        public long CalculateMedalFromCards(UserCardTableEntity baseCard, IList<UserCardTableEntity> materialCardList)
        {
            long medal = 0;

            //メダル
            MasterCardTableEntity masterCard = masterCardDictionary[baseCard.CardId]; //ベースカードマスタ情報取得
            CardRarity cardRarity = CardRarity.getInstance((byte)masterCard.Rare);//カードレアリティ
            // Only the material count matters, not which cards are used. For example,
            // SyntheticMedal 100, base level 5 and 3 materials give 1500. An empty list gives 0.
            medal += cardRarity.SyntheticMedal * baseCard.Level * materialCardList.Count;//計算式：ベース情報取得
            return medal;
        }

        /*
         * 各パラメータのクラスメソッド ***************************************
         * 渡されるカードリストのカードIDが不正かどうかのチェックをここで行うか否か（もしく
         * はそういうメソッドが準備されているか）。とりあえず、今回はチェックしない事を前
         * 提にして作っていく事とする
         */
        public long CalculateHpFromLevel(UserCardTableEntity userCard, uint level)
        {
            long hp = 0;
            MasterCardTableEntity masterCard = GetCardMasterListJSONEntity(userCard.CardId);
            // A card with no master entry gives 0 HP.
            if (masterCard != null)
            {
                CardRarity cardRarity = CardRarity.getInstance((byte)masterCard.Rare);
                // The result grows linearly with level: rarity Hp 20 at level 10 gives 200.
                hp = cardRarity.Hp * level;
            }
            return hp;
        }

        public long CalculateAttackFromLevel(UserCardTableEntity userCard, uint level)
        {
            long attack = 0;
            MasterCardTableEntity masterCard = GetCardMasterListJSONEntity(userCard.CardId);
            if (masterCard != null)
            {
                CardRarity cardRarity = CardRarity.getInstance((byte)masterCard.Rare);
                attack = cardRarity.Attack * level;
            }
            return attack;
        }

        /// <summary>
        /// HPの上限
        /// </summary>
        public uint GetMaxBoostHp(UserCardTableEntity userCard)
        {
            MasterCardTableEntity masterCard = GetCardMasterListJSONEntity(userCard.CardId);
            // A card with no master entry gets a cap of 0.
            if (masterCard == null) return 0;

            return GetMaxBoostHp(masterCard);
        }

        public uint GetMaxBoostHp(MasterCardTableEntity masterCard)
        {
            uint maxBoostHp = 0;
            CardRarity cardRarity = CardRarity.getInstance((byte)masterCard.Rare);
            maxBoostHp = cardRarity.BoostLimitHp;

            return maxBoostHp;
        }

        /// <summary>
        /// Exec GetMaxBoostHp()で取ってきたカード情報のBoostHpが突破限界値をマックスと判断しているかどうか
        /// </summary>
        public bool IsMaxBoostHp(UserCardTableEntity userCard)
        {
            // Only an exact match counts as capped. A card with no master entry has cap 0, so it
            // is capped only when BoostHp is 0.
            ushort maxBoostHp = (ushort)GetMaxBoostHp(userCard);
            if (maxBoostHp == userCard.BoostHp) return true;

            return false;
        }


        /// <summary>
        /// 攻撃力の上限
        /// </summary>
        public uint GetMaxBoostAttack(UserCardTableEntity userCard)
        {
            MasterCardTableEntity masterCard = GetCardMasterListJSONEntity(userCard.CardId);
            if (masterCard == null) return 0;

            return GetMaxBoostAttack(masterCard);
        }

        public uint GetMaxBoostAttack(MasterCardTableEntity masterCard)
        {
            uint maxBoostAttack = 0;
            CardRarity cardRarity = CardRarity.getInstance((byte)masterCard.Rare);
            maxBoostAttack = cardRarity.BoostLimitAttack;

            return maxBoostAttack;
        }

        /// <summary>
        /// Exec GetMaxBoostAttack()で取ってきたカード情報のBoostAtkが突破限界値をマックスと判断しているかどうか
        /// </summary>
        public bool IsMaxBoostAttack(UserCardTableEntity userCard)
        {
            // Same rule as IsMaxBoostHp, using BoostAtk and the attack cap.
            ushort maxBoostAttack = (ushort)GetMaxBoostAttack(userCard);
            if (maxBoostAttack == userCard.BoostAtk) return true;

            return false;
        }


        /// <summary>
        /// シンクロ上げ値取得
        /// </summary>
        public ushort GetBoostLevel(UserCardTableEntity userCard)
        {
            // This is the absorption count times a configured factor: 3 absorptions with a factor
            // of 5 give 15. A non-numeric config value makes ushort.Parse throw.
            ushort multiplication = ushort.Parse(DataApiBroker.GetDataConfig("boost_same_sync_lv_by_point").ConfigValue);
            return (ushort)(GetBoostLevelCount(userCard) * multiplication);
        }

        /// <summary>
        /// シンクロ素材吸収回数取得
        /// </summary>
        public ushort GetBoostLevelCount(UserCardTableEntity userCard)
        {
            // A null card counts as zero absorptions.
            if (userCard == null) return 0;
            return userCard.BoostSameSync;
        }

        /// <summary>
        /// シンクロ上げ値の上限
        /// </summary>
        public bool IsMaxBoostLevel(UserCardTableEntity userCard)
        {
            ushort boostSameSyncMax = ushort.Parse(DataApiBroker.GetDataConfig("boost_same_sync_max").ConfigValue);
            // The comparison uses >=, so a count above the configured max also counts as capped.
            if (GetBoostLevelCount(userCard) >= boostSameSyncMax) return true;
            return false;
        }

        /// <summary>
        /// 熟練度
        /// </summary>
        public ushort GetBoostSkillLevel(UserCardTableEntity userCard)
        {
            // Both a null card and a stored value of 0 are treated as skill level 1.
            if (userCard == null) return 1;
            ushort skillCnt = userCard.BoostSkillLv;
            if (skillCnt == 0) skillCnt = 1;
            return skillCnt;
        }

        /// <summary>
        /// 熟練度上限
        /// </summary>
        public bool IsMaxBoostSkillLevel(UserCardTableEntity userCard)
        {
            ushort boostSkillLvMax = ushort.Parse(DataApiBroker.GetDataConfig("boost_skill_lv_max").ConfigValue);
            // Because the minimum level is 1, a configured max of 1 makes every card count as
            // capped.
            if (GetBoostSkillLevel(userCard) >= boostSkillLvMax) return true;
            return false;
        }

        public bool IsEnableGrowing(UserCardTableEntity userCard)
        {
            if (userCard == null) return false;
            // An id of 0 means there is no real card, so it cannot be enhanced.
            if (userCard.UniqueCardId == 0 || userCard.CardId == 0) return false;
            //タマゴ判定
            MasterCardTableEntity masterCard = null;
            // The master entry comes from CardApplicationContext, not from this service's
            // dictionary. Without that context, the card is rejected.
            if (CardApplicationContext.Instance != null) masterCard = CardApplicationContext.Instance.GetMasterCard(userCard.CardId);
            if (masterCard == null) return false;
            // Only cards in the human category can be enhanced.
            if (masterCard.CardCategory != MasterCardTableEntity.CATEGORY_HUMAN) return false;

            //レベルマックスでなければ、強化出来る
            if (!IsBeyondMaxLevel(userCard)) return true;
            //↑を抜けて、HPか攻撃力の突破限界値がマックスでなければ、強化出来る
            if (!IsMaxBoostHp(userCard) || !IsMaxBoostAttack(userCard)) return true;

            //熟練度
            if (!IsMaxBoostSkillLevel(userCard)) return true;

            //上記全てに該当しなければ、強化出来ない
            return false;
        }

        public bool IsEnableMaterial(UserCardTableEntity baseCard, UserCardTableEntity selectCard)
        {
            // Both cards must be present, and the candidate material must have non-zero ids.
            if (baseCard == null || selectCard == null) return false;
            if (selectCard.UniqueCardId == 0 || selectCard.CardId == 0) return false;
            CardMasterListJSONEntity baseMasterCard = null;
            CardMasterListJSONEntity selectMasterCard = null;
            if (CardApplicationContext.Instance != null)
            {
                // The master entries are loaded with their skill ids because the skill-type match
                // below needs them.
                baseMasterCard = CardApplicationContext.Instance.GetMasterCardWithSkillIdList(baseCard.CardId); //マスターカードのBattleSkilll取得
                selectMasterCard = CardApplicationContext.Instance.GetMasterCardWithSkillIdList(selectCard.CardId); //マスターカードのBattleSkilll取得
            }
            if (baseMasterCard == null || selectMasterCard == null) return false;

            bool isHpMaterial = (selectMasterCard.CardCategory == MasterCardTableEntity.CATEGORY_ANCIENT_DOCUMENT_HP);
            bool isAttackMaterial = (selectMasterCard.CardCategory == MasterCardTableEntity.CATEGORY_ANCIENT_DOCUMENT_ATTACK);
            //レベルマックスでなければ、素材に出来る
            if (!IsMaxLevel(baseCard)) return true;
            //↑を抜けて、HPカードを素材に出来る
            if (isHpMaterial && !IsMaxBoostHp(baseCard)) return true;
            //↑を抜けて、Attackカードを素材に出来る
            if (isAttackMaterial && !IsMaxBoostAttack(baseCard)) return true;

            //↑を抜けて、同じカードであれば、シンクロ素材になる
            if (baseCard.CardId == selectCard.CardId && !IsMaxBoostLevel(baseCard)) return true;

            //↑を抜けて、熟練度限界値がマックスでなければ、
            if (!IsMaxBoostSkillLevel(baseCard))
            {
                var baseSkillList = baseMasterCard.GetCardSkillListByCategory(SkillTableEntity.CATEGORY.BATTLE);
                // Only the first battle skill of each card is compared. A base whose first battle
                // skill has a SkillLevelType of 0 cannot take skill materials.
                if (baseSkillList != null && baseSkillList.Count > 0 && baseSkillList[0].SkillLevelType != 0)
                {
                    ushort baseSkillKoukan = baseSkillList[0].SkillLevelType;
                    var selectSkillList = selectMasterCard.GetCardSkillListByCategory(SkillTableEntity.CATEGORY.BATTLE);
                    // For example, a base type of 3 and a candidate whose first battle skill is
                    // also type 3 is accepted.
                    if (selectSkillList != null && selectSkillList.Count > 0 && selectSkillList[0].SkillLevelType == baseSkillKoukan) //交換属性一致
                    {
                        return true;
                    }
                }
            }
            //上記全てに該当しなければ、強化出来ない
            return false;
        }
    }
}
