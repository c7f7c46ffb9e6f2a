/*
 * Single callback: Execute receives strings keyed by int, with no Fail method.
 */
using System.Collections.Generic;

namespace Sugoroku.Api.Card
{
	public interface ICardIdListByRareStrategy
	{
		void Execute(IDictionary<int, string> cardNameDictionary);
	}
}
