/*
 * Holds one config key-value row. The constants are keys for lookups through
 * DataApiBroker.GetDataConfig, whose cache fills only ConfigKey and ConfigValue.
 */
namespace Sugoroku.Api.Db.Master
{
	public class ConfigTableEntity : TableEntity
	{
		public const string LIMIT_MAX_CARD_SLOT = "limit_max_card_slot";
		public const string FLAG_STONE_CAMPAIGN = "flag_stone_campaign";
		public const string BOOST_SAME_SYNC_MAX = "boost_same_sync_max";
		public const string BOOST_SAME_SYNC_LV_BY_POINT = "boost_same_sync_lv_by_point";
		public const string BOOST_SKILL_LV_MAX = "boost_skill_lv_max";
		
		public ConfigTableEntity()
		{
		}
	
		public int	ConfigId	{get; set;}
		public string	ConfigKey	{get; set;}
		public string	ConfigValue	{get; set;}
		public sbyte	ApiOpne	{get; set;}
		public string Description	{get; set;}
	}
}
