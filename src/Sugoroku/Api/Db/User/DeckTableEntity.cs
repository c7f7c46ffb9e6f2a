/*
 * Holds one deck of a user: the user id, a signed deck number and six UInt32 slot values,
 * Position1 to Position6.
 */
using System;

namespace Sugoroku.Api.Db.User
{
    public class DeckTableEntity : TableEntity
    {
        public DeckTableEntity()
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

        public UInt32 Position1
        {
            get;
            set;
        }

        public UInt32 Position2
        {
            get;
            set;
        }

        public UInt32 Position3
        {
            get;
            set;
        }

        public UInt32 Position4
        {
            get;
            set;
        }

        public UInt32 Position5
        {
            get;
            set;
        }

        public UInt32 Position6
        {
            get;
            set;
        }

        /// <summary>
        /// Copy takes over all six slots and also the inherited insert and update dates, so the
        /// target becomes a full duplicate; a null source leaves this deck unchanged.
        /// </summary>
        public void Copy(DeckTableEntity src)
        {
            if (src == null)
            {
                return;
            }

            UserId = src.UserId;
            DeckId = src.DeckId;
            Position1 = src.Position1;
            Position2 = src.Position2;
            Position3 = src.Position3;
            Position4 = src.Position4;
            Position5 = src.Position5;
            Position6 = src.Position6;
            DateInsert = src.DateInsert;
            DateUpdate = src.DateUpdate;
        }
    }
}
