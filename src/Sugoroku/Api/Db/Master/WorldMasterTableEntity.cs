using System;

namespace Sugoroku.Api.Db.Master
{
    /// <summary>
    /// One world row from the world master ("stage/mworld"); Category is the server's world type,
    /// numbered as MapStageInfo.MapDataType.
    /// </summary>
    public class WorldMasterTableEntity : TableEntity
    {
        public enum CATEGORY_ID
        {
            Normal = 0,
            JackPot = 1,
            UltraJackPot = 2,
            Events = 3,
            Weekly = 4,
            Legend = 5,
            PickUp = 6,
        }

        public Int32 WorldId { get; set; }
        public String Name { get; set; }
        public Int32 Category { get; set; }
        // イベントワールドのときのイベント種別とバージョン
        public Int32 EventCategory { get; set; }
        public UInt32 EventVersion { get; set; }
        public Int32 OrderId { get; set; }
        // 曜日ワールドの曜日 (0 = 日曜)
        public Int32 Week { get; set; }
        // ワールドマップ上のアイコン位置
        public Int32 Xpos { get; set; }
        public Int32 Ypos { get; set; }
        public Int32 Active { get; set; }
        public DateTime DateUpdate { get; set; }
    }
}
