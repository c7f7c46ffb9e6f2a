/*
 * Execute takes an IDictionary plus a date format string; Fail returns a string.
 */
using System.Collections;

namespace Sugoroku.Api.PresentBox
{
	public interface IPresentListStrategy
	{
		void Execute(IDictionary result, string dateFormat);
		string Fail(ApiException exception);
	}
}
