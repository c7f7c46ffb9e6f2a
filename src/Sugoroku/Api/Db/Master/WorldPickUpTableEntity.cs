using System;

namespace Sugoroku.Api.Db.Master
{
    /// <summary>
    /// One pick-up row ("stage/pickup"): a world shown in the pick-up list, in priority order;
    /// worldMaster is that world's master row, or null when the master does not hold it.
    /// </summary>
    public class WorldPickUpTableEntity : TableEntity
    {
        public Int32 WorldId { get; set; }
        public Int32 Priority { get; set; }
        public WorldMasterTableEntity worldMaster { get; set; }
    }
}
