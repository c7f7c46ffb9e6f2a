/*
 * Master-table row, inheriting TableEntity, with one action's integer id, name, type and value.
 */
using UnityEngine;

namespace Sugoroku.Api.Db.Master {
    public class EnemyActionEntity : TableEntity {

        public int ActionId { get; set; }

        public string Name { get; set; }

        public int Type { get; set; }

        public int Value { get; set; }
    }
}
