/*
 * Requests the world master and the pickup list as separate JSON calls and keeps the worlds in a
 * dictionary keyed by world ID. Each response handler relinks every pickup to its world, so the
 * result is the same whichever response arrives last. Lookups filter the worlds by category and
 * sort them by order, and the weekly and event lookups build on that filtered list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Db.Master;

/// <summary>
/// ワールドマスタ (stage/mworld) とピックアップワールド (stage/pickup) を取得して持つ。
/// </summary>
public class MainApiBroker : Sugoroku.Api.ApiBroker
{
	private const string PATH_WORLD_LIST = "stage/mworld";
	private const string PATH_PICKUP_LIST = "stage/pickup";

	private Dictionary<int, WorldMasterTableEntity> worldDictionary = new Dictionary<int, WorldMasterTableEntity>();
	private List<WorldPickUpTableEntity> pickupList = new List<WorldPickUpTableEntity>();

	public bool IsExistWorldList { get; private set; }
	public bool IsExistPickupList { get; private set; }

	// 置かれたシーンの開始時にワールドマスタを取得する (MainStageOpen などが待つ)
	void Start()
	{
		// The world master is requested automatically. The pickup list is requested only when
		// RequestPickupList is called.
		RequestRecoverGet();
	}

	// ワールドマスタの取得
	public void RequestRecoverGet()
	{
		IsExistWorldList = false;
		StartCoroutine(GetJSON(PATH_WORLD_LIST, new Action<string>(RespondWorldList)));
	}

	// ピックアップワールドの取得
	public void RequestPickupList()
	{
		IsExistPickupList = false;
		StartCoroutine(GetJSON(PATH_PICKUP_LIST, new Action<string>(RespondPickupList)));
	}

	private void RespondWorldList(string json)
	{
		IDictionary root = json == null ? null : (IDictionary)MiniJSON.Json.Deserialize(json);
		// The dictionary is replaced only when the response has a "world" object. A failed or
		// malformed response keeps the previous worlds.
		if (root != null && root["world"] is IDictionary)
		{
			worldDictionary.Clear();
			foreach (object row in ((IDictionary)root["world"]).Values)
			{
				DictionaryConverter c = new DictionaryConverter((IDictionary)row);
				WorldMasterTableEntity world = new WorldMasterTableEntity();
				world.WorldId = c.convertInt("world_id", 0);
				world.Name = c.convertString("name", "");
				// サーバのワールド種別 (MapStageInfo.MapDataType の番号)
				world.Category = c.convertInt("type", 0);
				world.EventCategory = c.convertInt("event_category", 0);
				world.EventVersion = c.convertUInt("event_version", 0);
				// When order_id is missing, the world ID is used, so worlds without an order sort
				// by ID.
				world.OrderId = c.convertInt("order_id", world.WorldId);
				world.Week = c.convertInt("week", 0);
				world.Xpos = c.convertInt("xpos", 0);
				world.Ypos = c.convertInt("ypos", 0);
				world.Active = c.convertInt("active", 0);
				// A repeated world ID overwrites the earlier row.
				worldDictionary[world.WorldId] = world;
			}
		}
		LinkPickup();
		// Set even on failure, so code waiting on it moves on with whatever data is held.
		IsExistWorldList = true;
	}

	private void RespondPickupList(string json)
	{
		IDictionary root = json == null ? null : (IDictionary)MiniJSON.Json.Deserialize(json);
		// As with the worlds, a missing or malformed "pickup" array keeps the previous list.
		if (root != null && root["pickup"] is IList)
		{
			pickupList.Clear();
			foreach (object row in (IList)root["pickup"])
			{
				DictionaryConverter c = new DictionaryConverter((IDictionary)row);
				WorldPickUpTableEntity pickup = new WorldPickUpTableEntity();
				pickup.WorldId = c.convertInt("world_id", 0);
				pickup.Priority = c.convertInt("priority", 0);
				pickupList.Add(pickup);
			}
			// Sorted with the lowest priority value first.
			pickupList.Sort(delegate(WorldPickUpTableEntity a, WorldPickUpTableEntity b) { return a.Priority.CompareTo(b.Priority); });
		}
		LinkPickup();
		IsExistPickupList = true;
	}

	// ピックアップにワールドマスタを結び付ける (どちらが先に届いても良いように両方の応答で行う)
	private void LinkPickup()
	{
		foreach (WorldPickUpTableEntity pickup in pickupList)
		{
			// A pickup whose world is not loaded, or does not exist, gets null.
			pickup.worldMaster = GetWorldMasterTable(pickup.WorldId);
		}
	}

	public WorldMasterTableEntity GetWorldMasterTable(int worldId)
	{
		WorldMasterTableEntity world;
		return worldDictionary.TryGetValue(worldId, out world) ? world : null;
	}

	/// <summary>種別 category のワールド (OrderId 順)</summary>
	public List<WorldMasterTableEntity> GetWorldMasterTableList(int category)
	{
		List<WorldMasterTableEntity> list = new List<WorldMasterTableEntity>();
		foreach (WorldMasterTableEntity world in worldDictionary.Values)
		{
			if (world.Category == category) list.Add(world);
		}
		list.Sort(delegate(WorldMasterTableEntity a, WorldMasterTableEntity b) { return a.OrderId.CompareTo(b.OrderId); });
		return list;
	}

	/// <summary>曜日 week (0 = 日曜、負ならサーバ時刻の今日) の曜日ワールド、無ければ null</summary>
	public WorldMasterTableEntity GetWeeklyWorldMasterTable(int week)
	{
		if (week < 0)
		{
			// DayOfWeek numbers Sunday as 0, which matches the week parameter.
			week = (int)LastServerDatetime.DayOfWeek;
		}
		foreach (WorldMasterTableEntity world in GetWorldMasterTableList((int)WorldMasterTableEntity.CATEGORY_ID.Weekly))
		{
			// The modulo makes a Week of 7 match Sunday as well. The first match in OrderId order
			// wins.
			if (world.Week % 7 == week) return world;
		}
		return null;
	}

	/// <summary>イベント ev のワールド、イベントが無いか対応するワールドが無ければ null</summary>
	public WorldMasterTableEntity GetEventWorldMasterTable(EventBaseEntity ev)
	{
		if (ev == null) return null;
		foreach (WorldMasterTableEntity world in GetWorldMasterTableList((int)WorldMasterTableEntity.CATEGORY_ID.Events))
		{
			// Both the category and the version must match the event. The first match in OrderId
			// order is returned.
			if (world.EventCategory == (int)ev.category && world.EventVersion == ev.version) return world;
		}
		return null;
	}

	public List<WorldPickUpTableEntity> GetWorldPickUpTableList()
	{
		// The internal list itself is returned, so later pickup responses change what callers
		// hold.
		return pickupList;
	}
}
