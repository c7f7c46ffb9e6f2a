/*
 * Shows the battle skill's candy count. When an always-on special leader effect lowers the
 * battle's initial turn count in an active event, the label alternates between the normal and the
 * reduced value. The Set methods fill both values and turn blinking on through MoveFlg;
 * BlinkDetailLabel's Update then drives ChangeViewMode, GetViewText and SetViewColor.
 */
using UnityEngine;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Detail.Widget
{
	public class BattleSkillCandyLabel : SkillLabel
	{
		public BattleSkillCandyLabel ()
		{
		}

		protected enum VIEW_MODE : byte
		{
			NORMAL,
			SPECIAL,
			MAX,	// 最大数取得用定義。必ず最後に定義すること
		}

		protected VIEW_MODE Current = VIEW_MODE.NORMAL;

		protected byte NormalValue = 0;
		protected byte SpecialValue = 0;

		private UILabel turnCaptionLabel = null;

		protected override void ChangeViewMode()
		{
			// Steps through the modes and wraps: NORMAL (0) goes to 1, and SPECIAL (1) goes to
			// (1+1)%2 = 0.
			Current = (VIEW_MODE)(((byte)Current + 1) % (byte)VIEW_MODE.MAX);
		}

		protected override string GetViewText()
		{

			switch (Current)
			{
			case VIEW_MODE.NORMAL:
				// A byte never exceeds 255, so the "#,0" format never inserts a group separator.
				return NormalValue.ToString("#,0");
			case VIEW_MODE.SPECIAL:
				return SpecialValue.ToString("#,0");
			}
			return "0";
		}

		protected override void SetViewColor()
		{
			// Needs both labels, so it does nothing until a Set method has fetched them.
			if (this.ViewLabel == null || this.turnCaptionLabel == null) return;
			switch(Current)
			{
			case VIEW_MODE.NORMAL:
				this.ViewLabel.color = new Color(0.99607843f, 0.6627451f, 0); 
				this.turnCaptionLabel.color = new Color(0.99607843f, 0.6627451f, 0); 
				break;
			case VIEW_MODE.SPECIAL:
				this.ViewLabel.color = new Color(1f, 0, 1f); 
				this.turnCaptionLabel.color = new Color(1f, 0, 1f); 
				break;
			}
		}

		private void SetSpecialEffectSkillReduceTurnValue(int cardId, byte srcValue)
		{
			SpecialValue = srcValue;
			// Blinking is off unless the effect check below passes, in which case both the special
			// value and the mode are switched.
			MoveFlg	= false;
			
			// 常時発動特効でのターン数操作
			CardApplicationContext context = ObjectAccess.getCardContext();
			if (context == null) return;
			SkillTableEntity skillData = SpecialEffectSkillManager.Instance.getSpecialEffectSkillData(context, (uint)cardId, null);
			if (SpecialEffectSkillManager.Instance.isEnableSpecialEffectSkillInActiveEvent(skillData, false) && skillData.Category == (byte)SkillTableEntity.CATEGORY.SPECIAL_LEADER && skillData.Type == (byte)SkillTableEntity.TYPE.TYPE_BATTLE_INITIAL_TURN_COUNT)
			{
				// Example: 5 candy with an effect value of 2 shows 3. An effect larger than the
				// candy wraps through the byte cast, so 2 minus 3 shows 255.
				SpecialValue = (byte)(srcValue - (byte)skillData.EffectValue1);
				Current	= VIEW_MODE.SPECIAL;
				MoveFlg	= true;
			}
		}

		public void SetBattleSkillCandy(UserCardTableEntity userCard)
		{
			NormalValue = GetSkillCandy(userCard, SkillTableEntity.CATEGORY.BATTLE);
			SetSpecialEffectSkillReduceTurnValue(userCard.CardId, NormalValue );
			
			ViewLabel = gameObject.GetComponent<UILabel>();
            // The first child of this object must hold the turn caption UILabel, or GetChild
            // throws.
            turnCaptionLabel = gameObject.transform.GetChild(0).GetComponent<UILabel>();
            // The first text is set directly, without a fade. When the effect applies it already
            // shows the reduced value, because Current was switched to SPECIAL.
            ViewLabel.text = GetViewText();
			
			Debug.Log("Battle skill candy --> " + ViewLabel.text);
			
		}
		
		public void SetBattleSkillCandy(MasterCardTableEntity masterCard)
		{
			NormalValue = GetSkillCandy(masterCard, SkillTableEntity.CATEGORY.BATTLE);
			SetSpecialEffectSkillReduceTurnValue(masterCard.CardId, NormalValue );

			ViewLabel = gameObject.GetComponent<UILabel>();
            turnCaptionLabel = gameObject.transform.GetChild(0).GetComponent<UILabel>();
            ViewLabel.text = GetViewText();

            Debug.Log("Battle skill candy --> " + ViewLabel.text);

		}
	}
}
