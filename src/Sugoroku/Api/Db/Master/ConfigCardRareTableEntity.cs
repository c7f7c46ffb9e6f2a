/*
 * Holds one rarity's configuration: its id and name, level cap, base experience, HP and attack,
 * synthesis and sale amounts, and boost limits.
 */
namespace Sugoroku.Api.Db.Master
{
	public class ConfigCardRareTableEntity : TableEntity
	{
		public ConfigCardRareTableEntity()
		{
		}
		
		public byte Rare { get; set;}
		public string Name { get; set;}
		public uint LevelMax { get; set;}
		public uint ExpBase { get; set;}
		public uint HpBase { get; set;}
		public uint AtkBase { get; set;}
		public uint SyntheticBase { get; set;}
		public uint SyntheticMedal { get; set;}
		public uint SellMedal { get; set;}
		public uint SellRing { get; set;}
		public uint BoostHpLimit { get; set;}
		public uint BoostAtkLimit { get; set;}
	}
}
