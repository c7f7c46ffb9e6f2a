/*
 * Implementers get a CardEvolutionJSONEntity via Execute, or an ApiException via Fail.
 */
namespace Sugoroku.Api.Card
{
	public interface ICardEvolutionStrategy
	{
		void Execute(CardEvolutionJSONEntity cardEvolutionResult);
		void Fail(ApiException apiException);
	}
}
