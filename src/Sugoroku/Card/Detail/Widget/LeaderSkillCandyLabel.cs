/*
 * Shows a card's leader-skill candy value, taken from SkillLabel.GetSkillCandy with the LEADER
 * category. If an active-event special leader skill lowers the battle initial turn count, it also
 * shows a reduced value. Both overloads store NormalValue and compute SpecialValue. They then bind
 * ViewLabel and the first child's label as the turn caption, and write the text. SetViewColor
 * colours both labels for the current mode and does nothing until both are bound.
 */
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
using System;
using UnityEngine;
namespace Sugoroku.Card.Detail.Widget
{
	public class LeaderSkillCandyLabel : SkillLabel
	{
		protected enum VIEW_MODE : byte {
			NORMAL = 0,
			SPECIAL,
			MAX
		}

		/// <summary>
		/// Stays SPECIAL once the reduce-turn skill sets it; neither setter sets it back to NORMAL.
		/// </summary>
		protected LeaderSkillCandyLabel.VIEW_MODE	Current = VIEW_MODE.NORMAL;

		protected byte							NormalValue = 0;
		protected byte							SpecialValue = 0;
		/// <summary>
		/// The first child's UILabel; it is coloured together with ViewLabel.
		/// </summary>
		private UILabel							turnCaptionLabel;

		protected override void ChangeViewMode() {
			// Unlike CostLabel, this toggles with no flag check: NORMAL becomes SPECIAL and
			// SPECIAL becomes NORMAL.
			this.Current = (VIEW_MODE) ((((byte) Current) + 1) % (byte) VIEW_MODE.MAX);
		}

		protected override string GetViewText() {
			switch (Current) {
				case VIEW_MODE.NORMAL :
					return this.NormalValue.ToString("#,0");
				case VIEW_MODE.SPECIAL :
					return this.SpecialValue.ToString("#,0");
			}
			return "0";
		}

		protected override void SetViewColor() {
			if ((ViewLabel == null) || (turnCaptionLabel == null)) {
				return;
			}
			switch (Current) {
				case VIEW_MODE.NORMAL :
					// Orange, about (0.996, 0.663, 0), from 0xFE/255 and 0xA9/255.
					ViewLabel.color         = new Color( (0xFE / 255f), (0xA9 / 255f), 0x00 );
					turnCaptionLabel.color  = new Color( (0xFE / 255f), (0xA9 / 255f), 0x00 );
					break;
				case VIEW_MODE.SPECIAL :
					// Magenta, marking the reduced value.
					ViewLabel.color         = new Color( 1, 0, 1 );
					turnCaptionLabel.color  = new Color( 1, 0, 1 );
					break;
			}
		}

		private void SetSpecialEffectSkillReduceTurnValue(int cardId, byte srcValue) {
			// Defaults: SpecialValue equals the source value and MoveFlg is false. They stay that
			// way if there is no card context or no matching skill.
			this.SpecialValue = srcValue;
			this.MoveFlg = false;
            var cardContext = ObjectAccess.getCardContext();
            if (cardContext == null){
                return;
            }

			SkillTableEntity    skillTableEntity;
			skillTableEntity = SpecialEffectSkillManager.Instance.getSpecialEffectSkillData(cardContext, (uint) cardId);
			if (SpecialEffectSkillManager.Instance.isEnableSpecialEffectSkillInActiveEvent( skillTableEntity, false )) {
				// --------------------------------------------------
				// -> バトルの手数を１つ減らす.
				// --------------------------------------------------
				if  (skillTableEntity.Category == (byte) SkillTableEntity.CATEGORY.SPECIAL_LEADER) {
					if  (skillTableEntity.Type == (byte) SkillTableEntity.TYPE.TYPE_BATTLE_INITIAL_TURN_COUNT) {
						// The value is computed in int and then cast to byte. For example, 5 minus
						// an effect of 1 gives 4, but 1 minus 2 wraps to 255.
						this.SpecialValue = (byte) (srcValue - (byte)skillTableEntity.EffectValue1);
						this.Current = VIEW_MODE.SPECIAL;
						// MoveFlg is set to true only when the turn reduction applies.
						this.MoveFlg = true;
					}
				}
			}
		}

		public void SetLeaderSkillCandy(UserCardTableEntity userCard)
		{
			if (userCard != null){
				this.NormalValue = this.GetSkillCandy( userCard, SkillTableEntity.CATEGORY.LEADER );
				this.SetSpecialEffectSkillReduceTurnValue( userCard.CardId, this.NormalValue);

				this.ViewLabel = this.gameObject.GetComponent<UILabel>();
				// The turn caption label must be the first child of this object.
				this.turnCaptionLabel = this.gameObject.transform.GetChild(0).GetComponent<UILabel>();
				this.ViewLabel.text = this.GetViewText();

				Debug.Log("Leader skill candy --> " + this.ViewLabel.text);
			}
		}
		public void SetLeaderSkillCandy(MasterCardTableEntity masterCard)
		{
            if (masterCard != null){
                this.NormalValue = this.GetSkillCandy( masterCard, SkillTableEntity.CATEGORY.LEADER );
                this.SetSpecialEffectSkillReduceTurnValue( masterCard.CardId, this.NormalValue);

                this.ViewLabel = this.gameObject.GetComponent<UILabel>();
                this.turnCaptionLabel = this.gameObject.transform.GetChild(0).GetComponent<UILabel>();
                this.ViewLabel.text = this.GetViewText();

                Debug.Log("Leader skill candy --> " + this.ViewLabel.text);
            }
		}
	}
}
