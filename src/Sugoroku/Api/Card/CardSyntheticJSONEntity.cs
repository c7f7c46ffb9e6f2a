/*
 * Carries a card synthesis result: the added level, experience and boost amounts, the medal
 * decrease, and the user card and status. Both of those are created empty at construction.
 */
using Sugoroku.Api.Db.User;

namespace Sugoroku.Api.Card
{
	public class CardSyntheticJSONEntity
	{
		public CardSyntheticJSONEntity()
		{
			this.UserCard = new UserCardTableEntity();
			this.UserStatus = new UserStatusTableEntity();
		}
		
		public uint LevelAdd {get; set;}
		public long ExpAdd {get; set;}
		public long MedalDecrease {get; set;}
		public long BoostHpAdd {get; set;}
		public long BoostAtkAdd {get; set;}
		public long BoostSameSyncAdd {get; set;}
		public long BoostSkillLvAdd {get; set;}
		public UserCardTableEntity UserCard { get; set; }
		public UserStatusTableEntity UserStatus { get; set; }
	}
}
