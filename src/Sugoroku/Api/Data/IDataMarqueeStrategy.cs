/*
 * Single callback: Execute receives MarqueeTableEntity values keyed by int, no Fail.
 */
using System.Collections.Generic;

using Sugoroku.Api.Db.Master;

namespace Sugoroku.Api.Data
{
	public interface IDataMarqueeStrategy
	{
		void Execute(IDictionary<int, MarqueeTableEntity> marqueeDictionary);
	}
}
