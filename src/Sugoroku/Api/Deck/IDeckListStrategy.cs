/*
 * Single callback: Execute receives a DeckListJSONEntity, with no Fail method.
 */
namespace Sugoroku.Api.Deck
{
	public interface IDeckListStrategy
	{
		void Execute(DeckListJSONEntity deckList);
	}
}
