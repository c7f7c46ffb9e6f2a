/*
 * Keeps the Present and Stock values from the latest bonus-group result as a static singleton.
 */
using System.Collections;
using System.Collections.Generic;


namespace Sugoroku.Api.Db.Master
{
	public class StockBonusResultTableEntity {

#region database
		private static StockBonusResultTableEntity instance = null;

		/// <summary>
		/// Unlike createInstance, this getter creates nothing and returns null until a result has
		/// been stored.
		/// </summary>
		public static StockBonusResultTableEntity
		Instance
		{
			get{ return instance;}
		}

		/// <summary>
		/// Builds and fills an instance only when none exists; if one is already present the new
		/// dict is ignored, so callers delete the old one first.
		/// </summary>
		public static StockBonusResultTableEntity
		createInstance( IDictionary dict )
		{
			if(instance==null) {
				instance = new StockBonusResultTableEntity();
				instance.initialize(dict);
			}
			return instance;
		}

		public static void
		deleteInstance()
		{
			if(instance!=null) {
				instance = null;
			}
		}

#endregion database

		public uint Present;
		public uint Stock;

	
		public StockBonusResultTableEntity()
		{
		}
	
		public void
		initialize( IDictionary dict )
		{
			if(dict==null) {
				Present=0;
				Stock=0;
			} else {
				DictionaryConverter conv = new DictionaryConverter( dict );

				Present = conv.convertUInt("Present",0);
				Stock = conv.convertUInt("Add Stock",0);
			}
		}
	}
}
