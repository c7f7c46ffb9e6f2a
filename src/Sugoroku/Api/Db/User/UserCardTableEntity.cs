/*
 * Holds one card a user owns, keyed by UniqueCardId. It records the card's master CardId, level,
 * experience, four boost counters, a delete flag, the friendship flag and a lock value. Init
 * returns an instance to its starting state, and Copy makes it mirror another card.
 */
using System;

namespace Sugoroku.Api.Db.User
{
    public class UserCardTableEntity : TableEntity
    {
        public UserCardTableEntity()
        {
        }

        public UInt32 UniqueCardId
        {
            get;
            set;
        }

        public int UserId
        {
            get;
            set;
        }

        public int CardId
        {
            get;
            set;
        }

        public UInt32 Level
        {
            get;
            set;
        }

        public UInt32 Exp
        {
            get;
            set;
        }

        public UInt16 BoostHp
        {
            get;
            set;
        }

        public UInt16 BoostAtk
        {
            get;
            set;
        }

        public UInt16 BoostSameSync
        {
            get;
            set;
        }

        public UInt16 BoostSkillLv
        {
            get;
            set;
        }

        public sbyte FlagDelete
        {
            get;
            set;
        }

        /// <summary>
        /// なかよしフラグ
        /// </summary>
        public bool isFriend
        {
            get;
            set;
        }

        public UInt32 Lock
        {
            get;
            set;
        }

        /// <summary>
        /// Level and BoostSkillLv reset to 1, not 0; the other numbers go to zero and isFriend to
        /// false. The inherited insert and update dates are not touched.
        /// </summary>
        public virtual void Init()
        {
            UniqueCardId = 0;
            UserId = 0;
            CardId = 0;
            Level = 1;
            Exp = 0;
            BoostHp = 0;
            BoostAtk = 0;
            BoostSameSync = 0;
            BoostSkillLv = 1;
            FlagDelete = 0;
            isFriend = false;
            Lock = 0;
        }

        public void Copy(UserCardTableEntity src)
        {
            if (src == null)
            {
                return;
            }

            // The inherited DateInsert and DateUpdate are not copied and keep this instance's
            // values; a null source changes nothing.
            UniqueCardId = src.UniqueCardId;
            UserId = src.UserId;
            CardId = src.CardId;
            Level = src.Level;
            Exp = src.Exp;
            BoostHp = src.BoostHp;
            BoostAtk = src.BoostAtk;
            BoostSameSync = src.BoostSameSync;
            BoostSkillLv = src.BoostSkillLv;
            FlagDelete = src.FlagDelete;
            isFriend = src.isFriend;
            Lock = src.Lock;
        }
    }
}
