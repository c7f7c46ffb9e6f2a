/*
 * Single callback: Execute receives FriendListJSONEntity values keyed by uint, no Fail.
 */
using System.Collections.Generic;

namespace Sugoroku.Api.Friend
{
	public interface IFriendListStrategy
	{
		void Execute(IDictionary<uint, FriendListJSONEntity> friendDictionary);
	}
}
