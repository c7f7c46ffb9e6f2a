/*
 * Holds the user's progress on one stage as ResponsUStageGet parses it: a status code matching the
 * constants below and five slate counts.
 */
using System;

namespace Sugoroku.Api.Db.User
{
    public class StageUserTableEntity : TableEntity
    {
        public StageUserTableEntity()
        {
        }

        //--- キーは WorldId + StageId
        public Int32 WorldId { get; set; }
        public Int32 StageId { get; set; }
        public const Byte STATUS_START_POSITION = 0;
        public const Byte STATUS_GAME_OVER_IN_SUGOROKU = 1;
        public const Byte STATUS_GAME_OVER_IN_BATTLE = 2;
        public const Byte STATUS_CONTINUATION = 3;
        public const Byte STATUS_CLEAR_STAGE = 4;
        public Byte Status { get; set; }
        public Byte Slate_1 { get; set; }
        public Byte Slate_2 { get; set; }
        public Byte Slate_3 { get; set; }
        public Byte Slate_4 { get; set; }
        public Byte Slate_5 { get; set; }

		public Int32 GetSlateNum()
        {
            // The sum is computed in int, so five bytes of 255 give 1275 without overflow; slates
            // 1, 0, 1, 1, 0 give 3.
            return (Int32)Slate_1 + Slate_2 + Slate_3 + Slate_4 + Slate_5;
        }
    }
}
