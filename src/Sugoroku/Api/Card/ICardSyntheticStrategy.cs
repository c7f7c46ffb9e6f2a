/*
 * Implementers get a CardSyntheticJSONEntity via Execute, or an ApiException via Fail.
 */
using Sugoroku.Api.Db.Master;

namespace Sugoroku.Api.Card
{
	public interface ICardSyntheticStrategy
	{
		void Execute(CardSyntheticJSONEntity cardSyntheticResult);
		void Fail(ApiException apiException);
	}
}
