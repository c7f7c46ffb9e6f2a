/*
 * Fetches marquee, banner and config data, then converts each response in a coroutine that yields
 * once per item, spreading the work over frames. When a coroutine finishes, it calls the strategy
 * stored by the matching request. One broker is kept through Instance, which finds or creates a
 * GameObject named "Data Api Broker"; Awake destroys any extra copy. Config values live in a
 * static cache that GetDataConfig and IsDataConfigFinish read. RequestDataConfig contacts the
 * server only while that cache is null; otherwise it answers at once from the cache.
 */
using UnityEngine;
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Db.Master;

using Sugoroku.Decoration.Banner.Widget;

namespace Sugoroku.Api.Data
{
	public class DataApiBroker : ApiBroker
	{
		private const string PATH_MARQUEE = "data/marquee";
		private const string PATH_BANNER  = "data/banner";
		private const string PATH_CONFIG  = "data/config";
		
		private const string QUERY_MASTER = "master";
		private const string QUERY_ALL    = "all";
		
		private static IDictionary<string, ConfigTableEntity> dataConfigDictionary = null;
		
		private IDataMarqueeStrategy dataMarqueeStrategy 	= null;
		private IDataBannerStrategy	 dataBannerStrategy		= null;
		private IDataConfigStrategy	 dataConfigStrategy		= null;
		
		
		/// インスタンス取得
		private static DataApiBroker instance = null;
		/// <summary>
		/// Looks the GameObject up by name first and adds the component only if it is not already
		/// there, so repeated calls return the same broker.
		/// </summary>
		public static DataApiBroker Instance
		{
			get
			{
				if(instance == null)
				{
					GameObject obj = GameObject.Find("Data Api Broker");
					if(obj == null)
					{
						obj = new GameObject("Data Api Broker");
					}
					
					instance = obj.GetComponent<DataApiBroker>();
					if(instance == null)
					{
						instance = obj.AddComponent<DataApiBroker>();
					}
				}
				
				return instance;
			}
		}
		
		/// 設定値取得
		public static ConfigTableEntity GetDataConfig(string key)
		{
			if(dataConfigDictionary == null)
			{
				return null;
			}
			
			if (string.IsNullOrEmpty(key))
			{
				return null;
			}
			
			if(dataConfigDictionary.ContainsKey(key))
			{
				return dataConfigDictionary[key];
			}
			
			return null;
		}
		
		/// <summary>
		/// Reads false before the first config load and during a reload, because StoreDataConfig
		/// clears the cache before rebuilding it.
		/// </summary>
		public static bool IsDataConfigFinish
		{
			get
			{
				return ! (dataConfigDictionary == null);
			}
		}

		/// <summary>
		/// AddComponent in Instance runs Awake before returning, so a broker created there
		/// registers itself here first. A second broker placed in a scene destroys its whole
		/// GameObject.
		/// </summary>
		void Awake()
		{
			if(instance == null)
			{
				instance = this;
			}
			
			if(instance != this)
			{
				Destroy(this.gameObject);
			}
		}
		
		void Start ()
		{

		}

		/// <summary>
		/// Clearing the reference lets the next Instance call build a new broker. The static config
		/// cache survives.
		/// </summary>
		void OnDestroy()
		{
			if(instance == this)
			{
				instance = null;
			}
		}
	
		// Update is called once per frame
		void Update ()
		{

		}
		
		public void RequestDataMarquee(IDataMarqueeStrategy dataMarqueeStrategy)
		{
			this.dataMarqueeStrategy = dataMarqueeStrategy;
			
			StartCoroutine(GetJSON(DataApiBroker.PATH_MARQUEE, RespondDataMarquee));
		}
		
		public void RequestDataMarqueeFromMaster(IDataMarqueeStrategy dataMarqueeStrategy)
		{
			this.dataMarqueeStrategy = dataMarqueeStrategy;
			
			IDictionary<string, string> queryDictionary = new Dictionary<string, string>();
			// Same endpoint as RequestDataMarquee, with master=1 added to the query.
			queryDictionary.Add(DataApiBroker.QUERY_MASTER, "1");
			
			StartCoroutine(GetJSON(DataApiBroker.PATH_MARQUEE, RespondDataMarquee, queryDictionary));
		}

		public void RequestDataBanner(IDataBannerStrategy dataBannerStrategy)
		{
			RequestDataBanner(dataBannerStrategy, 0);
		}

		public void RequestDataBanner(IDataBannerStrategy dataBannerStrategy, int all)
		{
			this.dataBannerStrategy = dataBannerStrategy;

			IDictionary<string, string> queryDictionary = new Dictionary<string, string>();
			// all is sent as text. The one-argument overload sends 0, and RequestDataBannerAll
			// sends 1.
			queryDictionary.Add(DataApiBroker.QUERY_ALL, all.ToString());
			StartCoroutine(GetJSON(DataApiBroker.PATH_BANNER, RespondDataBanner, queryDictionary));
		}
		
		/// 全バナー情報取得
		public void RequestDataBannerAll(IDataBannerStrategy dataBannerStrategy)
		{
			RequestDataBanner (dataBannerStrategy, 1);
		}

		public void RequestDataConfig(IDataConfigStrategy dataConfigStrategy)
		{
			this.dataConfigStrategy = dataConfigStrategy;
			
			// A null cache means no config has loaded yet. Otherwise the stored strategy gets the
			// cached dictionary without any request.
			if(dataConfigDictionary == null)
			{
				StartCoroutine(GetJSON(DataApiBroker.PATH_CONFIG, RespondDataConfig));
			}
			else
			{
				if(this.dataConfigStrategy != null)
				{
					this.dataConfigStrategy.Execute(DataApiBroker.dataConfigDictionary);
				}
			}
		}
		
		public void RespondDataMarquee(string json)
		{
			IDictionary jsonDictionary = (IDictionary) MiniJSON.Json.Deserialize(json);
			
			StartCoroutine(StoreDataMarquee(jsonDictionary));
		}
		
		public void RespondDataBanner(string json)
		{
			IDictionary jsonDictionary = (IDictionary) MiniJSON.Json.Deserialize(json);
			// A response that deserializes to null is dropped, and the banner strategy is never
			// called for it.
			if (jsonDictionary == null) { return; }
			if ( jsonDictionary["banner"] != null )
			{
				// The catch covers a "banner" value that is not a dictionary.
				try
				{
					IDictionary bannerDictionary = (IDictionary)jsonDictionary["banner"];
					StartCoroutine(StoreDataBanner(bannerDictionary));
					
				} catch(Exception e)
				{
					Log.i(" DataApiBroker RespoindDataBanner Error " + e.ToString());
				}
			}
		}
		
		public void RespondDataConfig(string json)
		{
			Debug.Log("RespondDataConfig JSON = " + json);
			
			IDictionary jsonDictionary = (IDictionary) MiniJSON.Json.Deserialize(json);
			// An unreadable response becomes an empty table, so the cache still becomes non-null
			// and empty, and the strategy still runs.
			if (jsonDictionary == null)
			{
				jsonDictionary = new Hashtable();
			}
			
			StartCoroutine(StoreDataConfig(jsonDictionary));
		}

		private IEnumerator StoreDataMarquee(IDictionary apiResult)
		{
			IDictionary<int, MarqueeTableEntity> marqueeDictionary;
			marqueeDictionary = new Dictionary<int, MarqueeTableEntity>();

			foreach(IDictionary value in apiResult.Values)
			{
				MarqueeTableEntity marquee = GetMarquee(value);				
				// Keyed by MarqueeId, so a duplicate id keeps the later marquee.
				marqueeDictionary[marquee.MarqueeId] = marquee;
				
				yield return null;
			}
			dataMarqueeStrategy.Execute(marqueeDictionary);

		}
		
		private IEnumerator StoreDataBanner(IDictionary apiResult)
		{
			IDictionary<uint, BannerTableEntity> bannerDictionary;
			bannerDictionary = new Dictionary<uint, BannerTableEntity>();

			// Keys are 1-based positions among the banners that are kept. For example, if A is
			// kept, B is skipped and C is kept, A gets 1 and C gets 2, because the decrement lets
			// C reuse B's number.
			uint bannerCount = 0;
			foreach(IDictionary value in apiResult.Values)
			{
				bannerCount++;
				
				BannerTableEntity banner = GetBanner(value);
				
				// This needs a GameObject named "Banner Grid" with a BannerGrid component. When
				// its flagSetBanner is 0, a banner is dropped if its category divided by 100000 is
				// 5 or 6. For example, 512345 gives 5 and is dropped, while 712345 gives 7 and is
				// kept.
				if (GameObject.Find ("Banner Grid").GetComponent<BannerGrid>().flagSetBanner == 0) {	// News一覧なら
					// 招待コードとシリアル
					if (banner.Category / 100000 == 5 || banner.Category / 100000 == 6) {
						// データ追加をスルーする
						bannerCount--;
						yield return null;
						continue;
					}
				}
				
				bannerDictionary[bannerCount] = banner;
				yield return null;
			}
			dataBannerStrategy.Execute(bannerDictionary);
		}
		
		private IEnumerator StoreDataConfig(IDictionary apiResult)
		{
			// Clearing the cache first makes IsDataConfigFinish report false until the rebuild
			// below finishes.
			if(DataApiBroker.dataConfigDictionary != null)
			{
				DataApiBroker.dataConfigDictionary.Clear();
				DataApiBroker.dataConfigDictionary = null;
			}
			
			IDictionary<string, ConfigTableEntity> dict = new Dictionary<string, ConfigTableEntity>();
			
			foreach (string key in apiResult.Keys)
			{
				ConfigTableEntity config = new ConfigTableEntity();
				config.ConfigKey = key;
				// Each config value must be a JSON string, or this cast fails.
				config.ConfigValue = (string)apiResult[key];
				
				dict[config.ConfigKey] = config;
				yield return null;
			}
			// The dictionary is published only after every key is stored, so readers never see a
			// partial set.
			DataApiBroker.dataConfigDictionary = dict;
			
			if(this.dataConfigStrategy != null)
			{
				this.dataConfigStrategy.Execute(DataApiBroker.dataConfigDictionary);
			}
		}
		
		/// <summary>
		/// marquee_id, menu_id, order_id, message, active, date_insert and date_update are
		/// required, and parsing fails if any is missing or malformed. week, date_start and
		/// date_end are optional: week defaults to 0, and the dates default to the earliest and
		/// latest DateTime to the second.
		/// </summary>
		private MarqueeTableEntity GetMarquee(IDictionary marqueeDictionary)
		{
			MarqueeTableEntity marquee = new MarqueeTableEntity();
			
			string marqueeId = (string)marqueeDictionary["marquee_id"];
			marquee.MarqueeId = int.Parse(marqueeId);
			
			string menuId = (string)marqueeDictionary["menu_id"];
			// menu_id must fit a ushort (0 to 65535), and order_id must fit a byte.
			marquee.MenuId = ushort.Parse(menuId);
			
			string orderId = (string)marqueeDictionary["order_id"];
			marquee.OrderId = byte.Parse(orderId);
			
			string message = (string)marqueeDictionary["message"];
			marquee.Message = message;
			
			string active = (string)marqueeDictionary["active"];
			marquee.Active = byte.Parse(active);
			
			string week = (string)marqueeDictionary["week"];
			if(week == null)
			{
				marquee.Week = 0;
			}
			else
			{
				marquee.Week = byte.Parse(week);
			}
			
			string dateStart = (string)marqueeDictionary["date_start"];
			if(dateStart == null)
			{
				marquee.DateStart = new DateTime(1, 1, 1, 0, 0, 0);
			}
			else
			{
				marquee.DateStart = DateTime.Parse(dateStart);
			}
			
			string dateEnd = (string)marqueeDictionary["date_end"];
			if(dateEnd == null)
			{
				marquee.DateEnd = new DateTime(9999, 12, 31, 23, 59, 59);
			}
			else
			{
				marquee.DateEnd = DateTime.Parse(dateEnd);
			}
			
			string dateInsert = (string)marqueeDictionary["date_insert"];
			// DateTime.Parse reads the text using the current culture.
			marquee.DateInsert = DateTime.Parse(dateInsert);
			
			string dateUpdate = (string)marqueeDictionary["date_update"];
			marquee.DateUpdate = DateTime.Parse(dateUpdate);
			
			return marquee;
		}
		
		private BannerTableEntity GetBanner(IDictionary bannerDictionary)
		{
			BannerTableEntity banner = new BannerTableEntity();
			
			string bannerId = (string)bannerDictionary["banner_id"];
			banner.BannerId = uint.Parse(bannerId);
			
			string name = (string)bannerDictionary["name"];
			banner.Name = name;
			
			string priority = (string)bannerDictionary["priority"];
			banner.Priority = byte.Parse(priority);
			
			string category = (string)bannerDictionary["category"];
			// Category is kept as a full int. StoreDataBanner uses its value divided by 100000,
			// not a CATEGORY enum value.
			banner.Category = int.Parse(category);
			
			string url = (string)bannerDictionary["url"];
			banner.Url = url;
			
			string dateStart = (string)bannerDictionary["date_start"];
			if(dateStart == null)
			{
				banner.DateStart = new DateTime(1, 1, 1, 0, 0, 0);
			}
			else
			{
				banner.DateStart = DateTime.Parse(dateStart);
			}
			
			string dateEnd = (string)bannerDictionary["date_end"];
			if(dateEnd == null)
			{
				banner.DateEnd = new DateTime(9999, 12, 31, 23, 59, 59);
			}
			else
			{
				banner.DateEnd = DateTime.Parse(dateEnd);
			}
			
			string dateInsert = (string)bannerDictionary["date_insert"];
			banner.DateInsert = DateTime.Parse(dateInsert);
			
			string dateUpdate = (string)bannerDictionary["date_update"];
			banner.DateUpdate = DateTime.Parse(dateUpdate);
			

			
			return banner;
		}
	}
}
