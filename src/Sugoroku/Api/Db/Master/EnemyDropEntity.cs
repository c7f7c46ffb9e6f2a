/*
 * Row type inheriting TableEntity with integer lot, order, probability, object id and object count
 * fields.
 */
using UnityEngine;

namespace Sugoroku.Api.Db.Master {
    // ドロップマスタ
    public class EnemyDropEntity : TableEntity {

        public int LotId { get; set; }
        public int OrderId { get; set; }
        public int Probability { get; set; }
        public int ObjectId { get; set; }
        public int ObjectNum { get; set; }
    }
}
