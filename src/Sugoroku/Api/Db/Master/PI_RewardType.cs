namespace Sugoroku.Api.Db.Master
{
	/// <summary>
	/// ポイント報酬の種類 (PointRewardEntity.Type); numbered as PresentTableEntity.PresentType.
	/// </summary>
	public enum PI_RewardType
	{
		Card = 1,
		Medal = 2,
		Soul = 3,
		Gem = 4,		// マジストーン
		Skill = 5,		// スキルチケット
		FriendPt = 6,	// 友情Pt
	}
}
