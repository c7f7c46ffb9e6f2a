/*
 * Copies the fetched deck list into the scene's CardApplicationContext: the deck dictionary and,
 * from the deck status, the id of the main deck.
 */
using Sugoroku.Api.Deck;
using UnityEngine;

namespace Sugoroku.Card
{
	public class DeckListStrategy : IDeckListStrategy
	{
		public DeckListStrategy ()
		{
		}

		public void Execute (DeckListJSONEntity deckList)
		{
			CardApplicationContext context = GameObject.Find ("Card Application Context").GetComponent<CardApplicationContext> ();
			context.DeckDictionary = deckList.deckDictionary;
			context.MainDeckId = deckList.deckStatus.DeckId;
		}
	}
}
