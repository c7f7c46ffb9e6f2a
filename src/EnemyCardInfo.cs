/*
 * Drives the enemy slots of the battle simulator. initialize caches the slot components and a
 * sprite map keyed by numeric object name, stores the broker whose EnemyList defines valid ids,
 * and shows the boss on every slot. A submitted id must pass setCardId's check against that list;
 * the base class then stores it and calls updateCardSprite to load the thumbnail. release drops
 * both static caches so the next initialize searches the scene again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Sugoroku.Card;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;

public class EnemyCardInfo : SimCardInfo
{
	#region Fields

	private static EnemyApiBroker enemyApiBroker;

	/// <summary>
	/// Keys come from each sprite object's name parsed as an integer and are matched against
	/// cardIndex, so those names must be digits; the sprite keyed 0 also supplies the shared
	/// placeholder image.
	/// </summary>
	private static Dictionary<int, UI2DSprite> partyCardSprits = null;

	#endregion Fields

	#region Properties

	public static EnemyCardInfo[] partyCards { get; private set; }

	#endregion Properties

	#region Methods

	#region Public methods

	public static void initialize(EnemyApiBroker eApiBroker)
	{
		if ((eApiBroker == null) || (eApiBroker.EnemyList == null)) { return; }

		if (partyCards == null)
		{
			GameObject target = GameObject.Find("BattleSimulator/EnemyParty/SelectWindow");
			partyCards = target.GetComponentsInChildren<EnemyCardInfo>();

			if (partyCards == null) { return; }
		}

		if (partyCardSprits == null)
		{
			partyCardSprits = new Dictionary<int, UI2DSprite>();

			GameObject cardParty = GameObject.Find("BattleSimulator/EnemyParty/SelectCard");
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

				if (sprCardQ == null)
				{
					sprCardQ = partyCardSprits[0].sprite2D;
				}
			}
		}

		enemyApiBroker = eApiBroker;


		// The first EnemyList entry is taken as the boss, and every slot starts with its id.
		int bossId = eApiBroker.EnemyList[0].EnemyId;
		foreach (EnemyCardInfo card in partyCards)
		{
			if (card == null) { continue; }

			card.setCardId(bossId);	// ボスのカードを表示する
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

	#endregion Public methods

	#region Private methods

	private static EnemyTableEntity searchEnemyData(int _id)
	{
		if (enemyApiBroker == null) { return null; }

		if (enemyApiBroker.EnemyList == null) { return null; }

		foreach (EnemyTableEntity enemy in enemyApiBroker.EnemyList)
		{
			if (enemy == null) { continue; }

			if (enemy.EnemyId == _id) { return enemy; }
		}

		return null;
	}

	public static int[] getEnemyIds()
	{
		if (partyCards == null) { return null; }

		List<int> ids = new List<int>();

		for (int i = 0, l = partyCards.Length; i < l; i++)
		{
			// Slots holding 0 are dropped while order is kept, so slots holding 3, 0 and 7 give
			// [3, 7].
			int id = partyCards[i].getCardId();

			if (id > 0) { ids.Add(id); }
		}

		return ids.ToArray();
	}

	protected override void updateCardSprite(int cid)
	{
		EnemyTableEntity enemy = searchEnemyData(cid);
		if (enemy == null)
		{
			//テクスチャなし用画像をセット
			partyCardSprits[cardIndex].nextSprite = sprCardQ;
			return;
		}

		if (partyCardSprits != null && partyCardSprits.ContainsKey(cardIndex))
		{
			//ここでカードIDについてる敵画像番号に書き換える。
			cid = enemy.CardId;

			// The thumbnail is chosen by the table entry's CardId, not by the enemy id that was
			// typed in; if no texture loads, the current sprite is left unchanged.
			Texture2D cardfile = CardUtility.LoadThumbnailImage(cid);
			if (cardfile != null)
			{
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
		if (_id < 0) { return; }

		if (inputId == null) { return; }

		EnemyTableEntity enemy = searchEnemyData(_id);
		// Only slot 0 refuses ids missing from EnemyList, putting the previous id back in the
		// field; other slots accept such ids and show the placeholder sprite.
		if (enemy == null && cardIndex == 0)
		{
			if (cardId > 0) { inputId.value = cardId.ToString(); }	// 元の値に戻す

			return;
		}
		
		base.setCardId(_id);
	}

	#endregion Private methods

	#endregion Methods
}
