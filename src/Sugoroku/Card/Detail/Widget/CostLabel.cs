/*
 * Shows a card's cost on a UILabel. When an active-event special skill of the cost category
 * applies, it can also show a special cost. Both public setters go through SetCostValue. That
 * method returns early for card ids missing from the master dictionary, resets the display state,
 * and looks up the special skill only when fMove is true, which is the user-card path.
 * ChangeViewMode and GetViewText are overrides of BlinkDetailLabel hooks. They alternate between
 * the two values only once ViewSpecialFlg has been set.
 */
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
using UnityEngine;
namespace Sugoroku.Card.Detail.Widget
{
    public class CostLabel : BlinkDetailLabel
    {
        protected enum VIEW_MODE : byte
        {
            NORMAL = 0,
            SPECIAL,
            MAX
        }
        protected sbyte NormalValue = 0;
        protected sbyte SpecialValue = 0;
        /// <summary>
        /// Set only when a special cost skill was found; until then ChangeViewMode does nothing.
        /// </summary>
        protected bool ViewSpecialFlg = false;
        protected CostLabel.VIEW_MODE Current = CostLabel.VIEW_MODE.NORMAL;

        protected override void ChangeViewMode() {
            if (!ViewSpecialFlg) {
                return;
            }

            // With MAX = 2, NORMAL (0) becomes (0+1)%2 = SPECIAL, and SPECIAL (1) becomes (1+1)%2
            // = NORMAL.
            this.Current = (VIEW_MODE) ((((byte) this.Current) + 1) % (byte) VIEW_MODE.MAX);
        }

        protected override string GetViewText() {
            switch (this.Current) {
                case VIEW_MODE.NORMAL :
                    return this.NormalValue.ToString("#,0");
                case VIEW_MODE.SPECIAL :
                    // The NGUI colour tag "[FF00FF]" draws the special cost in magenta. "#,0"
                    // groups thousands.
                    return "[FF00FF]" + this.SpecialValue.ToString("#,0");
            }
            // Fallback for any Current value outside NORMAL and SPECIAL.
            return "0";
        }

        protected void SetCostValue(int cardId, sbyte normalValue, bool fMove) {
            var gameObject = GameObject.Find("Card Application Context");
            var cardContext = gameObject.GetComponent<CardApplicationContext>();

            // For an unknown card id, the label and every field keep their previous values, and
            // ViewLabel may still be null.
            if (!cardContext.MasterCardDictionary.ContainsKey(cardId)) {
                return;
            }

            this.NormalValue = normalValue;
            this.Current = VIEW_MODE.NORMAL;
            // The set time goes into the inherited timeby field, and fMove goes into the inherited
            // MoveFlg.
            this.timeby = Time.time;
            this.MoveFlg = fMove;
            this.SpecialValue = 0;
            this.ViewSpecialFlg = false;
            // The master-card setter passes false, so only owned cards can get a special cost.
            if (this.MoveFlg) {
                SkillTableEntity    skillTableEntity;
                skillTableEntity = SpecialEffectSkillManager.Instance.getSpecialEffectSkillData(cardContext, (uint) cardId);
                if (SpecialEffectSkillManager.Instance.isEnableSpecialEffectSkillInActiveEvent( skillTableEntity, false )) {
                    // --------------------------------------------------
                    // -> コストを強制的に得る特殊スキル.
                    // --------------------------------------------------
                    if  (skillTableEntity.Category == (byte) SkillTableEntity.CATEGORY.SPECIAL_COST) {
                        // EffectValue1 becomes the special cost, and the label starts on SPECIAL.
                        this.SpecialValue = (sbyte) skillTableEntity.EffectValue1;
                        this.Current = VIEW_MODE.SPECIAL;
                        this.ViewSpecialFlg = true;
                    }
                }
            }
            // ViewLabel is assigned only here, so after an early return it can still be null. That
            // is why both setters check it before logging.
            this.ViewLabel = this.gameObject.GetComponent<UILabel>();
            this.ViewLabel.text = this.GetViewText();
        }

        public void SetCost(UserCardTableEntity userCard) {
            if (userCard != null) {
                GameObject              gameObject = GameObject.Find("Card Application Context");
                CardApplicationContext  cardContext = gameObject.GetComponent<CardApplicationContext>();
                CardApplicationService  cardService = new CardApplicationService(cardContext.MasterCardDictionary);

                // The cost is cast to sbyte. A value above 127 wraps, for example 130 becomes
                // -126.
                this.SetCostValue(userCard.CardId, (sbyte)cardService.GetCost(userCard, false), true);
                if  (this.ViewLabel != null) {
                    Log.i( "Cost --> " + this.ViewLabel.text );
                }
            }
        }

        public void SetCost(MasterCardTableEntity masterCard) {
            if (masterCard != null) {
                // fMove is false, so no special skill lookup is made and only the master Cost is
                // shown.
                this.SetCostValue(masterCard.CardId, (sbyte)masterCard.Cost, false);
                if (this.ViewLabel != null) {
                    Log.i("Cost --> " + this.ViewLabel.text);
                }
            }
        }
    }
}
