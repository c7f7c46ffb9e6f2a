// Stand-in for the game's server: the stage paths (MainStageApiBroker, StartApiBroker, ResumeApiBroker,
// AdvListApiBroker, MapNeedInfomationApi, MapBonusStockApiBroker), the event paths (EventApiBroker,
// EventRankingApiBroker, EventRewardApiBroker, EventGachaApiBroker under event/point/, event/stagerank/,
// event/hunt/), and, inferred since their classes are missing from src/, the stage result
// (StageResultApiBroker, fields encrypted as BtlManager does), rank table (UserRankApiBroker), enemy
// master (EnemyApiBroker) and world list (MainApiBroker).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		static readonly string[] StageKeys = ("extra special_rule stamina dice_count request_world_id request_stage_id table_box_bronze table_box_silver table_box_gold "
			+ "magnification_exp magnification_medal magnification_event active slate_bonus_type slate_bonus_value_1 slate_bonus_value_2 difficulty").Split(' ');
		static readonly string[] EventCats = { null, "point", "stagerank", "hunt" };

		void RegisterStage()
		{
			// MainStageApiBroker: world id -> stage id -> master row; user_stage alike for progress.
			R("stage/mstage", q =>
			{
				var o = new JsonObject();
				foreach (JsonObject w in J.Objects(state.Root["worlds"]))
				{
					var stages = new JsonObject();
					foreach (JsonObject st in J.Objects(w["stages"])) stages[J.S(st, "stage_id")] = StageMaster(w, st);
					o[J.S(w, "world_id")] = stages;
				}
				return J.O("stage", o);
			});
			R("stage/ustage", q =>
			{
				var o = new JsonObject();
				foreach (KeyValuePair<string, JsonNode> kv in (q.User["stages"] ?? new JsonObject()).AsObject())
				{
					string[] ws = kv.Key.Split('-');
					if (o[ws[0]] == null) o[ws[0]] = new JsonObject();
					JsonObject row = J.O("world_id", long.Parse(ws[0]), "stage_id", long.Parse(ws[1]), "status", J.L(kv.Value, "status"));
					for (int i = 0; i < 5; i++) row["slate_" + (i + 1)] = J.V(kv.Value["slates"][i]);
					o[ws[0]][ws[1]] = row;
				}
				return J.O("user_stage", o);
			});
			R("stage/mworld", q => J.O("world", new JsonObject(J.Objects(state.Root["worlds"]).Select(w =>
			{
				JsonObject c = J.C(w).AsObject();
				c.Remove("stages");
				return new KeyValuePair<string, JsonNode>(J.S(w, "world_id"), c);
			}))));
			R("stage/pickup", q => J.O("pickup", state.Root["pickup"]));
			// AdvListApiBroker: world id -> name and stage id -> name with its scenario flags.
			R("stage/review", q =>
			{
				var o = new JsonObject();
				foreach (JsonObject w in J.Objects(state.Root["worlds"]))
				{
					var stages = new JsonObject();
					foreach (JsonObject st in J.Objects(w["stages"]))
						stages[J.S(st, "stage_id")] = J.O("name", J.S(st, "name"), "start_scenario", J.L(st, "start_scenario"),
							"boss_before_scenario", J.L(st, "boss_before_scenario"), "boss_after_scenario", J.L(st, "boss_after_scenario"));
					o[J.S(w, "world_id")] = J.O("name", J.S(w, "name"), "stage", stages);
				}
				return o;
			});
			R("stage/start", q => StageStart(q));
			R("stage/checkinstance", q => J.O("allow_resume", q.User["instance"] != null && J.S(q.User["instance"], "code") == q.Str("instance_code") ? 1 : 0));
			R("stage/result", q => StageResult(q));
			// BtlManager sends the first tutorial stage's result (EnterProceedManager: world 9001, its
			// first stage) with no fields: the stage is recorded and the tutorial moves on.
			R("tutorial/result", q =>
			{
				JsonObject world = J.Objects(state.Root["worlds"]).First(w => J.L(w, "world_id") == 9001);
				Tutorial(q, 1, 10);
				return Result(q, world, J.Objects(world["stages"]).First(), false, J.O());
			});
			R("user/rank", q =>
			{
				var o = new JsonObject();
				for (long r = 1; r <= 99; r++) o[r.ToString()] = J.O("rank", r, "exp", State.RankExp(r), "next_exp", State.RankExp(r + 1), "stamina_max", 1, "deck_cost", 2, "friend_num", 0);
				return o;
			});
			R("enemy/mlist", q => J.C(state.Root["enemy"]));
			// MapNeedInfomationApi: the slot tables, read through DictionaryConverter.
			R("stage/mjpi", q => J.O("jackpot_item", state.Root["jackpot_item"]));
			R("stage/mjpm", q => J.O("jackpot_magnification", state.Root["jackpot_magnification"]));
			R("stage/mslotcutin", q => J.C(state.Root["slot_cutin"]));
			// MapBonusStockApiBroker: the stock bonus table.
			R("bonusgroup/list", q => J.C(state.Root["bonus_group"]));
		}

		JsonObject StageMaster(JsonObject w, JsonObject st)
		{
			JsonObject o = J.O("world_id", J.L(w, "world_id"), "stage_id", J.L(st, "stage_id"), "name", J.S(st, "name"), "background", J.S(st, "background") ?? "bg_" + J.S(w, "world_id"));
			foreach (string k in StageKeys) o[k] = J.L(st, k, k.StartsWith("magnification") ? 100 : k == "active" ? 1 : 0);
			for (int i = 0; i < 10; i++) o["enemy_id_" + (i + 1)] = J.V(st["enemies"] == null || i >= st["enemies"].AsArray().Count ? null : st["enemies"][i]);
			for (int i = 0; i < 3; i++) o["boss_id_" + (i + 1)] = J.V(st["bosses"] == null || i >= st["bosses"].AsArray().Count ? null : st["bosses"][i]);
			return o;
		}

		JsonObject FindStage(long worldId, long stageId, out JsonObject world)
		{
			world = J.Objects(state.Root["worlds"]).FirstOrDefault(w => J.L(w, "world_id") == worldId);
			JsonObject st = world == null ? null : J.Objects(world["stages"]).FirstOrDefault(s => J.L(s, "stage_id") == stageId);
			if (st == null) throw Bad("ステージがありません。");
			return st;
		}

		JsonObject Progress(JsonObject u, long worldId, long stageId)
		{
			if (u["stages"] == null) u["stages"] = new JsonObject();
			string key = worldId + "-" + stageId;
			if (u["stages"][key] == null) u["stages"][key] = J.O("status", 0, "slates", new JsonArray(0, 0, 0, 0, 0));
			return u["stages"][key].AsObject();
		}

		/// <summary>Pays the stage's stamina and opens a play (instance_code); the stage must be open
		/// (its request_world_id/request_stage_id cleared).</summary>
		JsonNode StageStart(Request q)
		{
			JsonObject u = q.User, world;
			long worldId = q.Int("world_id"), stageId = q.Int("stage_id"), deckId = q.Int("deck_id"), helperId = q.Opt("helper_id") == null ? 0 : q.Int("helper_id");
			JsonObject st = FindStage(worldId, stageId, out world);
			long needW = J.L(st, "request_world_id"), needS = J.L(st, "request_stage_id");
			if (needW != 0 && J.L(u["stages"] == null ? null : u["stages"][needW + "-" + needS], "status") != 4) throw Bad("ステージが開放されていません。");
			JsonNode deck = u["decks"] == null ? null : u["decks"][deckId.ToString()];
			if (deck == null || deck.AsArray().All(n => J.V(n) == 0)) throw Bad("デッキが空です。");
			if (helperId != 0 && (helperId == q.Id || state.User(helperId) == null)) throw Bad("助っ人が見つかりません。");
			if (J.L(u, "stamina") < J.L(st, "stamina")) throw new ApiError(ErrStamina, "スタミナが足りません。");
			u["stamina"] = J.L(u, "stamina") - J.L(st, "stamina");
			JsonObject rec = Progress(u, worldId, stageId);
			long scenario = J.L(rec, "status") == 4 ? 0 : 1;
			if (J.L(rec, "status") < 1) rec["status"] = 1;
			u["instance"] = J.O("code", Guid.NewGuid().ToString("N"), "world_id", worldId, "stage_id", stageId, "deck_id", deckId, "helper_id", helperId);
			return J.O("instance_code", J.S(u["instance"], "code"), "scenario_status", scenario, "user_status", state.Status(u));
		}

		/// <summary>The result BtlManager and MapBtlGameOverManager send, DES-encrypted: status 1 clear,
		/// 2 continue (pays continue_stone), 3 and 4 lost before or after the boss (the play ends).</summary>
		JsonNode StageResult(Request q)
		{
			JsonObject u = q.User, inst = u["instance"] as JsonObject;
			if (q.Body == null) throw Bad("結果が暗号化されていません。");
			if (inst == null || q.Str("instance_code") != J.S(inst, "code")) throw Bad("プレイ中のステージがありません。");
			switch (q.Int("status"))
			{
				case 1:
					JsonObject world;
					JsonObject st = FindStage(J.L(inst, "world_id"), J.L(inst, "stage_id"), out world);
					u.Remove("instance");
					// the clear of the tutorial quest (EnterProceedManager at 50) ends the tutorial
					Tutorial(q, 50, 100);
					return Result(q, world, st, true, inst);
				case 2:
					// MapBtlGameOverManager offers the stone shop on 20204.
					if (J.L(u, "stone_free") + J.L(u, "stone_paid") < ConfigL("continue_stone", 1)) throw new ApiError(20204, "異空石が足りません。");
					state.Pay(u, "stone", ConfigL("continue_stone", 1));
					return J.O("user_status", state.Status(u), "stone", state.Stone(u));
				case 3:
				case 4:
					u.Remove("instance");
					return J.O("user_status", state.Status(u));
				default:
					throw Bad("結果の status が正しくありません。");
			}
		}

		/// <summary>Books a clear: exp, medals, souls, stones, tickets and dropped cards (a random master
		/// card of the rarity, or an ancient document) from the client's tally, the stage's slates and
		/// clear mark, the slate reward, the next world of the same type on a first clear of a world's
		/// last stage, event points, the helper's points (as friend/helper shows them) and exp for the
		/// deck's cards. Treasure boxes are counted by the client and not booked here.</summary>
		JsonObject Result(Request q, JsonObject world, JsonObject st, bool tally, JsonObject inst)
		{
			JsonObject u = q.User;
			long exp = tally ? J.L(q.Body, "exp") : 0, firstClear = 1, slateComplete = 0, worldOpen = 0, rewardType = 0, reward1 = 0, reward2 = 0;
			JsonObject evResult = null;
			if (tally)
			{
				state.AddExp(u, exp);
				foreach (string k in new[] { "medal", "ring" }) u[k] = J.L(u, k) + J.L(q.Body, k);
				u["stone_free"] = J.L(u, "stone_free") + J.L(q.Body, "stone");
				foreach (JsonObject item in J.Objects(q.Body["stage_items"])) if (J.L(item, "num") > 0) state.Give(u, 5, J.L(item, "item_id"), J.L(item, "num"));
				string[] drops = { "book_hp", "book_atk", "card_bronze_num", "card_silver_num", "card_gold_num", "card_platinum_num", "card_rainbow_num" };
				for (int d = 0; d < drops.Length; d++)
					for (long n = J.L(q.Body, drops[d]); n > 0; n--) DropCard(u, d < 2 ? "card_category" : "rare", d < 2 ? d + 3 : d - 1);
				JsonObject ev = state.ActiveEvent(0);
				if (ev != null && J.L(q.Body, "event_point") > 0)
				{
					// StageResultApiBroker reads the points added, the magnification and the record before them.
					JsonObject before = state.EventRecord(u, ev);
					double m;
					evResult = J.O("add_point_result", J.L(q.Body, "event_point"), "magnification", double.TryParse(J.S(ev, "magnification"), NumberStyles.Float, CultureInfo.InvariantCulture, out m) ? m : 1.0,
						"user_info_before", J.O("point", J.L(before, "point"), "total_point", J.L(before, "total_point")));
					state.AddEventPoint(u, ev, J.L(q.Body, "event_point"));
				}
			}
			JsonObject rec = Progress(u, J.L(world, "world_id"), J.L(st, "stage_id"));
			firstClear = J.L(rec, "status") == 4 ? 0 : 1;
			bool hadAll = rec["slates"].AsArray().All(n => J.V(n) == 1);
			for (int i = 0; i < 5; i++) if (J.L(q.Body, "slate_" + (i + 1)) == 1) rec["slates"][i] = 1;
			rec["status"] = 4;
			if (!hadAll && rec["slates"].AsArray().All(n => J.V(n) == 1) && J.L(st, "slate_bonus_type") != 0)
			{
				slateComplete = 1;
				rewardType = J.L(st, "slate_bonus_type");
				reward1 = J.L(st, "slate_bonus_value_1");
				reward2 = J.L(st, "slate_bonus_value_2");
				state.Give(u, rewardType, reward1, reward2);
			}
			JsonObject next = J.Objects(state.Root["worlds"]).SkipWhile(w => w != world).Skip(1).FirstOrDefault(w => J.L(w, "type") == J.L(world, "type"));
			if (firstClear == 1 && st == J.Objects(world["stages"]).Last() && next != null) worldOpen = J.L(next, "world_id");
			var deck = new JsonArray();
			foreach (JsonNode id in state.Deck(u, J.L(inst, "deck_id", J.L(u, "main_deck", 1))))
			{
				JsonObject c = state.Cards(u).FirstOrDefault(x => J.L(x, "unique_card_id") == J.V(id));
				if (c == null) continue;
				c["exp"] = J.L(c, "exp") + exp;
				c["level"] = LevelOf(c);
				deck.Add(state.Card(u, c));
			}
			JsonObject helper = state.User(J.L(inst, "helper_id"));
			bool helperFriend = helper != null && IsFriend(q.Id, J.L(helper, "user_id"));
			if (helper != null) u["gacha_point"] = J.L(u, "gacha_point") + HelperPoint(helperFriend);
			return J.O("user_status", state.Status(u), "user_deck", deck, "first_clear", firstClear, "slate_complete", slateComplete, "world_open", worldOpen,
				"reward_type", rewardType, "reward_value_1", reward1, "reward_value_2", reward2,
				"helper_is_friend", helperFriend ? 1 : 0, "helper_status", helper == null ? null : state.Profile(helper, "card_info"),
				"event_result", evResult);
		}

		void DropCard(JsonObject u, string key, long value)
		{
			List<string> pool = state.Root["cards"].AsObject().Where(kv => J.L(kv.Value, key) == value && (key != "rare" || J.L(kv.Value, "card_category") == 0)).Select(kv => kv.Key).ToList();
			if (pool.Count == 0) return;
			long cardId = long.Parse(pool[random.Next(pool.Count)]);
			if (state.Cards(u).Count() < J.L(u, "max_card")) state.AddCard(u, cardId);
			else state.Present(J.L(u, "user_id"), "ステージ報酬", 1, cardId, 1);
		}

		void RegisterEvents()
		{
			// EventApiBroker: EventBaseEntity.set reads a list; current=1 keeps the running events.
			R("event/base/eventlist", q => new JsonArray(J.Objects(state.Root["events"]).Where(e => q.Opt("current") != "1" || state.ActiveEvent(J.L(e, "event_category")) == e)
				.Select(e => (JsonNode)J.O("event_category", J.L(e, "event_category"), "event_version", J.L(e, "event_version"), "name", J.S(e, "name"), "flag_ranking", J.L(e, "flag_ranking"),
					"active", J.L(e, "active"), "present_message_code", J.S(e, "present_message_code"), "date_start", J.Date(state.EventDate(e, "start_days")), "date_end", J.Date(state.EventDate(e, "end_days")))).ToArray()));
			R("event/point/magnification", q =>
			{
				JsonObject ev = Event(1);
				double m;
				return J.O("current_magnification", double.TryParse(J.S(ev, "magnification"), NumberStyles.Float, CultureInfo.InvariantCulture, out m) ? m : 1.0, "date_end", J.Date(state.EventDate(ev, "end_days")));
			});
			R("event/point/init", q => EventWire(q.User, Event(1)));
			for (int cat = 1; cat <= 3; cat++)
			{
				int c = cat;
				string p = "event/" + EventCats[cat] + "/";
				R(p + "status", q => EventWire(q.User, Event(c)));
				R(p + "myrank", q =>
				{
					List<JsonObject> ranking = Ranking(Event(c));
					return JsonValue.Create((ranking.IndexOf(q.User) + 1).ToString());
				});
				R(p + "rankinglist", q =>
				{
					JsonObject ev = Event(c);
					List<JsonObject> ranking = Ranking(ev);
					int from = q.Opt("myrank") == "1" ? Math.Max(0, ranking.IndexOf(q.User) - 5) : 0;
					var o = new JsonObject();
					for (int i = from; i < ranking.Count && i < from + 20; i++)
					{
						JsonObject row = EventWire(ranking[i], ev);
						row["point"] = row["total_point"].DeepClone();
						row["user_info"] = state.Profile(ranking[i], "leader_card_info");
						o[(i + 1).ToString()] = row;
					}
					return o;
				});
				R(p + "rewardlistpoint", q => J.C(state.Root["event_rewards"][J.S(Event(c), "event_category")]) ?? new JsonArray());
				R(p + "nextreward", q =>
				{
					long total = J.L(state.EventRecord(q.User, Event(c)), "total_point");
					JsonObject next = J.Objects(state.Root["event_rewards"][c.ToString()]).FirstOrDefault(r => J.L(r, "point") > total);
					return J.O("next_reward", next == null ? null : new JsonArray(J.C(next)));
				});
				R(p + "gachalist", q =>
				{
					JsonObject ev = Event(c);
					var o = new JsonObject();
					foreach (JsonObject g in J.Objects(state.Root["event_gacha"]).Where(g => J.L(g, "event_category") == c))
						o[J.S(g, "gacha_id")] = J.O("gacha_id", J.L(g, "gacha_id"), "event_category", c, "event_version", J.L(ev, "event_version"), "point", J.L(g, "point"),
							"lot_id", J.L(g, "lot_id"), "active", J.L(g, "active", 1), "date_start", J.Date(state.EventDate(ev, "start_days")), "date_end", J.Date(state.EventDate(ev, "end_days")), "date_update", J.Now);
					return o;
				});
				R(p + "execgacha", q => EventGacha(q, Event(c)));
			}
		}

		JsonObject Event(long category)
		{
			JsonObject ev = state.ActiveEvent(category);
			if (ev == null) throw Bad("イベントは開催されていません。");
			return ev;
		}

		/// <summary>EventMyEntity: category, version, user, rank and the point counts, as numbers.</summary>
		JsonObject EventWire(JsonObject u, JsonObject ev)
		{
			JsonObject rec = state.EventRecord(u, ev);
			return J.O("event_category", J.L(ev, "event_category"), "event_version", J.L(ev, "event_version"), "user_id", J.L(u, "user_id"), "rank", Ranking(ev).IndexOf(u) + 1,
				"point", J.L(rec, "point"), "total_point", J.L(rec, "total_point"), "stage", J.L(rec, "stage"), "event_stamina", J.L(rec, "event_stamina"));
		}

		/// <summary>The users with a record in the event, by total points.</summary>
		List<JsonObject> Ranking(JsonObject ev)
		{
			string key = J.S(ev, "event_category");
			return state.Users.Where(u => u["events"] != null && u["events"][key] != null).OrderByDescending(u => J.L(u["events"][key], "total_point")).ToList();
		}

		/// <summary>Draws count times from the gacha's lot by probability, each entry at most limit_num
		/// times (0: no limit); a card goes to the cards while there is room, the rest to the present box.</summary>
		JsonNode EventGacha(Request q, JsonObject ev)
		{
			long id = q.Int("gacha_id"), count = q.Int("count");
			JsonObject g = J.Objects(state.Root["event_gacha"]).FirstOrDefault(x => J.L(x, "gacha_id") == id && J.L(x, "event_category") == J.L(ev, "event_category"));
			if (g == null || count < 1 || count > 10) throw Bad("くじの指定が正しくありません。");
			if (q.User["lots"] == null) q.User["lots"] = new JsonObject();
			JsonObject drawn = q.User["lots"].AsObject();
			Func<List<JsonObject>> remaining = () => J.Objects(state.Root["event_lots"][J.S(g, "lot_id")])
				.Where(e => J.L(e, "limit_num") == 0 || J.L(drawn, J.S(g, "lot_id") + "-" + J.S(e, "order_id")) < J.L(e, "limit_num")).ToList();
			if (remaining().Count == 0) throw Bad("くじが残っていません。");
			state.Pay(state.EventRecord(q.User, ev), "point", J.L(g, "point") * count);
			var results = new JsonArray();
			for (int n = 0; n < count; n++)
			{
				List<JsonObject> open = remaining();
				if (open.Count == 0) break;
				long roll = random.Next((int)Math.Max(1, open.Sum(e => J.L(e, "probability"))));
				JsonObject pick = open.FirstOrDefault(e => (roll -= J.L(e, "probability")) < 0) ?? open[0];
				string key = J.S(g, "lot_id") + "-" + J.S(pick, "order_id");
				drawn[key] = J.L(drawn, key) + 1;
				JsonObject r = J.O("lot_id", J.L(g, "lot_id"), "order_id", J.L(pick, "order_id"), "limit_num", J.L(pick, "limit_num"), "probability", J.L(pick, "probability"),
					"current_num", J.L(drawn, key), "type", J.L(pick, "type"), "value_1", J.L(pick, "value_1"), "value_2", J.L(pick, "value_2"), "new", 0, "sent_to_present_box", 1, "present_id", 0, "unique_card_id", 0);
				if (J.L(pick, "type") == 1 && state.Cards(q.User).Count() < J.L(q.User, "max_card"))
				{
					JsonObject card = state.AddCard(q.User, J.L(pick, "value_1"));
					r["new"] = J.L(card, "new");
					r["unique_card_id"] = J.L(card, "unique_card_id");
					r["sent_to_present_box"] = 0;
				}
				else r["present_id"] = J.L(state.Present(q.Id, J.S(ev, "name") + " くじ", J.L(pick, "type"), J.L(pick, "value_1"), J.L(pick, "value_2")), "present_id");
				results.Add(r);
			}
			return J.O("user_event_info", EventWire(q.User, ev), "gacha_result", results);
		}
	}
}
