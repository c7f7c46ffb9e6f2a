/*
 * A plain data holder for one stage result: the player's status and deck after the stage, the
 * clear and slate flags, the slate reward, the helper and, while an event runs, the event points
 * gained. The two nested types carry only that event part.
 */
using System;
using System.Collections.Generic;

namespace Sugoroku.Api.Db.User
{
	/// <summary>
	/// ステージ結果 (stage/result の返り値)。
	/// </summary>
	public class StageResultTableEntity : TableEntity
	{
		/// <summary>
		/// The player's status as this result reports it.
		/// </summary>
		public UserStatusTableEntity UserStatus { get; set; }

		// 経験値を反映したデッキのカード
		public List<UserCardTableEntity> UserDeck { get; set; }

		// 初クリアなら 1
		public sbyte FirstClear { get; set; }

		// 石版をすべて揃えたなら 1
		public int SlateComplete { get; set; }

		// 開放されたワールドの ID (無ければ 0)
		public int WorldOpen { get; set; }

		// 石版コンプリート報酬
		public int RewardType { get; set; }
		/// <summary>
		/// Read together with RewardType; the reward is given as a type with two values.
		/// </summary>
		public int RewardValue1 { get; set; }
		public int RewardValue2 { get; set; }

		// 助っ人がフレンドなら 1
		public int HelperIsFriend { get; set; }
		public HelperStatusTableEntity HelperStatus { get; set; }

		// イベント開催中でポイントを得たときだけ入る
		public EventResultEntity EventResult { get; set; }

		/// <summary>イベントポイントの結果</summary>
		public class EventResultEntity
		{
			// 今回加算されたポイント
			public int AddPointResult { get; set; }
			/// <summary>
			/// Reported alongside AddPointResult in the same event result.
			/// </summary>
			public float Magnification { get; set; }
			// 加算前のポイント
			public EventUserInfo UserInfoBefore { get; set; }
		}

		public class EventUserInfo
		{
			public int Point { get; set; }
			public int TotalPoint { get; set; }
		}
	}
}
