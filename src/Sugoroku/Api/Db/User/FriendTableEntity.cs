/*
 * Holds one friend link between two user ids, with a status byte and a favorite flag, plus the
 * inherited timestamps.
 */
using System;

namespace Sugoroku.Api.Db.User
{
    public class FriendTableEntity : TableEntity
    {
        public FriendTableEntity()
        {
        }

        public UInt32 UserId
        {
            get;
            set;
        }

        public UInt32 FriendId
        {
            get;
            set;
        }

        public Byte Status
        {
            get;
            set;
        }

        public Boolean Favorite
        {
            get;
            set;
        }
    }
}
