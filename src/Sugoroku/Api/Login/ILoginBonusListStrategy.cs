/*
 * Implementers get an untyped IList via Execute, or an ApiException via Fail.
 */
using System.Collections;

namespace Sugoroku.Api.Login
{
	public interface ILoginBonusListStrategy
	{
		void Execute(IList param);
		void Fail(ApiException apiException);
	}
}
