/*
 * Banner data handler that passes the received dictionary of banner entries, keyed by UInt32,
 * straight to SetBanners on the Banner Grid object.
 */
using Sugoroku.Api.Data;
using Sugoroku.Api.Db.Master;
using Sugoroku.Decoration.Banner.Widget;

using System;
using System.Collections.Generic;

using UnityEngine;

namespace Sugoroku.Decoration.Banner
{
	public class DataBannerStrategy : IDataBannerStrategy
	{
        public void Execute(IDictionary<UInt32, BannerTableEntity> bannerDictionary)
	    {
            // バナーグリッド取得
            BannerGrid bannerGrid = GameObject.Find("Banner Grid").GetComponent<BannerGrid>();
            bannerGrid.SetBanners(bannerDictionary);
	    }
	}
}
