/*
 * Passes the config dictionary it receives to the ShopMainMenu component on the GameObject named
 * Menu, unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Data;

namespace Sugoroku.Shop.Main {
	public class DataConfigStrategy : IDataConfigStrategy {
	    public DataConfigStrategy() {
	    }

		/// <summary>
		/// config情報取得処理の成功後コールバック.
		/// </summary>
		/// <param name="configDictionary">取得したデータ(key:Id=1固定)</param>
		public void Execute(IDictionary<string, ConfigTableEntity> configDictionary) {
			// 該当のGameObject
			ShopMainMenu obj = GameObject.Find("Menu").GetComponent<ShopMainMenu>();
			obj.OnResponceDataConfig(configDictionary);
		}
	}
}
