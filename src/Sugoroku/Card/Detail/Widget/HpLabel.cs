/*
 * Shows a card's HP through the StatusBaseLabel base. It supplies the skill status types that
 * count as HP boosts. Owned cards pass their current HP from the card service, BoostHp and true.
 * Master cards pass their HP, a boost of 0 and false.
 */
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
using UnityEngine;
namespace Sugoroku.Card.Detail.Widget
{
    public class HpLabel : StatusBaseLabel
    {
        // Use this for initialization
        void Start () {
        }

        /// <summary>
        /// Both HP_UP and ATKHP_UP count as HP skills; every other type returns false.
        /// </summary>
        protected override bool IsEnableSpecialSkillType(byte skillType) {
            if (skillType == (byte) SkillTableEntity.STATUS_TYPE.HP_UP) {
                return (true);
            }
            if  (skillType == (byte) SkillTableEntity.STATUS_TYPE.ATKHP_UP) {
                return (true);
            }
            return (false);
        }

		public void SetHp(UserCardTableEntity userCard)
		{
			if (userCard != null){
				GameObject gameObject = GameObject.Find("Card Application Context");
				var context = gameObject.GetComponent<CardApplicationContext>();
				var service = new CardApplicationService(context.MasterCardDictionary);

				// Passing true marks owned-card values, as opposed to the master-card call below,
				// which passes false with no boost.
				this.SetStatusValue(userCard.CardId, service.GetCurrentHp(userCard), userCard.BoostHp, true);
                // The log runs only when the base has assigned ViewLabel.
                if  (this.ViewLabel != null) {
				    Log.i("Hp --> " + this.ViewLabel.text);
                }
			}
        }

		public void SetHp(MasterCardTableEntity masterCard)
		{
			if (masterCard != null)
			{
				var gameObject = GameObject.Find("Card Application Context");
				var cardContext = gameObject.GetComponent<CardApplicationContext>();
				var cardService = new CardApplicationService(cardContext.MasterCardDictionary);

				// Master cards have no boost of their own, so 0 is passed along with false.
				this.SetStatusValue(masterCard.CardId, cardService.GetCurrentHp(masterCard), 0, false);
                if  (this.ViewLabel != null) {
				    Log.i("Hp --> " + this.ViewLabel.text);
                }
			}
		}
	}
}
