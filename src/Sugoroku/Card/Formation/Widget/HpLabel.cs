/*
 * Shows a deck's total HP, including the helper, as computed by the card service.
 */
using System.Collections.Generic;
using UnityEngine;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Formation.Widget
{
	/// <summary>
	/// デッキの合計HP(助っ人込み)。コスト超過なら半分になる。
	/// </summary>
	public class HpLabel : MonoBehaviour
	{
		public void SetHp(sbyte deckId)
		{
			CardApplicationContext context = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
			DeckTableEntity deck = SingletonMonoBehaviour<CardFormationContext>.Instance.GetDeck(deckId);
			IList<UserCardTableEntity> userCardList = context.GetUserCardListInDeckAddingFriend(deck);
			int costMax = GameObject.Find("User Api Broker").GetComponent<UserApiBroker>().userStatusTableEntity.CostMax;
			// The user's cost limit is passed in because CalculateHpInDeck applies the over-cost
			// rule itself.
			long hp = new CardApplicationService(context.MasterCardDictionary).CalculateHpInDeck(userCardList, costMax);
			this.gameObject.GetComponent<UILabel>().text = hp.ToString();
		}
	}
}
