using System.Collections.Generic;

using Sugoroku.Api.Card;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Formation
{
	/// <summary>
	/// The card service of the formation screen: deck copies and slot changes on top of the
	/// status calculations.
	/// </summary>
	public class CardFormationService : CardApplicationService
	{
		public CardFormationService (IDictionary<int, CardMasterListJSONEntity> masterCardDictionary) : base (masterCardDictionary)
		{
		}

		public static DeckTableEntity CloneDeck (DeckTableEntity deck)
		{
			DeckTableEntity clone = new DeckTableEntity ();
			clone.Copy (deck);
			return clone;
		}

		// position は 1 から 6 (Position1..Position6)
		public static DeckTableEntity SetUniqueCardId (DeckTableEntity deck, int position, uint uniqueCardId)
		{
			switch (position) {
			case 1: deck.Position1 = uniqueCardId; break;
			case 2: deck.Position2 = uniqueCardId; break;
			case 3: deck.Position3 = uniqueCardId; break;
			case 4: deck.Position4 = uniqueCardId; break;
			case 5: deck.Position5 = uniqueCardId; break;
			case 6: deck.Position6 = uniqueCardId; break;
			}
			return deck;
		}
	}
}
