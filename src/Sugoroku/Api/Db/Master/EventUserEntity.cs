/*
 * Parses event user data from dictionaries into entities: EventUserEntity reads category, version,
 * user id, rank and point, and EventMyEntity also reads the player's own totals, stage and
 * stamina. The static Set factories build an object and call the virtual Init, so
 * EventMyEntity.Set runs the base Init and then its own. RankingListEntity only groups an event
 * user with a user status and a user card entry, and nothing here fills it.
 */
using System;
using System.Collections.Generic;
using Sugoroku.Api;
using Sugoroku.Api.Db.User;
using Sugoroku.Api.Db.Master;

namespace Sugoroku.Api.Db.Master
{
	////////////////////////////////////////////////////////////////////////////////
	// イベントユーザー情報 (EventApiBroker から使用)
	///////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// イベントユーザー情報エンティティ
	/// </summary>
	public class EventUserEntity
	{
		public EventUserEntity()
		{
		}

		// イベント種類識別ID
		public int EventCategory { get; set; }

		// イベントバージョン
		public int EventVersion { get; set; }

		// ユーザーID
		public int UserId { get; set; }

		// ランキング
		public int Rank { get; set; }

		// ポイント
		public int Point { get; set; }

		/*!
		 @brief     JSONからデータを格納
		 @return	エンティティインスタンスへの参照
		 @param		[in]dic ディクショナリ
		 @note      イベントユーザー情報を作る.
		 */
		public static EventUserEntity Set(System.Collections.IDictionary dic)
		{
			// Builds the entity and fills it in one call; any conversion error in Init propagates
			// out of Set.
			EventUserEntity ret = new EventUserEntity();
			if (ret != null)
			{
				ret.Init(dic);
			}
			return ret;
		}

		// データの初期化
		protected virtual void Init(System.Collections.IDictionary dic)
		{
			// リストで取得したデータを取り出す
			EventCategory = System.Convert.ToInt32(dic["event_category"]);
			// Each key is read directly and passed to Convert.ToInt32, so a non-numeric value
			// throws a FormatException.
			EventVersion = System.Convert.ToInt32(dic["event_version"]);
			UserId = System.Convert.ToInt32(dic["user_id"]);
			Rank = System.Convert.ToInt32(dic["rank"]);
			Point = System.Convert.ToInt32(dic["point"]);
		}
	}

	/// <summary>
	/// 自分のイベント情報エンティティ
	/// </summary>
	public class EventMyEntity : EventUserEntity
	{
		/// <summary>
		/// EventMyEntity's Point hides the base int Point, so code that reads through an
		/// EventUserEntity reference sees the int value. Init fills both from the same "point" key.
		/// </summary>
		public EventMyEntity()
		{}

		// ポイント(UserEventInfoStatus)
		public UInt32 Point { get; set; }

		// 累計ポイント(UserEventInfoStatus)
		public UInt32 TotalPoint { get; set; }

		// ステージ(UserEventInfoStatus)
		public UInt32 Stage { get; set; }

		// イベントスタミナ(UserEventInfoStatus)
		public UInt16 EventStamina { get; set; }

		/*!
		 @brief     JSONからデータを格納
		 @return	エンティティインスタンスへの参照
		 @param		[in]dic ディクショナリ
		 @note      自分のイベント情報を作る.
		 */
		public static EventMyEntity Set(System.Collections.IDictionary dic)
		{
			EventMyEntity ret = new EventMyEntity();
			if (ret != null)
			{
				ret.Init(dic);
			}
			return ret;
		}

		// データの初期化
		protected override void Init(System.Collections.IDictionary dic)
		{
			// リストで取得したデータを取り出す
			base.Init(dic);

			// 自分のイベント情報用
			Point = System.Convert.ToUInt32(dic["point"]);
			// These are converted as unsigned, so a negative value throws an OverflowException.
			TotalPoint = System.Convert.ToUInt32(dic["total_point"]);
			Stage = System.Convert.ToUInt32(dic["stage"]);
			// Converted to UInt16, so a stamina value above 65535 or below 0 throws.
			EventStamina = System.Convert.ToUInt16(dic["event_stamina"]);
        }
	}

	/// <summary>
	/// ランキングリスト情報エンティティ
	/// </summary>
	public class RankingListEntity : TableEntity
	{
		/// <summary>
		/// All three fields are public and start null.
		/// </summary>
		public RankingListEntity()
		{ }

		// イベントユーザー情報(EventUserEntity)
		public EventUserEntity EventUser;

		// ユーザーステータス情報(UserStatusTableEntity)
		public UserStatusTableEntity UserStatus;

		// ユーザーカード情報(UserCardTableEntity)
		public UserCardTableEntity UserCard;
	}
}
