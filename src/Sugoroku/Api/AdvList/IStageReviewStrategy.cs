/*
 * Implementers get an untyped dictionary via Execute, or an ApiException via Fail.
 */
using System.Collections;

namespace Sugoroku.Api.AdvList
{
	public interface IStageReviewStrategy
	{
		void Execute(IDictionary param);
		void Fail(ApiException apiException);
	}
}
