/*
 * Two Execute overloads take CardMasterListJSONEntity or MasterCardTableEntity values keyed by
 * int; neither has a Fail.
 */
using System.Collections.Generic;

namespace Sugoroku.Api.Card
{
	public interface ICardMasterListStrategy
	{
		void Execute(IDictionary<int, CardMasterListJSONEntity> masterCardDictionary);
		void Execute(IDictionary<int, Sugoroku.Api.Db.Master.MasterCardTableEntity> masterCardDictionary);
	}
}
