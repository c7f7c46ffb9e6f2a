using System.Collections;

namespace Sugoroku.Api.Db.Master
{
	/// <summary>
	/// One point reward of an event ("event/.../rewardlistpoint", "nextreward"): reached at Point
	/// total points; Type is a PI_RewardType (numbered as PresentTableEntity.PresentType), Value1
	/// the card/ticket id or the amount, Value2 the count.
	/// </summary>
	public class PointRewardEntity
	{
		public int Point { get; set; }
		public int Type { get; set; }
		public int Value1 { get; set; }
		public int Value2 { get; set; }

		public static PointRewardEntity Set(IDictionary dic)
		{
			DictionaryConverter conv = new DictionaryConverter(dic);
			PointRewardEntity reward = new PointRewardEntity();
			reward.Point = conv.convertInt("point", 0);
			reward.Type = conv.convertInt("type", 0);
			reward.Value1 = conv.convertInt("value_1", 0);
			reward.Value2 = conv.convertInt("value_2", 0);
			return reward;
		}
	}
}
