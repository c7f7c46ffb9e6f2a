/*
 * Shows a card's current attack in the detail view. It works the value out through
 * CardApplicationService over the context's master card table and passes it to the StatusBaseLabel
 * base for display. Attack-up and attack-and-HP-up special skills count as skills that affect this
 * value.
 */
using UnityEngine;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Detail.Widget
{
    public class AttackLabel : StatusBaseLabel
    {
        public AttackLabel()
        {
        }

        protected override bool IsEnableSpecialSkillType(byte skillType)
        {
			if (skillType == (byte) SkillTableEntity.STATUS_TYPE.ATK_UP)
			{
				return true;
            }
			if (skillType == (byte) SkillTableEntity.STATUS_TYPE.ATKHP_UP)
			{
				return true;
            }
			return false;
		}

        /// <summary>
        /// A null card leaves the label untouched. A user card also passes its attack boost and
        /// true, while a master card passes zero and false.
        /// </summary>
        public void SetAttack(UserCardTableEntity userCard)
        {
			if (userCard != null)
			{
                CardApplicationContext cardContext = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
                // A new service is built on each call over the shared master dictionary.
                CardApplicationService cardService = new CardApplicationService(cardContext.MasterCardDictionary);
                SetStatusValue(userCard.CardId, cardService.GetCurrentAttack(userCard), userCard.BoostAtk, true);
                if (this.ViewLabel != null)
                {
                    Log.i("Attack --> " + ViewLabel.text);
                }
            }
        }

        public void SetAttack(MasterCardTableEntity masterCard)
        {
			if (masterCard != null)
			{
                CardApplicationContext cardContext = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
                CardApplicationService cardService = new CardApplicationService(cardContext.MasterCardDictionary);
                SetStatusValue(masterCard.CardId, cardService.GetCurrentAttack(masterCard), 0, false);
                if (this.ViewLabel != null)
                {
                    Log.i("Attack --> " + ViewLabel.text);
                }
            }
        }
    }
}
