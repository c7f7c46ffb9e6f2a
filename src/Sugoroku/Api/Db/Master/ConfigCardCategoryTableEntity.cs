/*
 * Holds one card category row: its id, its name and two growth values.
 */
namespace Sugoroku.Api.Db.Master
{
	public class ConfigCardCategoryTableEntity : TableEntity
	{
		public ConfigCardCategoryTableEntity()
		{
		}
		
		public uint Category { get; set;}
		public string Name { get; set;}
		public uint Growth1 { get; set;}
		public uint Growth2 { get; set;}
	}
}
