using Sugoroku.Api.Db.User;

namespace Sugoroku.Api.Db.Master
{
    /// <summary>
    /// A helper that can join a stage: the helper's leader card with the helper's name, rank and
    /// the friend points its use gives.
    /// </summary>
    public class FriendMasterTableEntity : UserCardTableEntity
    {
        public string Name { get; set; }
        public int Rank { get; set; }
        public int Point { get; set; }
    }
}
