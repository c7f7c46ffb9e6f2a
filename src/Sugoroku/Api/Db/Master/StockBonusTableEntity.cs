/*
 * Stores the bonus-group list as a static singleton that maps a world id to a per-world table of
 * stage bonuses. initialize drops any earlier data, reads bonus_serial and, when bonus_list
 * exists, builds one WorldStockBonusData per world key. Both lookups return a default value, with
 * a null dict or zeroed fields, whenever the table, the world or the stage is missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;


namespace Sugoroku.Api.Db.Master
{
	public class StockBonusTableEntity {

		/// <summary>
		/// A struct: copies share the same inner dictionary, and Clear on one copy nulls only that
		/// copy's field.
		/// </summary>
		public struct WorldStockBonusData {
			public Dictionary<uint,StockBonusData> dict;

			public void
			Initialize(IDictionary dataDict)
			{
				Clear();

				if(dataDict==null) return;
				DictionaryConverter conv = new DictionaryConverter( null );

				dict = new Dictionary<uint, StockBonusData>();
				// Each key is a stage id string: a non-numeric key makes Convert.ToUInt32 throw,
				// and keys such as "5" and "05" both become 5, which makes Add throw.
				foreach( string stageIdKey in dataDict.Keys ) {
					uint stageId = Convert.ToUInt32(stageIdKey);
					StockBonusData item = new StockBonusData(){};

					// One converter is reused and pointed at each stage's object in turn.
					conv.initialize( (IDictionary)dataDict[stageIdKey] );

					item.BonusID = conv.convertInt("bonus_id",0); // 例外あり
					// The uint is narrowed without a check, so only the low 16 bits remain: 70000
					// becomes 4464.
					item.BonusValue = (ushort) conv.convertUInt("bonus_value",0); // 例外あり
					// A missing bonus_type reads as 3, while the other fields default to 0.
					item.BonusType = (byte) conv.convertUInt("bonus_type",3);
					item.BonusDefault = (ushort) conv.convertUInt("bonus_default",0);

					dict.Add(stageId,item);
				}
			}

			public void
			Clear()
			{
				if(dict!=null) dict.Clear();
				dict=null;
			}

			public StockBonusData
			Get(uint stageId)
			{
				if(dict==null) return new StockBonusData(){};
				if(!dict.ContainsKey(stageId)) return new StockBonusData(){};

				return dict[stageId];
			}
		}

		public struct StockBonusData {
			public int BonusID;
			public ushort BonusValue;
			public byte BonusType;
			public ushort BonusDefault;
		}

#region database
		private static StockBonusTableEntity instance = null;

		public static StockBonusTableEntity
		Instance
		{
			get{ return createInstance();}
		}

		public static StockBonusTableEntity
		createInstance()
		{
			if(instance==null) {
				instance = new StockBonusTableEntity();
			}
			return instance;
		}

		public static void
		deleteInstance()
		{
			if(instance!=null) {
				instance.clear();
				instance = null;
			}
		}

#endregion database


		public uint BonusSerialNo { get; private set; }

		/* encode by ApiBroker */
		private Dictionary<uint,WorldStockBonusData> StockBonusDict;


		public StockBonusTableEntity()
		{
		}

		public void
		initialize( IDictionary dataDict )
		{
			clear();
			if(dataDict==null) return;
			DictionaryConverter conv = new DictionaryConverter( dataDict );

			BonusSerialNo = conv.convertUInt("bonus_serial",0);

			// Without a bonus_list key, StockBonusDict stays null and every lookup yields
			// defaults; a null bonus_list gives an empty map.
			if(DictionaryConverter.isExistKey(dataDict,"bonus_list" )) {
				StockBonusDict = new Dictionary<uint, WorldStockBonusData>();
				IDictionary listDictList = (IDictionary)dataDict["bonus_list"];

				if(listDictList!=null) {
					foreach( string worldIdKey in listDictList.Keys ) {
						uint worldId = Convert.ToUInt32(worldIdKey);
						WorldStockBonusData item = new WorldStockBonusData(){};

						item.Initialize( (IDictionary)listDictList[worldIdKey] );

						StockBonusDict.Add(worldId,item);
					}
				}
			}

			conv = null;
		}

		private void
		clear()
		{
			if(StockBonusDict!=null) StockBonusDict.Clear();
			StockBonusDict= null;
		}

		public WorldStockBonusData
		getWorldStockBonusData( uint worldId )
		{
			if(StockBonusDict==null) return new WorldStockBonusData(){};
			if(!StockBonusDict.ContainsKey(worldId)) return new WorldStockBonusData(){};

			return StockBonusDict[worldId];
		}

		public StockBonusData
		getStockBonusData( uint worldId , uint stageId )
		{
			if(StockBonusDict==null) return new StockBonusData(){};
			if(!StockBonusDict.ContainsKey(worldId)) return new StockBonusData(){};

			return StockBonusDict[worldId].Get(stageId);
		}
	}
}
