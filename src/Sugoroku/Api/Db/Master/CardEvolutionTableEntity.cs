/*
 * Holds one evolution rule: a base card id, the card id it evolves into, and ten numbered material
 * card id slots.
 */
namespace Sugoroku.Api.Db.Master
{
	public class CardEvolutionTableEntity : TableEntity
	{
		public CardEvolutionTableEntity()
		{
		}
		
		public int	BaseCardId {get; set;}
		public int	EvolutionCardId {get; set;}
		/// <summary>
		/// The material slots are separate properties rather than a collection, so code reading
		/// them must name each slot from 1 to 10.
		/// </summary>
		public int	MaterialCardId1 {get; set;}	
		public int	MaterialCardId2 {get; set;}	
		public int	MaterialCardId3 {get; set;}	
		public int	MaterialCardId4 {get; set;}	
		public int	MaterialCardId5 {get; set;}	
		public int	MaterialCardId6 {get; set;}	
		public int	MaterialCardId7 {get; set;}	
		public int	MaterialCardId8 {get; set;}
		public int	MaterialCardId9 {get; set;}
		public int	MaterialCardId10 {get; set;}
	}
}
