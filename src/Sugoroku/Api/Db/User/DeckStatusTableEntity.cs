/*
 * Stores, for one user and deck number, the card id chosen as that deck's leader, plus the
 * inherited timestamps.
 */
using System;

namespace Sugoroku.Api.Db.User
{
    public class DeckStatusTableEntity : TableEntity
    {
        public DeckStatusTableEntity()
        {
        }

        public int UserId
        {
            get;
            set;
        }

        public sbyte DeckId
        {
            get;
            set;
        }

        public UInt32 LeaderCardId
        {
            get;
            set;
        }
    }
}
