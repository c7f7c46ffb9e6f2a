/*
 * Single callback: Execute receives BannerTableEntity values keyed by uint, no Fail.
 */
using System.Collections.Generic;

using Sugoroku.Api.Db.Master;

namespace Sugoroku.Api.Data
{
	public interface IDataBannerStrategy
	{
		void Execute(IDictionary<uint, BannerTableEntity> bannerDictionary);
	}
}
