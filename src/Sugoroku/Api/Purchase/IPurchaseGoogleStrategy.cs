/*
 * Implementers get an untyped IDictionary via Execute, or an ApiException via Fail.
 */
using System.Collections;

namespace Sugoroku.Api.Purchase
{
	public interface IPurchaseGoogleStrategy
	{
		void Execute(IDictionary result);
		void Fail(ApiException apiException);
	}
}
