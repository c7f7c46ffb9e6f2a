/*
 * Carries a card evolution result: the medal decrease, plus a user card and status that start as
 * new empty entities.
 */
using Sugoroku.Api.Db.User;

namespace Sugoroku.Api.Card
{
	public class CardEvolutionJSONEntity
	{
		public CardEvolutionJSONEntity()
		{
			this.UserCard = new UserCardTableEntity();
			this.UserStatus = new UserStatusTableEntity();
		}
		
		public long MedalDecrease {get; set;}
		public UserCardTableEntity UserCard {get; set;}
		public UserStatusTableEntity UserStatus { get; set; }
	}
}
