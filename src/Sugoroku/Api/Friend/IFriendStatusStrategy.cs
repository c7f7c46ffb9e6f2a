/*
 * Single callback: Execute receives an untyped IDictionary, with no Fail method.
 */
using System.Collections;

namespace Sugoroku.Api.Friend
{
	public interface IFriendStatusStrategy
	{
		void Execute(IDictionary friendDictionary);
	}
}
