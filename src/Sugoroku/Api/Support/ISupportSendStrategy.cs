/*
 * Implementers get an untyped IDictionary via Execute, or an ApiException via Fail.
 */
using System.Collections;

namespace Sugoroku.Api.Support
{
	public interface ISupportSendStrategy
	{
		void Execute(IDictionary param);
		void Fail(ApiException apiException);
	}
}
