/*
 * Groups marquee table entries by screen and picks the text to show on each screen. Execute
 * rebuilds the per-scene lists from a keyed table: it maps each entry's MenuId to a SceneId by
 * adding one, sorts each list by OrderId and stamps lastUpdateTime. initialize discards the lists,
 * so getMessage returns an empty string until Execute runs again. For a scene, getMessage walks
 * the sorted list and returns the first entry that is inside its date period and matches the
 * requested order and the weekday filter.
 */
using Sugoroku.Api.Data;
using Sugoroku.Api.Db.Master;
using System;
using System.Collections.Generic;

// データ：お知らせテキスト
public class DataMarqueeStrategy : IDataMarqueeStrategy
{
	public enum SceneId
	{
		None               =  0,
		Charactor          =  1,
		CardGrowBase       =  2,
		CardGrowMaterial   =  3,
		CardEvelution      =  4,
		FormationDetail    =  5,
		FormationChange    =  6,
		Friend             =  7,
		FriendAccept       =  8,
		FriendSearch       =  9,
		StageSelectNormal  = 10,
		StageSelectWeekly  = 11,
		StageSelectEvent   = 12,
		StageSelectLegend  = 13,
		MemberSelect       = 14,
		PresentBox         = 15,
		EtcMenu            = 16,
		MailReceive        = 17,
		ScenarioReview     = 18,
		CardBook           = 19,
		SoulTrade          = 20,
		DeviceChange       = 21,
		Gacha              = 22,
		Shop               = 23,
		CharaList          = 24,
		MaterialList       = 25,
		Max
	}

	public DateTime lastUpdateTime { get; private set; }

	private Dictionary<SceneId, MarqueeTableEntityList> sceneMarqueeDict = null;

	public void initialize()
	{
		if (sceneMarqueeDict != null) {
			sceneMarqueeDict.Clear();
		}
		sceneMarqueeDict = null;
	}

	public void Execute(IDictionary<int, MarqueeTableEntity> marqueeDictionary)
	{
		if (marqueeDictionary == null) {
			return;
		}
		// A fresh dictionary is built each time, so entries from an earlier call do not survive; a
		// null table leaves the previous state untouched.
		sceneMarqueeDict = new Dictionary<SceneId, MarqueeTableEntityList>();
		foreach (KeyValuePair<int, MarqueeTableEntity> entry in marqueeDictionary) {
			if (entry.Value == null) {
				continue;
			}
			// MenuId 0 becomes Charactor (1) and MenuId 24 becomes MaterialList (25); None (0) is
			// reached only by MenuId -1.
			SceneId sceneId = (SceneId)(entry.Value.MenuId + 1);
			MarqueeTableEntityList list = null;
			if (sceneMarqueeDict.ContainsKey(sceneId)) {
				list = sceneMarqueeDict[sceneId];
			} else {
				list = new MarqueeTableEntityList();
				sceneMarqueeDict.Add(sceneId, list);
			}
			list.add(entry.Value);
		}
		foreach (KeyValuePair<SceneId, MarqueeTableEntityList> entry in sceneMarqueeDict) {
			if (entry.Value == null) {
				continue;
			}
			entry.Value.sort();
		}
		// MarqueeManager compares the date part of this stamp with today to decide whether to
		// fetch again.
		lastUpdateTime = DateManager.Instance.getCurrentTime();
	}

	public string getMessage(SceneId sceneId, int orderId)
	{
		if (sceneMarqueeDict != null) {
			if (sceneMarqueeDict.ContainsKey(sceneId)) {
				if (sceneMarqueeDict[sceneId] != null) {
					return sceneMarqueeDict[sceneId].getMessage(orderId);
				}
			}
		}
		return string.Empty;
	}

	public class MarqueeTableEntityList
	{
		public List<MarqueeTableEntity> list = new List<MarqueeTableEntity>();

		public MarqueeTableEntityList()
		{

		}

		public void add(MarqueeTableEntity data)
		{
			if (data == null) {
				return;
			}
			// Skips an entry the list already contains, so the same entity is not queued twice.
			if (list.Contains(data)) {
				return;
			}
			list.Add(data);
		}

		int sortByOrder(MarqueeTableEntity m1, MarqueeTableEntity m2)
		{
			if (m1 == null) {
				return 0;
			}
			if (m2 == null) {
				return 0;
			}
			return m1.OrderId - m2.OrderId;
		}

		public void sort()
		{
			list.Sort(sortByOrder);
		}

		public string getMessage(int orderId)
		{
			DateTime date = DateManager.Instance.getCurrentTime();
			int count = list.Count;
			for (int i = 0; i < count; ++i) {
				if (list[i] == null) {
					continue;
				}
				if (!DateManager.isInsideOfPeriod(date, list[i].DateStart, list[i].DateEnd)) {
					continue;
				}
				// A negative orderId accepts any order, so the first active entry in OrderId order
				// wins.
				if (orderId >= 0) {
					if (list[i].OrderId != orderId) {
						continue;
					}
				}
				// A Week of 0 or less shows on every day. Otherwise Week % 7 is matched to
				// DayOfWeek, where Sunday is 0: Week 7 means Sunday and Week 1 means Monday.
				if (list[i].Week > 0) {
					if (list[i].Week % 7 != (int)date.DayOfWeek) {
						continue;
					}
				}
				return list[i].Message;
			}
			return string.Empty;
		}
	}
}
