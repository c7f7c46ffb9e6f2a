/*
 * Holds a sub-rarity id and name with its float multiplier.
 */
namespace Sugoroku.Api.Db.Master
{
	public class ConfigCardSubRareTableEntity : TableEntity
	{
		public ConfigCardSubRareTableEntity()
		{
		}
		
		public int SubRare { get; set;}
		public string Name { get; set;}
		public float Magnification { get; set;}
	}
}
