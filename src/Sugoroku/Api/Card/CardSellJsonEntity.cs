/*
 * Carries the total medals and rings from a card sale, together with the user's status.
 */
using Sugoroku.Api.Db.User;

namespace Sugoroku.Api.Card
{
	public class CardSellJsonEntity
	{
		public CardSellJsonEntity()
		{
			UserStatus = new UserStatusTableEntity();
		}
		
		public long		SellingTotalMedal	{get; set;}
		public int		SellingTotalRing	{get; set;}
		public UserStatusTableEntity UserStatus { get; set; }
	}
}
