/*
 * Shows one deck card on the main screen as a specialised DeckCard. SetStatus fills a friend slot
 * whose UniqueCardId is 0 from FriendMenu.FriendData and swaps in the non-friend mark when needed.
 * It then loads the card thumbnail into the face sprite and binds the attack and cost labels. In
 * category 3 it also applies special-effect skills, judged against the current event category and
 * version. The NORMAL display mode is replaced by SPECIAL before the labels are refreshed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Db.User;
using Sugoroku.Api.Db.Master;
using Sugoroku.Card;
using Sugoroku.Card.Formation;

/// <summary>
/// メイン画面で表示しているカードに関するクラス
/// </summary>
public class MainDeckCard : DeckCard
{
	// -----------------------------------------------------------------
	// 初期設定など
	// -----------------------------------------------------------------
	// Use this for initialization
	void	Start ()
	{
		SetStatus ();
	}
	
	protected override bool checkActiveSpecial(SkillTableEntity skill, bool fFriend)
	{
		// A missing skill counts as inactive instead of reaching the call below.
		if (skill == null) {
			return false;
		}
		return skill.IsEnableSpecialEffectSkill (MainQuestMenu.EventCategory, MainQuestMenu.EventVersion);
	}

	// -----------------------------------------------------------------
	// ステータスの変更
	// -----------------------------------------------------------------
	protected override IList<UserCardTableEntity> getUserCardList (CardApplicationContext cardContext, DeckTableEntity deck)
	{
		return cardContext.GetUserCardListInDeckAddingFriend (deck);
	}

	protected override UserCardTableEntity SetStatus (CardApplicationContext cardContext, UserCardTableEntity usercard)
	{
		if (usercard == null) {
			return usercard;
		}
		// fderive records that this card was just filled from friend data; in category 3 a filled
		// non-friend card then skips the skill recalculation below.
		bool fderive = false;
		//フレンド召喚の初期状態はUniqueIdが0なので、状態を保存しておく。
		if (usercard.UniqueCardId == 0) {
			fderive = true;
			usercard.Copy (FriendMenu.FriendData);
			//非フレンドの時はマークを変更
			if (!usercard.isFriend) {
				UI2DSprite face = transform.FindChild ("friendmark").GetComponent<UI2DSprite> ();
				//spriteを切り替えてあるカードを読み込み
				Texture2D work = (Texture2D)Resources.Load ("image/Card/notfriend");
				face.sprite2D = Sprite.Create (work, new Rect (0, 0, work.width, work.height), new Vector2 (0f, 0f), 100f, 1, SpriteMeshType.FullRect);
			}
		}
		//画像を取得
		Texture2D thumbture = CardUtility.LoadThumbnailImage (usercard.CardId);
		//装備中のカードのフェイスを作成
		Sprite thumb_img = Sprite.Create (thumbture, new Rect (0, 0, thumbture.width, thumbture.height), new Vector2 (0f, 0f), 100f, 1, SpriteMeshType.FullRect);
		//装備中の♦カードのフェイスを変更
		transform.FindChild ("CardBack").FindChild ("Face").GetComponent<UI2DSprite> ().sprite2D = thumb_img;
		//ラベルの割り当て
		lblAttack = transform.FindChild ("AtkBack").FindChild ("Value").GetComponent<UILabel> ();
		lblCost = transform.FindChild ("Costback").FindChild ("Value").GetComponent<UILabel> ();
		//設定モードの初期化
		viewMode = VIEW_MODE.NONE;
		// Mode and timer are reset on every refresh, before any skill recalculation.
		viewChangeTime = 0f;

		if (MainQuestMenu.CategoryId == 3) {
			//フレンド状態が変化したときは再計算しない
			if (!fderive || usercard.isFriend) {
				SetSpecialEffectSkill (cardContext, usercard);
				ResetView ();
			}
		}
		return usercard;
	}
	
	// Update is called once per frame
	protected override void	Update ()
	{
	}
	protected override void changeViewMode (VIEW_MODE mode)
	{
		if (mode == VIEW_MODE.NORMAL) {
			// Any request for NORMAL shows SPECIAL instead, so the attack and cost labels are read
			// in SPECIAL mode or in the requested other mode.
			mode = VIEW_MODE.SPECIAL;
		}
		viewMode = mode;
		lblAttack.text = getAttackValue ().ToString ();
		lblCost.text = getCostValue ().ToString ();
	}

}
