/*
 * Holds one mail between two users: its id, the receiver and sender user ids, a status byte and
 * the message text, plus the inherited timestamps.
 */
using System;

namespace Sugoroku.Api.Db.User
{
    public class UserMailTableEntity : TableEntity
    {
        public UserMailTableEntity()
        {
        }

        public UInt32 MailId
        {
            get;
            set;
        }

        public UInt32 ReceiverId
        {
            get;
            set;
        }

        public UInt32 SenderId
        {
            get;
            set;
        }

        public Byte Status
        {
            get;
            set;
        }

        public String Message
        {
            get;
            set;
        }
    }
}
