/*
 * Holds one stage master row. MainStageApiBroker.RespondGet fills it field by field from the
 * stage/mstage response; the class itself does no parsing or checks.
 */
using System;

namespace Sugoroku.Api.Db.Master
{
    public class StageMasterTableEntity : TableEntity
    {
        public StageMasterTableEntity()
        {
        }

        //--- キーは WorldId + StageId
        public Int32 WorldId { get; set; }
        public Int32 StageId { get; set; }
        public String Name { get; set; }
        public String BackGround { get; set; }
        public Int32 Extra { get; set; }
        public Byte SpecialRule { get; set; }
        public Int32 Stamina { get; set; }
        public Int32 DiceCount { get; set; }
        public Int32 RequestWorldId { get; set; }
        public Int32 RequestStageId { get; set; }

        /// <summary>
        /// SetEnemyId and SetBossId store the given array reference as is; RespondGet passes ten
        /// enemy ids and three boss ids.
        /// </summary>
        public Int32[] EnemyId { get; set; }
        public void SetEnemyId(Int32[] enemy) { EnemyId = enemy; }
        public Int32[] BossId { get; set; }
        public void SetBossId(Int32[] boss) { BossId = boss; }

        public Int32 TableBoxBronze { get; set; }
        public Int32 TableBoxSilver { get; set; }
        public Int32 TableBoxGold { get; set; }
        public Int32 MagnificationExp { get; set; }
        public Int32 MagnificationMedal { get; set; }
        public Int32 MagnificationEvent { get; set; }
        /// <summary>
        /// These three stay 0 when the response leaves them null.
        /// </summary>
        public Int32 SlateBonusType { get; set; }
        public Int32 SlateBonusValue1 { get; set; }
        public Int32 SlateBonusValue2 { get; set; }
        public Int32 Difficulty { get; set; }
        /// <summary>
        /// RespondGet fills these from the stage-level field, then the world-level field, and
        /// otherwise defaults HBSlotLotId to 4 and SBSlotLotId to 3.
        /// </summary>
        public Int32 HBSlotLotId { get; set; }
        public Int32 SBSlotLotId { get; set; }
        public Int32 Active { get; set; }
    }
}
