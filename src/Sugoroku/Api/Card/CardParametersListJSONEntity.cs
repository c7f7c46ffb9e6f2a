/*
 * Groups four card configuration lookups: rarity, sub-rarity, type and category. Each starts
 * empty.
 */
using Sugoroku.Api.Db.Master;
using System.Collections.Generic;

namespace Sugoroku.Api.Card
{
	public class CardParametersListJSONEntity
	{
		public CardParametersListJSONEntity()
		{
			// Each key type matches the id property of its entity: byte Rare, int SubRare, int
			// Type and uint Category.
			this.ConfigCardRarityDictionary = new Dictionary<byte, ConfigCardRareTableEntity>();
			this.ConfigCardSubRarityDictionary = new Dictionary<int, ConfigCardSubRareTableEntity>();
			this.ConfigCardTypeDictionary = new Dictionary<int, ConfigCardTypeTableEntity>();
			this.ConfigCardCategoryDictionary = new Dictionary<uint, ConfigCardCategoryTableEntity>();
		}
		
		public IDictionary<byte, ConfigCardRareTableEntity> ConfigCardRarityDictionary { get; set; }
		public IDictionary<int, ConfigCardSubRareTableEntity> ConfigCardSubRarityDictionary { get; set; }
		public IDictionary<int, ConfigCardTypeTableEntity> ConfigCardTypeDictionary { get; set; }
		public IDictionary<uint, ConfigCardCategoryTableEntity> ConfigCardCategoryDictionary { get; set; }
	}
}
