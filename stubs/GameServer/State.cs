// Stand-in for the game's server: its in-memory state, loaded from seed.json, and the renderers that
// give the state in the wire shapes the game's brokers parse. Where a broker casts a field to string
// (UserApiBroker.GetUserStatus, FriendApiBroker.GetFriend, the master lists) the field is a JSON string;
// where it converts (Convert.ToInt32, DictionaryConverter) it is a JSON number.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>An error answered with its code, which the game's error paths read.</summary>
	public sealed class ApiError : Exception
	{
		public readonly long Code;
		public readonly int Retry;

		public ApiError(long code, string message, int retry = 0) : base(message)
		{
			Code = code;
			Retry = retry;
		}
	}

	/// <summary>Small helpers over System.Text.Json nodes.</summary>
	public static class J
	{
		public const string DateFormat = "yyyy-MM-dd HH:mm:ss";

		public static string Now { get { return Date(DateTime.Now); } }

		public static string Date(DateTime d) { return d.ToString(DateFormat, CultureInfo.InvariantCulture); }

		public static DateTime ParseDate(string s) { return DateTime.ParseExact(s, DateFormat, CultureInfo.InvariantCulture); }

		/// <summary>An object from key, value pairs (values: string, number, bool, node or null).</summary>
		public static JsonObject O(params object[] kv)
		{
			var o = new JsonObject();
			for (int i = 0; i < kv.Length; i += 2) o[(string)kv[i]] = N(kv[i + 1]);
			return o;
		}

		public static JsonNode N(object v)
		{
			if (v == null) return null;
			var node = v as JsonNode;
			if (node != null) return node.Parent == null ? node : node.DeepClone();
			if (v is string) return JsonValue.Create((string)v);
			if (v is bool) return JsonValue.Create((bool)v);
			if (v is double || v is float) return JsonValue.Create(Convert.ToDouble(v));
			return JsonValue.Create(Convert.ToInt64(v));
		}

		/// <summary>A number field, whether the node holds it as a number or as a numeric string.</summary>
		public static long L(JsonNode o, string key, long otherwise = 0)
		{
			JsonNode v = o == null ? null : o[key];
			return v == null || v.ToString().Length == 0 ? otherwise : V(v);
		}

		public static long V(JsonNode v) { return v == null ? 0 : (long)double.Parse(v.ToString(), CultureInfo.InvariantCulture); }

		public static string S(JsonNode o, string key)
		{
			JsonNode v = o == null ? null : o[key];
			return v == null ? null : v.ToString();
		}

		public static JsonNode C(JsonNode n) { return n == null ? null : n.DeepClone(); }

		public static IEnumerable<JsonObject> Objects(JsonNode array) { return array == null ? Enumerable.Empty<JsonObject>() : array.AsArray().Select(n => n.AsObject()); }
	}

	public sealed class State
	{
		static readonly string[] StatusKeys = { "user_id", "exp", "stamina", "date_recovery", "date_login", "score", "orb", "medal", "ring", "gacha_point", "date_insert", "date_update", "name", "rank", "max_card", "stamina_max", "friend_max", "cost_max" };
		static readonly string[] CardKeys = { "unique_card_id", "card_id", "level", "exp", "boost_hp", "boost_atk", "boost_same_sync", "boost_skill_lv", "flag_delete", "is_friend", "lock" };

		public readonly JsonObject Root;

		public State(string seedPath)
		{
			Root = JsonNode.Parse(File.ReadAllText(seedPath), null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }).AsObject();
		}

		public string S(string key) { return J.S(Root, key); }

		public string Config(string key) { return J.S(Root["config"], key); }

		public JsonArray List(string key)
		{
			if (Root[key] == null) Root[key] = new JsonArray();
			return Root[key].AsArray();
		}

		public IEnumerable<JsonObject> Users { get { return J.Objects(Root["users"]); } }

		public JsonObject User(long id) { return Users.FirstOrDefault(u => J.L(u, "user_id") == id); }

		public JsonObject UserByDevice(string device) { return device == null ? null : Users.FirstOrDefault(u => J.S(u, "device") == device); }

		public bool Changed(string device) { return List("changed_devices").Any(n => n.ToString() == device); }

		public int NextId(string name)
		{
			JsonObject ids = Root["next_ids"].AsObject();
			int v = (int)J.L(ids, name, 1);
			ids[name] = v + 1;
			return v;
		}

		public JsonObject Master(long cardId) { return Root["cards"][cardId.ToString()] as JsonObject; }

		/// <summary>Stamina comes back one point every stamina_recover_minutes, up to the maximum.</summary>
		public void Recover(JsonObject u)
		{
			DateTime now = DateTime.Now;
			if (u["date_recovery"] == null) u["date_recovery"] = J.Date(now);
			DateTime last = J.ParseDate(J.S(u, "date_recovery"));
			long max = J.L(u, "stamina_max"), stamina = J.L(u, "stamina"), step = J.L(Root, "stamina_recover_minutes", 5);
			if (stamina >= max)
			{
				u["date_recovery"] = J.Date(now);
				return;
			}
			long n = (long)((now - last).TotalMinutes / step);
			if (n <= 0) return;
			u["stamina"] = Math.Min(max, stamina + n);
			u["date_recovery"] = J.Date(J.L(u, "stamina") >= max ? now : last.AddMinutes(n * step));
		}

		/// <summary>UserApiBroker.GetUserStatus casts every field to string.</summary>
		public JsonObject Status(JsonObject u)
		{
			var o = new JsonObject();
			foreach (string k in StatusKeys) o[k] = J.S(u, k) ?? (k.StartsWith("date") ? J.Now : "0");
			return o;
		}

		/// <summary>UserStoneApiBroker.GetUserStone: the four base fields strings, the counts numbers.</summary>
		public JsonObject Stone(JsonObject u)
		{
			long free = J.L(u, "stone_free"), paid = J.L(u, "stone_paid");
			return J.O("user_id", J.S(u, "user_id"), "age_verification", J.L(u, "age_verification").ToString(), "monthly_total", J.L(u, "monthly_total").ToString(),
				"last_purchase_date", J.S(u, "last_purchase_date") ?? "2000-01-01 00:00:00", "stone_num", free + paid, "stone_paid", paid, "stone_free", free);
		}

		/// <summary>A user card as the brokers read it (EventRankingApiBroker's leader_card_info keys,
		/// the rest after UserCardTableEntity's members), numbers throughout.</summary>
		public JsonObject Card(JsonObject u, JsonNode c)
		{
			var o = new JsonObject();
			foreach (string k in CardKeys) o[k] = J.L(c, k, k == "level" || k == "boost_skill_lv" ? 1 : 0);
			o["user_id"] = J.L(u, "user_id");
			o["date_insert"] = J.S(c, "date_insert") ?? J.Now;
			o["date_update"] = J.S(c, "date_update") ?? J.Now;
			return o;
		}

		public IEnumerable<JsonObject> Cards(JsonObject u) { return J.Objects(u["cards"]); }

		public JsonObject OwnCard(JsonObject u, long uniqueId)
		{
			JsonObject c = Cards(u).FirstOrDefault(x => J.L(x, "unique_card_id") == uniqueId);
			if (c == null) throw new ApiError(Server.ErrBadInput, "カード " + uniqueId + " は所持していません。");
			return c;
		}

		/// <summary>The main deck's unique card ids (six places, 0 for an empty one).</summary>
		public JsonArray Deck(JsonObject u, long deckId)
		{
			if (u["decks"] == null) u["decks"] = new JsonObject();
			JsonObject decks = u["decks"].AsObject();
			if (decks[deckId.ToString()] == null) decks[deckId.ToString()] = new JsonArray(0, 0, 0, 0, 0, 0);
			return decks[deckId.ToString()].AsArray();
		}

		/// <summary>The leader: position 5 of the main deck (CardFormationController's leader), else the
		/// first card held.</summary>
		public JsonObject Leader(JsonObject u)
		{
			long leader = J.V(Deck(u, J.L(u, "main_deck", 1))[4]);
			return Card(u, Cards(u).FirstOrDefault(c => J.L(c, "unique_card_id") == leader) ?? Cards(u).FirstOrDefault());
		}

		/// <summary>A user's status with the leader card under cardKey (friend lists, mail, rankings).</summary>
		public JsonObject Profile(JsonObject u, string cardKey)
		{
			JsonObject o = Status(u);
			o[cardKey] = Leader(u);
			return o;
		}

		/// <summary>Adds a new card to the user's cards and album; "new" tells whether the album lacked it.</summary>
		public JsonObject AddCard(JsonObject u, long cardId)
		{
			if (Master(cardId) == null) throw new ApiError(Server.ErrBadInput, "カード " + cardId + " はありません。");
			var c = J.O("unique_card_id", NextId("card"), "card_id", cardId, "level", 1, "exp", 0, "boost_skill_lv", 1, "date_insert", J.Now);
			if (u["cards"] == null) u["cards"] = new JsonArray();
			u["cards"].AsArray().Add(c);
			if (u["album"] == null) u["album"] = new JsonObject();
			bool isNew = u["album"][cardId.ToString()] == null;
			if (isNew) u["album"][cardId.ToString()] = J.Now;
			JsonObject o = Card(u, c);
			o["new"] = isNew ? 1 : 0;
			return o;
		}

		/// <summary>Takes an amount of "stone" (free ones first), "medal", "ring", "gacha_point" or
		/// an event's "point"; not enough is an error.</summary>
		public void Pay(JsonObject holder, string what, long amount)
		{
			if (what == "stone")
			{
				long free = J.L(holder, "stone_free"), paid = J.L(holder, "stone_paid");
				if (free + paid < amount) throw new ApiError(Server.ErrShort, "異空石が足りません。");
				holder["stone_free"] = Math.Max(0, free - amount);
				holder["stone_paid"] = paid - Math.Max(0, amount - free);
				return;
			}
			if (J.L(holder, what) < amount) throw new ApiError(Server.ErrShort, what + " が足りません。");
			holder[what] = J.L(holder, what) - amount;
		}

		/// <summary>Gives one present's contents (PresentTableEntity.PresentType): a card is added,
		/// medals, souls, stones, tickets, friend points and event points are counted up. Returns the
		/// new card for a card.</summary>
		public JsonObject Give(JsonObject u, long type, long value1, long value2)
		{
			switch (type)
			{
				case 1:
					return AddCard(u, value1);
				case 2:
					u["medal"] = J.L(u, "medal") + value1;
					break;
				case 3:
					u["ring"] = J.L(u, "ring") + value1;
					break;
				case 4:
					u["stone_free"] = J.L(u, "stone_free") + value1;
					break;
				case 5:
					if (u["items"] == null) u["items"] = new JsonObject();
					u["items"][value1.ToString()] = J.L(u["items"], value1.ToString()) + Math.Max(1, value2);
					break;
				case 6:
					u["gacha_point"] = J.L(u, "gacha_point") + value1;
					break;
				case 7:
					JsonObject ev = ActiveEvent(0);
					if (ev != null) AddEventPoint(u, ev, value1);
					break;
				default:
					throw new ApiError(Server.ErrBadInput, "不明なプレゼント種別 " + type);
			}
			return null;
		}

		/// <summary>Puts a present in the user's box.</summary>
		public JsonObject Present(long userId, string title, long type, long value1, long value2)
		{
			var p = J.O("present_id", NextId("present"), "user_id", userId, "title_text", title, "description", title, "receive", 0,
				"type", type, "value_1", value1, "value_2", value2, "date_insert", J.Now, "date_update", J.Now);
			List("presents").Add(p);
			return p;
		}

		/// <summary>The running event of a category (1 point, 2 stage, 3 hunt; 0: any), or null.</summary>
		public JsonObject ActiveEvent(long category)
		{
			DateTime now = DateTime.Now;
			return J.Objects(Root["events"]).FirstOrDefault(e => (category == 0 || J.L(e, "event_category") == category) && J.L(e, "active") != 0
				&& EventDate(e, "start_days") <= now && now < EventDate(e, "end_days"));
		}

		/// <summary>Event dates are days from today in the seed, so the seeded events stay current.</summary>
		public DateTime EventDate(JsonObject e, string key) { return DateTime.Today.AddDays(J.L(e, key)); }

		/// <summary>The user's record in an event, made on first use.</summary>
		public JsonObject EventRecord(JsonObject u, JsonObject ev)
		{
			if (u["events"] == null) u["events"] = new JsonObject();
			string key = J.S(ev, "event_category");
			if (u["events"][key] == null) u["events"][key] = J.O("point", 0, "total_point", 0, "stage", 0, "event_stamina", 0);
			return u["events"][key].AsObject();
		}

		/// <summary>Adds event points; each point reward the total passes goes to the present box.</summary>
		public void AddEventPoint(JsonObject u, JsonObject ev, long points)
		{
			JsonObject rec = EventRecord(u, ev);
			long before = J.L(rec, "total_point"), after = before + points;
			rec["point"] = J.L(rec, "point") + points;
			rec["total_point"] = after;
			foreach (JsonObject r in J.Objects(Root["event_rewards"][J.S(ev, "event_category")]))
				if (J.L(r, "point") > before && J.L(r, "point") <= after)
					Present(J.L(u, "user_id"), J.S(ev, "name") + " ポイント報酬", J.L(r, "type"), J.L(r, "value_1"), J.L(r, "value_2"));
		}

		/// <summary>Rank from experience: rank r needs 50·r·(r−1) exp; each rank up refills stamina
		/// and raises the maxima (a plain table, not the game's).</summary>
		public static long RankExp(long rank) { return 50 * rank * (rank - 1); }

		public void AddExp(JsonObject u, long exp)
		{
			u["exp"] = J.L(u, "exp") + exp;
			while (J.L(u, "exp") >= RankExp(J.L(u, "rank") + 1))
			{
				long r = J.L(u, "rank") + 1;
				u["rank"] = r;
				u["stamina_max"] = J.L(u, "stamina_max") + 1;
				u["cost_max"] = J.L(u, "cost_max") + 2;
				u["stamina"] = J.L(u, "stamina_max");
			}
		}
	}
}
