namespace Sugoroku.Api.Db.Master
{
    /// <summary>
    /// One user rank: the total exp that reaches it, and what a rank-up to it adds to the maxima.
    /// </summary>
    public class RankTableEntity : TableEntity
    {
        public int rank;
        /// <summary>このランクになるのに必要な累計経験値</summary>
        public int exp;
        /// <summary>次のランクになるのに必要な累計経験値</summary>
        public int next_exp;
        /// <summary>ランクアップで増えるスタミナ最大値</summary>
        public int stamina_max;
        /// <summary>ランクアップで増えるデッキコスト</summary>
        public int deck_cost;
        /// <summary>ランクアップで増えるフレンド数</summary>
        public int friend_num;
    }
}
