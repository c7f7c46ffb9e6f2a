/*
 * Stores one marquee message row: the menu it belongs to, its order, the text, an active flag, a
 * week value and a start and end date, plus the inherited timestamps.
 */
using System;

namespace Sugoroku.Api.Db.Master
{
    public class MarqueeTableEntity : TableEntity
    {
        public MarqueeTableEntity()
        {
        }

        public int MarqueeId
        {
            get;
            set;
        }

        public UInt16 MenuId
        {
            get;
            set;
        }

        public Byte OrderId
        {
            get;
            set;
        }

        public String Message
        {
            get;
            set;
        }

        public Byte Active
        {
            get;
            set;
        }

        public Byte Week
        {
            get;
            set;
        }

        /// <summary>
        /// No member here compares DateStart or DateEnd with the clock; the class only stores the
        /// window.
        /// </summary>
        public DateTime DateStart
        {
            get;
            set;
        }

        public DateTime DateEnd
        {
            get;
            set;
        }
    }
}
