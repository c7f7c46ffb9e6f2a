/*
 * Single callback: Execute receives UserCardTableEntity values keyed by uint, no Fail.
 */
using System.Collections.Generic;

using Sugoroku.Api.Db.User;

namespace Sugoroku.Api.Card
{
	public interface ICardUserListStrategy
	{
		void Execute(IDictionary<uint, UserCardTableEntity> userCardDictionary);
	}
}
