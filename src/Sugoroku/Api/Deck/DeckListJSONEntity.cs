using System.Collections.Generic;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Api.Deck
{
	/// <summary>
	/// The answer of deck/list and deck/update: the user's decks by deck id, and which is main.
	/// </summary>
	public class DeckListJSONEntity
	{
		public IDictionary<int, DeckTableEntity> deckDictionary = new Dictionary<int, DeckTableEntity>();
		public DeckStatusTableEntity deckStatus = new DeckStatusTableEntity();
	}
}
