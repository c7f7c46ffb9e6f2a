/*
 * Execute receives FriendListJSONEntity values keyed by uint; implementers also expose a settable
 * int count.
 */
using System.Collections.Generic;

namespace Sugoroku.Api.Friend
{
	public interface IAcceptFriendListStrategy
	{
		void Execute(IDictionary<uint, FriendListJSONEntity> friendDictionary);
		int CountFriendUnapproved { get; set; }
	}
}
