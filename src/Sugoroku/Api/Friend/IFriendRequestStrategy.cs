/*
 * Implementers get an untyped IDictionary via Execute, or an ApiException via Fail.
 */
using System.Collections;

namespace Sugoroku.Api.Friend
{
	public interface IFriendRequestStrategy
	{
		void Execute(IDictionary friendDictionary);
		void Fail(ApiException exception);
	}
}
