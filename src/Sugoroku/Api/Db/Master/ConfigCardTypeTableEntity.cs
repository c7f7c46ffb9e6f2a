/*
 * Holds a card type id and name with its float HP and attack multipliers.
 */
namespace Sugoroku.Api.Db.Master
{
	public class ConfigCardTypeTableEntity : TableEntity
	{
		public ConfigCardTypeTableEntity()
		{
		}
		
		public int Type { get; set;}
		public string Name { get; set;}
		public float MagnificationHp { get; set;}
		public float MagnificationAtk { get; set;}
	}
}
