/*
 * Shows a deck's total cost and marks it against the user's cost limit.
 */
using System.Collections.Generic;
using UnityEngine;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Formation.Widget
{
	/// <summary>
	/// デッキの合計コスト(助っ人込み)。最大コストを超えると赤で表示する。
	/// </summary>
	public class CurrentCostLabel : MonoBehaviour
	{
		public void SetCost(sbyte deckId)
		{
			CardApplicationContext context = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
			DeckTableEntity deck = SingletonMonoBehaviour<CardFormationContext>.Instance.GetDeck(deckId);
			// The helper card is counted along with the deck's own cards.
			IList<UserCardTableEntity> userCardList = context.GetUserCardListInDeckAddingFriend(deck);
			int cost = new CardApplicationService(context.MasterCardDictionary).CalculateCostInDeck(userCardList);
			int costMax = GameObject.Find("User Api Broker").GetComponent<UserApiBroker>().userStatusTableEntity.CostMax;

			UILabel label = this.gameObject.GetComponent<UILabel>();
			label.text = cost.ToString();
			// The test is strictly greater than. With a max of 50, a cost of 50 stays white and 51
			// turns red.
			label.color = cost > costMax ? new Color(1f, 0f, 0f, 1f) : new Color(1f, 1f, 1f, 1f);
		}
	}
}
