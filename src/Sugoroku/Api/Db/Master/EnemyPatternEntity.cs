/*
 * Master-table row inheriting TableEntity: an integer PatternId, an ambush probability and six
 * numbered action fields, Action1 to Action6, all plain settable integers.
 */
using UnityEngine;

namespace Sugoroku.Api.Db.Master {
    public class EnemyPatternEntity : TableEntity {

        public int PatternId { get; set; }
        public int ProbabilityAmbush { get; set; }
        public int Action1 { get; set; }
        public int Action2 { get; set; }
        public int Action3 { get; set; }
        public int Action4 { get; set; }
        public int Action5 { get; set; }
        public int Action6 { get; set; }
    }
}
