/*
 * Caches event master rows from the event list response in two static lists, one of active events
 * and one of inactive events that have not yet ended. set rebuilds both lists from JSON,
 * updateActive moves entries between them as time passes, and the lookups read only the active
 * list, refreshing it first when asked. An event counts as active only when its active flag is set
 * and the current time lies within its start-to-end period.
 */
using System;
using System.Collections.Generic;

namespace Sugoroku.Api.Db.Master
{
	public class EventBaseEntity
	{
		public EventBaseEntity()
		{
			category = AppEventDefine.Category.None;
			version = 0;
			name = string.Empty;
			flagRanking = 0;
			fActive = false;
			presentMessageCode = string.Empty;
			// The default constructor uses DateTime.Now, not DateManager's time.
			startTime = DateTime.Now;
			endTime = DateTime.Now;
		}
		public EventBaseEntity(System.Collections.IDictionary dic, string dateFormat)
		{
			DictionaryConverter conv = new DictionaryConverter(dic);
			category = (AppEventDefine.Category)conv.convertInt("event_category", 0);
			version = conv.convertUInt("event_version", 0);
			name = conv.convertString("name", string.Empty);
			flagRanking = conv.convertUInt("flag_ranking", 0);
			// Any non-zero byte counts as active.
			fActive = (conv.convertByte("active", 0) == 0) ? false : true;
			presentMessageCode = conv.convertString("present_message_code", string.Empty);
			startTime = conv.convertDate("date_start", dateFormat);
			endTime = conv.convertDate("date_end", dateFormat);
		}

		/// <summary>
		/// Both lists stay null until the first set; clear empties them but keeps the list objects.
		/// </summary>
		public static List<EventBaseEntity> actives { get; private set; }
		public static List<EventBaseEntity> unactives { get; private set; }

		public static int SortByCategory(EventBaseEntity a, EventBaseEntity b)
		{
			return a.category.CompareTo(b.category);
		}

		// JSON からの代入用
		public static void set(System.Collections.IList dataList, string dateFormat)
		{
			// Clearing first means a null dataList leaves any existing lists empty.
			clear();
			if (dataList == null) return;
			if (actives == null) actives = new List<EventBaseEntity>();
			if (unactives == null) unactives = new List<EventBaseEntity>();
			DateTime now = DateManager.Instance.getCurrentTime();
			foreach (System.Collections.IDictionary dic in dataList)
			{
				if (dic == null) continue;
				EventBaseEntity entity = new EventBaseEntity(dic, dateFormat);
				// Events that have already ended are dropped. Events not yet started, or flagged
				// inactive but not yet ended, go to unactives. For example, now before date_start
				// puts the event in unactives, and now after date_end discards it.
				if (entity.isActive(now)) actives.Add(entity);
				else if (now.CompareTo(entity.endTime) <= 0) unactives.Add(entity);
			}
			// Sorted by category value, so lookups and getAllEventData see events in ascending
			// category order.
			actives.Sort(SortByCategory);
		}
		public static void clear()
		{
			if (actives != null) actives.Clear();
			if (unactives != null) unactives.Clear();
		}

		// アクティブの更新（日時をチェックして非アクティブを見る）
		public static void updateActive()
		{
			// Does nothing before set has created both lists.
			if (actives == null) return;
			if (unactives == null) return;
			DateTime now = DateManager.Instance.getCurrentTime();
			// Counts are taken first, so entries moved into unactives by the first loop lie beyond
			// unactCnt and are not rechecked by the second. Walking backwards keeps the indices
			// valid across RemoveAt.
			int actCnt = actives.Count;
			int unactCnt = unactives.Count;
			for (int i = actCnt - 1; i >= 0; --i)
			{
				EventBaseEntity entity = actives[i];
				if (entity == null) continue;
				if (!entity.isActive(now))
				{
					unactives.Add(entity);
					actives.RemoveAt(i);
				}
			}
			for (int i = unactCnt - 1; i >= 0; --i)
			{
				EventBaseEntity entity = unactives[i];
				if (entity == null) continue;
				if (entity.isActive(now))
				{
					actives.Add(entity);
					unactives.RemoveAt(i);
				}
			}
			actives.Sort(SortByCategory);
		}

		// アクティブかどうかの判定
		public static bool isActive(AppEventDefine.Category cat, bool fCheckDate = false)
		{
			// True only if an active event of that category exists; the version overload also
			// requires an exact version match.
			EventBaseEntity entity = getEventData(cat, fCheckDate);
			return (entity != null);
		}
		public static bool isActive(AppEventDefine.Category cat, UInt32 version, bool fCheckDate = false)
		{
			EventBaseEntity entity = getEventData(cat, fCheckDate);
			if (entity != null) return (entity.version == version);
			return false;
		}
		/// <summary>
		/// Returns the first non-null active entry whose category matches, or null.
		/// </summary>
		public static EventBaseEntity getEventData(AppEventDefine.Category cat, bool fCheckDate = false)
		{
			if (fCheckDate) updateActive();
			if (actives == null) return null;
			foreach (EventBaseEntity act in actives)
			{
				if (act == null) continue;
				if (act.category.Equals(cat)) return act;
			}
			return null;
		}

		// 進行中（アクティブ）なイベント一覧を取得する
		public static List<EventBaseEntity> getAllEventData(bool fCheckDate = false)
		{
			if (fCheckDate) updateActive();
			// Returns null rather than an empty list; otherwise it returns the live static list
			// itself.
			if (actives == null || actives.Count <= 0) return null;
			return actives;
		}

		public bool isActive(DateTime now)
		{
			if (!fActive) return false;
			return DateManager.isInsideOfPeriod(now, startTime, endTime);
		}

		public AppEventDefine.Category category;
		public uint version;
		public string name;
		public uint flagRanking;
		public bool fActive;
		public string presentMessageCode;
		public DateTime startTime;
		public DateTime endTime;
	}
}
