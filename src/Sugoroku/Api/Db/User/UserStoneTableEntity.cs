/*
 * Holds a user's stone balance and purchase data: an age verification value, the monthly total,
 * the last purchase date, and the total, free and paid stone counts.
 * UserStoneApiBroker.GetUserStone builds it.
 */
using System;

namespace Sugoroku.Api.Db.User
{
    public class UserStoneTableEntity : TableEntity
    {
        public UserStoneTableEntity()
        {
        }

        public int UserId
        {
            get;
            set;
        }

		public int	AgeVerification
		{
			get;
			set;
		}

		public int MonthlyTotal
        {
            get;
            set;
        }

        public DateTime LastPurchaseDate
        {
            get;
            set;
        }

		public int	StoneNum
		{
			get;
			set;
		}

		public int	FreeStoneNum
		{
			get;
			set;
		}

		public int	PaidStoneNum
		{
			get;
			set;
		}
	}
}
