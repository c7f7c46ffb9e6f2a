/*
 * Master-table row inheriting TableEntity with one enemy's stats, skill ids, attribute, rewards
 * and drop probability. Its PatternId and LotId share names with the key fields of
 * EnemyPatternEntity and EnemyDropEntity.
 */
using UnityEngine;

namespace Sugoroku.Api.Db.Master {
    public class EnemyTableEntity : TableEntity {
        
        public int EnemyId { get; set; }

        public int CardId { get; set; }

        public string Name { get; set; }

        public int Hp { get; set; }

        public int Atk { get; set; }

        public int Def { get; set; }

        public int SkillId_1 { get; set; }

        public int SkillId_2 { get; set; }

        public int SkillId_3 { get; set; }

        public int Attribute { get; set; }

        public int PatternId { get; set; }

        public int Exp { get; set; }

        public int Medal { get; set; }

        public int EventPoint { get; set; }

		public int ProbabilityDrop { get; set; }

        public int LotId { get; set; }
    }
}
