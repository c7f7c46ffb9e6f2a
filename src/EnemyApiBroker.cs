/*
 * Fetches the enemy master data as one JSON document that has enemy, pattern, action and drop
 * sections. Each section is turned into a list of entities. Reading starts automatically in Start,
 * and IsFinishEnemyList goes false while a request is pending and true once the response is
 * handled, successful or not.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Db.Master;

/// <summary>
/// 敵マスタ (敵・行動パターン・行動・ドロップ) を取得する。シーンに置かれると取得を始める。
/// </summary>
public class EnemyApiBroker : Sugoroku.Api.ApiBroker
{
	private const string PATH_ENEMY_LIST = "enemy/mlist";

	/// <summary>敵 (enemy_id 順)</summary>
	public List<EnemyTableEntity> EnemyList { get; private set; }
	/// <summary>行動パターン (pattern_id 順、PatternId - 1 で引く)</summary>
	public List<EnemyPatternEntity> PetternList { get; private set; }
	/// <summary>行動 (action_id 順)</summary>
	public List<EnemyActionEntity> ActionList { get; private set; }
	public List<EnemyDropEntity> DropList { get; private set; }

	public bool IsFinishEnemyList { get; private set; }

	void Start()
	{
		RequestEnemyList();
	}

	public void RequestEnemyList()
	{
		IsFinishEnemyList = false;
		// The flag is cleared before the request, so any code waiting on it waits for this new
		// response.
		StartCoroutine(GetJSON(PATH_ENEMY_LIST, new Action<string>(RespondEnemyList)));
	}

	private void RespondEnemyList(string json)
	{
		// A null json, which is what the failure path passes, leaves root null.
		IDictionary root = json == null ? null : (IDictionary)MiniJSON.Json.Deserialize(json);
		// Fresh lists are created on every response, so after a failed request each list is empty
		// rather than null or left from an earlier response.
		EnemyList = new List<EnemyTableEntity>();
		PetternList = new List<EnemyPatternEntity>();
		ActionList = new List<EnemyActionEntity>();
		DropList = new List<EnemyDropEntity>();
		if (root != null)
		{
			// A missing section reads as null from the dictionary indexer, and Rows turns it into
			// no rows. Absent fields inside a row become 0 or an empty string.
			foreach (DictionaryConverter c in Rows(root["enemy"]))
			{
				EnemyTableEntity e = new EnemyTableEntity();
				e.EnemyId = c.convertInt("enemy_id", 0);
				e.CardId = c.convertInt("card_id", 0);
				e.Name = c.convertString("name", "");
				e.Hp = c.convertInt("hp", 0);
				e.Atk = c.convertInt("atk", 0);
				e.Def = c.convertInt("def", 0);
				e.SkillId_1 = c.convertInt("skill_id_1", 0);
				e.SkillId_2 = c.convertInt("skill_id_2", 0);
				e.SkillId_3 = c.convertInt("skill_id_3", 0);
				e.Attribute = c.convertInt("attribute", 0);
				e.PatternId = c.convertInt("pattern_id", 0);
				e.Exp = c.convertInt("exp", 0);
				e.Medal = c.convertInt("medal", 0);
				e.EventPoint = c.convertInt("event_point", 0);
				e.ProbabilityDrop = c.convertInt("probability_drop", 0);
				e.LotId = c.convertInt("lot_id", 0);
				EnemyList.Add(e);
			}
			foreach (DictionaryConverter c in Rows(root["pattern"]))
			{
				EnemyPatternEntity p = new EnemyPatternEntity();
				p.PatternId = c.convertInt("pattern_id", 0);
				p.ProbabilityAmbush = c.convertInt("probability_ambush", 0);
				p.Action1 = c.convertInt("action_1", 0);
				p.Action2 = c.convertInt("action_2", 0);
				p.Action3 = c.convertInt("action_3", 0);
				p.Action4 = c.convertInt("action_4", 0);
				p.Action5 = c.convertInt("action_5", 0);
				p.Action6 = c.convertInt("action_6", 0);
				PetternList.Add(p);
			}
			foreach (DictionaryConverter c in Rows(root["action"]))
			{
				EnemyActionEntity a = new EnemyActionEntity();
				a.ActionId = c.convertInt("action_id", 0);
				a.Name = c.convertString("name", "");
				a.Type = c.convertInt("type", 0);
				a.Value = c.convertInt("value", 0);
				ActionList.Add(a);
			}
			foreach (DictionaryConverter c in Rows(root["drop"]))
			{
				EnemyDropEntity d = new EnemyDropEntity();
				d.LotId = c.convertInt("lot_id", 0);
				d.OrderId = c.convertInt("order_id", 0);
				d.Probability = c.convertInt("probability", 0);
				d.ObjectId = c.convertInt("object_id", 0);
				d.ObjectNum = c.convertInt("object_num", 0);
				DropList.Add(d);
			}
			// The enemy, pattern and action lists are sorted by ID. The drop list keeps the order
			// in which the server's rows were read.
			EnemyList.Sort(delegate(EnemyTableEntity x, EnemyTableEntity y) { return x.EnemyId.CompareTo(y.EnemyId); });
			PetternList.Sort(delegate(EnemyPatternEntity x, EnemyPatternEntity y) { return x.PatternId.CompareTo(y.PatternId); });
			ActionList.Sort(delegate(EnemyActionEntity x, EnemyActionEntity y) { return x.ActionId.CompareTo(y.ActionId); });
		}
		// Set even when parsing found nothing, so code that waits on the flag is not left waiting.
		IsFinishEnemyList = true;
	}

	// id をキーにした辞書、または配列の各行
	private static List<DictionaryConverter> Rows(object node)
	{
		List<DictionaryConverter> rows = new List<DictionaryConverter>();
		// A section keyed by ID yields its values, and an array yields its items. Anything else
		// that is not enumerable yields no rows.
		IEnumerable values = node is IDictionary ? (IEnumerable)((IDictionary)node).Values : node as IEnumerable;
		if (values == null) return rows;
		foreach (object row in values)
		{
			// Non-object entries are skipped, and this includes the characters of a string, since
			// a string is enumerable.
			if (row is IDictionary) rows.Add(new DictionaryConverter((IDictionary)row));
		}
		return rows;
	}
}
