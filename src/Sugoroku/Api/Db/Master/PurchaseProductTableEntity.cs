/*
 * Describes one purchasable product keyed by ProductId, with separate product id strings for the
 * Apple and Google stores, a price, the paid and free stone amounts it grants, and a signed active
 * flag.
 */
using System;

namespace Sugoroku.Api.Db.Master
{
    public class PurchaseProductTableEntity : TableEntity
    {
        public PurchaseProductTableEntity()
        {
        }

        public int ProductId
        {
            get;
            set;
        }

        public String ProductIdApple
        {
            get;
            set;
        }

        public String ProductIdGoogle
        {
            get;
            set;
        }

        public UInt32 Price
        {
            get;
            set;
        }

        public UInt32 StonePaid
        {
            get;
            set;
        }

        public UInt32 StoneFree
        {
            get;
            set;
        }

        public sbyte Active
        {
            get;
            set;
        }
    }
}
