using System.Collections.Generic;

using Sugoroku.Api.Db.Master;

namespace Sugoroku.Api.Data
{
	/// <summary>
	/// Config entries are keyed by string name.
	/// </summary>
	public interface IDataConfigStrategy
	{
		void Execute(IDictionary<string, ConfigTableEntity> configDictionary);
	}
}
