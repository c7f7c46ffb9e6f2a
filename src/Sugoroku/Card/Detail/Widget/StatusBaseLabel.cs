/*
 * Base for status labels that cycle between the plain value, the boost amount and a special effect
 * skill value. SetStatusValue loads the numbers, picks the starting mode and renders the text.
 * ChangeViewMode advances the mode and GetViewText renders it. Subclasses decide which special
 * skill types count.
 */
using UnityEngine;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Detail.Widget
{	
	public abstract class StatusBaseLabel : BlinkDetailLabel
	{
		protected enum VIEW_MODE : byte {
			NORMAL = 0,
			BOOST = 1,
			SPECIAL = 2,
			MAX
		};

		// 現在の表示モード
		protected VIEW_MODE Current;
		
		// ステータス値(ブランク値)
		protected long NormalValue;
		// ステータスブースト値
		protected long BoostValue;
		// 特殊効果スキルのブースト値
		protected long SpecialValue;
		// 特殊効果スキルによるブースト値が含まれている
		protected bool ViewSpecialFlg;
		
		//------------------------------------
		// 特殊効果スキルの効果が有効か判定
		//------------------------------------
		protected abstract bool IsEnableSpecialSkillType (byte skillType);

		//------------------------------------
		override protected void ChangeViewMode ()
		{
			// Steps to the next mode modulo MAX (3), so NORMAL, BOOST and SPECIAL wrap back to
			// NORMAL. With ViewSpecialFlg false, BOOST (1) + 1 lands on SPECIAL and is reset, so
			// the cycle becomes NORMAL, BOOST, NORMAL.
			Current = ( VIEW_MODE )( (byte)Current + 1 );
			Current = ( VIEW_MODE )( (byte)Current % (byte)VIEW_MODE.MAX );
			
			if( Current == VIEW_MODE.SPECIAL && !ViewSpecialFlg ) {
				// 特殊効果スキル経由のブーストがない場合はスキップ
				Current = VIEW_MODE.NORMAL;
			}
		}
		
		//------------------------------------
		override protected string GetViewText ()
		{
			switch( Current ) {
			case VIEW_MODE.NORMAL:
				return NormalValue.ToString( "#,0" );
			case VIEW_MODE.BOOST:
				return "[FFFF00]+" + BoostValue.ToString( "#,0" );
			case VIEW_MODE.SPECIAL:
				// A zero SpecialValue falls back to the plain value. This happens when the skill
				// qualified for SPECIAL mode but IsEnableSpecialSkillType rejected its type.
				if( SpecialValue == 0 ) return NormalValue.ToString( "#,0" );
				return "[FF00FF]" + SpecialValue.ToString( "#,0" );
			}
			return "0";
		}

		//-------------------------------------
		protected void SetStatusValue (int cardId, long normalValue, int boostValue, bool fMove) {
			CardApplicationContext Context =
				GameObject.Find ("Card Application Context").GetComponent <CardApplicationContext> ();
			// For a card missing from MasterCardDictionary, every field and the label text stay
			// unchanged.
			if( ! Context.MasterCardDictionary.ContainsKey( cardId ) ) return;
			
			NormalValue = normalValue;
			BoostValue = boostValue;
			Current = VIEW_MODE.NORMAL;
			timeby = Time.time;
			MoveFlg = fMove;
			
			SpecialValue = 0;
			ViewSpecialFlg = false;
			if( MoveFlg ) {
				// 移動時はスキル経由のステータを取得
				var skillMaster = SpecialEffectSkillManager.Instance.getSpecialEffectSkillData( Context, (uint)cardId, null );
				if( SpecialEffectSkillManager.Instance.isEnableSpecialEffectSkillInActiveEvent( skillMaster, false ) &&
					skillMaster.Category == (byte)SkillTableEntity.CATEGORY.SPECIAL_STATUS ) {
					// 特殊効果を利用する特殊効果は ATTACK,DEFENCE,DRDAWの場合のみ有効
					if( IsEnableSpecialSkillType( skillMaster.Type ) ) {
						//特殊効果スキルの情報を取得
						SpecialValue =
							SpecialEffectSkillManager.Instance.getStatusUpValue( skillMaster, (int)NormalValue );
					}
					// Mode SPECIAL and the flag are set whenever the skill is active and in
					// category SPECIAL_STATUS, even when the type check fails and SpecialValue
					// stays 0. A later ChangeViewMode then goes 2 + 1 = 3, 3 % 3 = 0, back to
					// NORMAL.
					Current = VIEW_MODE.SPECIAL;
					ViewSpecialFlg = true;
				}
			}

			ViewLabel = this.gameObject.GetComponent <UILabel> ();
			ViewLabel.text = GetViewText ();
		}
	}
}
