/*
 * A deck screen card finds its deck from its window object's name and its card from its position
 * among sibling objects. It then computes plain attack and cost values, along with the values
 * raised or changed by an active special-effect skill. Subclasses supply the card list and the
 * actual display. While a special effect is active, Update alternates the labels between the plain
 * and special values every two seconds. The static ResetView refreshes every card in one deck
 * window.
 */
using UnityEngine;
using System.Collections.Generic;
using Sugoroku.Api.Db.User;
using Sugoroku.Api.Db.Master;
using Sugoroku.Card;
using Sugoroku.Card.Formation;

/// <summary>
/// デッキ画面の1枚のカード。"BaseWindow{デッキID}/parts" の子で、子の順番がデッキ内の位置。
/// 特殊効果スキルがあるときは通常値と特殊効果値を一定時間ごとに切り替えて表示する。
/// </summary>
public abstract class DeckCard : MonoBehaviour
{
	protected enum VIEW_MODE : byte
	{
		NONE,
		NORMAL,
		SPECIAL
	}

	// 表示を切り替える間隔(秒)
	private const float VIEW_CHANGE_INTERVAL = 2f;

	protected UILabel lblAttack;
	protected UILabel lblCost;
	protected VIEW_MODE viewMode = VIEW_MODE.NONE;
	// 最後に表示を切り替えた時刻
	protected float viewChangeTime;

	private bool activeSpecial;
	private long attackValue;
	private long specialAttackValue;
	private int costValue;
	private int specialCostValue;

	/// <summary>
	/// Supplies the cards of a deck. SetStatus indexes the returned list by sibling position, so it
	/// must line up with the child order.
	/// </summary>
	protected abstract IList<UserCardTableEntity> getUserCardList (CardApplicationContext cardContext, DeckTableEntity deck);

	/// <summary>
	/// Subclasses are expected to call SetSpecialEffectSkill and ResetView so that the values and
	/// labels are filled in.
	/// </summary>
	protected abstract UserCardTableEntity SetStatus (CardApplicationContext cardContext, UserCardTableEntity usercard);

	protected virtual bool checkActiveSpecial (SkillTableEntity skill, bool fFriend)
	{
		return skill != null && SpecialEffectSkillManager.Instance.isEnableSpecialEffectSkillInActiveEvent (skill, fFriend);
	}

	// 自分のデッキと位置のカードを読み直して表示する
	public void SetStatus ()
	{
		CardApplicationContext cardContext = GameObject.Find ("Card Application Context").GetComponent<CardApplicationContext> ();
		// The grandparent is named "BaseWindow" plus the deck ID, so "BaseWindow3" gives deck 3.
		// Any other name makes sbyte.Parse throw.
		sbyte deckId = sbyte.Parse (transform.parent.parent.name.Substring ("BaseWindow".Length));
		DeckTableEntity deck = SingletonMonoBehaviour<CardFormationContext>.Instance.GetDeck (deckId);
		IList<UserCardTableEntity> userCardList = getUserCardList (cardContext, deck);
		SetStatus (cardContext, userCardList [transform.GetSiblingIndex ()]);
	}

	// 通常値と特殊効果スキル込みの値を求める
	protected void SetSpecialEffectSkill (CardApplicationContext cardContext, UserCardTableEntity usercard)
	{
		CardApplicationService service = new CardApplicationService (cardContext.MasterCardDictionary);
		attackValue = service.GetCurrentAttack (usercard);
		costValue = service.GetCost (usercard, false);
		// Special values start equal to the plain ones, so a skill that changes only attack or
		// only cost leaves the other value as is.
		specialAttackValue = attackValue;
		specialCostValue = costValue;
		SkillTableEntity skill = SpecialEffectSkillManager.Instance.getSpecialEffectSkillDataInUserCard (cardContext, usercard, null);
		activeSpecial = checkActiveSpecial (skill, usercard.isFriend);
		if (!activeSpecial) {
			return;
		}
		// Only status skills of type 1 change attack. Cost skills replace the cost with
		// EffectValue1 read as an sbyte.
		if (skill.Category == (byte)SkillTableEntity.CATEGORY.SPECIAL_STATUS && skill.Type == 1) {
			specialAttackValue = SpecialEffectSkillManager.Instance.getStatusUpValue (skill, (int)attackValue);
		} else if (skill.Category == (byte)SkillTableEntity.CATEGORY.SPECIAL_COST) {
			specialCostValue = (sbyte)skill.EffectValue1;
		}
	}

	// 表示を初めのモードに戻す
	protected void ResetView ()
	{
		viewChangeTime = Time.time;
		// Display starts on the special values when a special effect is active, and the switch
		// timer restarts.
		changeViewMode (activeSpecial ? VIEW_MODE.SPECIAL : VIEW_MODE.NORMAL);
	}

	// 指定デッキのカードを表示し直す。巻き戻されたデッキはカードも読み直す。
	public static void ResetView (sbyte deckId, bool rollBack)
	{
		GameObject window = GameObject.Find ("BaseWindow" + deckId);
		if (window == null) {
			return;
		}
		Transform parts = window.transform.FindChild ("parts");
		for (int i = 0; i < parts.childCount; i++) {
			DeckCard card = parts.GetChild (i).GetComponent<DeckCard> ();
			if (card == null) {
				continue;
			}
			// A rollback re-reads the cards from the deck. Otherwise only the display is reset,
			// and cards whose attack label is not set yet are skipped.
			if (rollBack) {
				card.SetStatus ();
			} else if (card.lblAttack != null) {
				card.ResetView ();
			}
		}
	}

	protected virtual void Update ()
	{
		// Nothing toggles until a mode has been set by ResetView. After that, it toggles at most
		// once per VIEW_CHANGE_INTERVAL.
		if (!activeSpecial || viewMode == VIEW_MODE.NONE || Time.time - viewChangeTime < VIEW_CHANGE_INTERVAL) {
			return;
		}
		viewChangeTime = Time.time;
		changeViewMode (viewMode == VIEW_MODE.NORMAL ? VIEW_MODE.SPECIAL : VIEW_MODE.NORMAL);
	}

	protected virtual void changeViewMode (VIEW_MODE mode)
	{
		viewMode = mode;
		// The labels are read through the getters below, so viewMode must be assigned first.
		lblAttack.text = getAttackValue ().ToString ();
		lblCost.text = getCostValue ().ToString ();
	}

	protected long getAttackValue ()
	{
		return viewMode == VIEW_MODE.SPECIAL ? specialAttackValue : attackValue;
	}

	protected int getCostValue ()
	{
		return viewMode == VIEW_MODE.SPECIAL ? specialCostValue : costValue;
	}
}
