/*
 * Holds the point magnification received per event category in a static array indexed by category,
 * each entry valid until its end time. set stores one category's entry, updateActive removes
 * entries whose end time has passed, and isNeedConnect reports a missing entry so EventApiBroker
 * requests it. The getters fall back to a magnification of 1 and an empty time text.
 */
using System;

namespace Sugoroku.Api.Db.Master
{
	// イベントポイント倍率情報
	public class EventPointMagnificationEntity
	{
		/// <summary>
		/// Stays null until the first set; clear() drops it, after which isNeedConnect reports true
		/// for every category.
		/// </summary>
		static EventPointMagnificationEntity[] actives = null;	// 今有効とされているマスタデータ

		public EventPointMagnificationEntity()
		{
			magnification = 1f;
			endTime = new DateTime(1999, 1, 1);	// 継続フラグ 
		}
		public EventPointMagnificationEntity(System.Collections.IDictionary dic, string dateFormat)
		{
			DictionaryConverter converter = new DictionaryConverter(dic);
			magnification = converter.convertFloat("current_magnification", 1f);
			endTime = converter.convertDate("date_end", dateFormat);
		}

		// JSON からの代入用
		public static void set(AppEventDefine.Category cat, System.Collections.IDictionary dic, string dateFormat)
		{
			// The slot is emptied first, so a null dictionary leaves the category without an
			// entry.
			clear(cat);
			if (dic == null) return;
			// Array is sized by Category.Max, so cat must lie within it.
			if (actives == null) actives = new EventPointMagnificationEntity[(int)AppEventDefine.Category.Max];
			actives[(int)cat] = new EventPointMagnificationEntity(dic, dateFormat);
		}
		public static void clear()
		{
			actives = null;
		}
		public static void clear(AppEventDefine.Category cat)
		{
			// A category outside 0 to Max is ignored.
			if ((int)cat < 0 || cat >= AppEventDefine.Category.Max) return;
			if (actives != null) actives[(int)cat] = null;
		}

		// アクティブの更新（日時をチェックして非アクティブを見る）
		public static void updateActive(AppEventDefine.Category cat)
		{
			if (actives == null) return;
			// Category value 0 sweeps every slot; any other value checks only its own slot.
			if ((int)cat == 0)
			{
				// 全カテゴリー対象
				for (int i = 0, loop = actives.Length; i < loop; ++i)
				{
					if (actives[i] == null) continue;
					if (actives[i].isActive()) continue;
					actives[i] = null;
				}
			}
			else if (actives[(int)cat] != null)
			{
				// 特定のカテゴリーのみ対象
				if (!actives[(int)cat].isActive()) actives[(int)cat] = null;
			}
		}

		public static bool isNeedConnect(AppEventDefine.Category cat )
		{
			// With no array yet, every category reports true; otherwise expired entries are
			// dropped before the slot is tested.
			if (actives == null) return true;
			updateActive(cat);
			return ( actives[(int)cat] == null );
		}

		public static string getRemainingTimeText(AppEventDefine.Category cat, bool fCheckDate = false)
		{
			if (fCheckDate) updateActive(cat);
			if (actives == null) return string.Empty;
			if (actives[(int)cat] != null) return actives[(int)cat].getRemainingTimeText();
			return string.Empty;
		}
		public static float getMagnification(AppEventDefine.Category cat, bool fCheckDate = false)
		{
			if (fCheckDate) updateActive(cat);
			if (actives == null) return 1f;
			if (actives[(int)cat] != null) return actives[(int)cat].getMagnification();
			return 1f;
		}

		public string getRemainingTimeText()
		{
			DateTime now = DateManager.Instance.getCurrentTime();
			if (DateManager.isPastPeriod( now, endTime )) return string.Empty;
			TimeSpan span = endTime - now;
			// Only the largest non-zero unit is shown. Two days and five hours gives "2日", three
			// hours and ten minutes gives "3時間", and under one minute gives an empty string.
			if (span.Days > 0) return span.Days.ToString() + "日";
			if (span.Hours > 0) return span.Hours.ToString() + "時間";
			if (span.Minutes > 0) return span.Minutes.ToString() + "分";
			return string.Empty;
		}
		public float getMagnification()
		{
			// Zero or negative values are treated as 1, so a stored 0 or -2 yields 1; a missing
			// key already defaults to 1 in the constructor.
			return (magnification <= 0f) ? 1f : magnification;
		}
		public bool isActive()
		{
			DateTime now = DateManager.Instance.getCurrentTime();
			if (DateManager.isPastPeriod(now, endTime)) return false;
			return true;
		}

		public float		magnification;
		public DateTime		endTime;
	}
}
