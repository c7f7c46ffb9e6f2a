/*
 * Implementers get a DeckListJSONEntity via Execute, or an ApiException via Fail.
 */
namespace Sugoroku.Api.Deck
{
	public interface IDeckUpdateStrategy
	{
		void Execute(DeckListJSONEntity deckList);
		void Fail(ApiException apiException);
	}
}
