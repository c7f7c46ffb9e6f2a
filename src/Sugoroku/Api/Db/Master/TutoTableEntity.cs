/*
 * Holds a user id and tutorial status number, filled in by TutoApiBroker.
 */
using Sugoroku.Api.Db;

namespace Sugoroku.Api.Db.Master
{
    public class TutoTableEntity : TableEntity
    {
        public int UserId { get; set; }
        public int Status { get; set; }
    }
}
