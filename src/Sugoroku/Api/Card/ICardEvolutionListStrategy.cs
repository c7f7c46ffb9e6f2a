/*
 * Single callback: Execute receives CardEvolutionTableEntity values keyed by int, with no Fail.
 */
using System.Collections.Generic;

using Sugoroku.Api.Db.Master;

namespace Sugoroku.Api.Card
{
	public interface ICardEvolutionListStrategy
	{
		void Execute(IDictionary<int, CardEvolutionTableEntity> evolutionCardDictionary);
	}
}
