/*
 * Drives the player party slots of the simulator much like the enemy side, but checks ids against
 * the master card dictionary and caps each card's level. initialize caches the slot components and
 * a sprite map keyed by numeric object name, then sets every slot to card 1. getPartyCardList
 * turns the six slots into user card entities for the battle. release clears the caches so a later
 * initialize searches the scene again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Sugoroku.Card;
using Sugoroku.Api.Db.User;

public class PartyCardInfo : SimCardInfo
{
	#region Fields

	private static Dictionary<int, UI2DSprite> partyCardSprits = null;

	#endregion Fields

	#region Properties

	public static PartyCardInfo[] partyCards { get; private set; }

	#endregion Properties

	#region Methods

	public static void initialize()
	{
		if (SingletonMonoBehaviour<CardApplicationContext>.Instance.MasterCardDictionary == null) { return; }

		if (partyCards == null)
		{
			GameObject target = GameObject.Find("BattleSimulator/PlayerParty/SelectWindow");
			partyCards = target.GetComponentsInChildren<PartyCardInfo>();

			if (partyCards == null) { return; }
		}

		if (partyCardSprits == null)
		{
			partyCardSprits = new Dictionary<int, UI2DSprite>();

			GameObject cardParty = GameObject.Find("BattleSimulator/PlayerParty/SelectCard");
			if (cardParty != null)
			{
				UI2DSprite[] ss = cardParty.GetComponentsInChildren<UI2DSprite>();
				foreach (UI2DSprite s in ss)
				{
					if (s == null) { continue; }

					partyCardSprits.Add(
						Convert.ToInt32(s.name),
						s
					);
				}
			}
		}


		foreach (PartyCardInfo card in partyCards)
		{
			if (card == null) { continue; }

			// This goes through setCardId, so if the master dictionary has no id 1 the slot keeps
			// its earlier value.
			card.setCardId(1);
		}
	}
	public static void release()
	{
		partyCards = null;

		if (partyCardSprits != null)
		{
			partyCardSprits.Clear();
			partyCardSprits = null;
		}
	}

	public static IList<UserCardTableEntity> getPartyCardList()
	{
		if (partyCards == null) { return null; }

		// Exactly six slots are read and each is stored at its cardIndex, so the slot names must
		// be 0 to 5; the friend flag follows array position 5, not cardIndex.
		UserCardTableEntity[] cards = new UserCardTableEntity[6];
		UserCardTableEntity card = null;


		for (int i = 0; i < 6; i++)
		{
			card = new UserCardTableEntity();
			card.UserId = 0;
			card.UniqueCardId = 0;
			card.CardId = partyCards[i].getCardId();
			card.Level = partyCards[i].getCardLv();
			card.Exp = 0;
			card.BoostHp = 0;
			card.BoostAtk = 0;
			card.FlagDelete = 0;
			card.isFriend = (i == 5);	// ラストのパーティーカードをフレンドにする

			cards[partyCards[i].cardIndex] = card;
		}

		return new List<UserCardTableEntity>(cards);
	}

	protected override void updateCardSprite(int cid)
	{
		if (partyCardSprits != null && partyCardSprits.ContainsKey(cardIndex))
		{
			Texture2D cardfile = CardUtility.LoadThumbnailImage(cid);
			if (cardfile != null)
			{
				// The pivot sits at the bottom-left corner, with 100 pixels per unit and a
				// full-rect mesh covering the whole texture.
				partyCardSprits[cardIndex].nextSprite = Sprite.Create(
					cardfile,
					new Rect(
						0f,
						0f,
						cardfile.width,
						cardfile.height
					),
					Vector2.zero,
					100f,
					1,
					SpriteMeshType.FullRect
				);
			}
		}
	}

	protected override void setCardId(int _id)
	{
		//IDマスタがなかったら反映しない
		if (!SingletonMonoBehaviour<CardApplicationContext>.Instance.MasterCardDictionary.ContainsKey(_id))
		{
			if (cardId > 0) { inputId.value = cardId.ToString(); }	// 元の値に戻す

			return;
		}

		if (inputLv != null)
		{
			CardApplicationService cAS = new CardApplicationService(SingletonMonoBehaviour<CardApplicationContext>.Instance.MasterCardDictionary);

			// maxLv must be set before the setCardLv call below, because that call clamps the
			// level field to it; for example, level 80 on a card capped at 50 becomes 50.
			maxLv = cAS.GetMaxLevel(SingletonMonoBehaviour<CardApplicationContext>.Instance.GetMasterCard(_id));	// ここで上限LV数を記憶しておく

			// 読み込んでいるレベルデータが現在の上限を越えているかもしれないので
			setCardLv(inputLv.value);
		}

		base.setCardId(_id);
	}

	#endregion Methods
}
