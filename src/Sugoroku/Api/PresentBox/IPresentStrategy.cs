/*
 * Execute takes an IDictionary; Fail takes an ApiException and returns a string.
 */
using System.Collections;

namespace Sugoroku.Api.PresentBox
{
	public interface IPresentStrategy
	{
		void Execute(IDictionary result);
		string Fail(ApiException exception);
	}
}
