// Stand-in for the game's server: the card paths (CardBookApiBroker, SkillApiBroker, GacApiBroker;
// and, inferred from their callers and entities since their classes are missing from src/, the
// CardApiBroker, deck and ItemApiBroker paths). Synthesis follows the client's rules (CardApplicationService):
// a material's synthetic_exp (else the rarity's synthetic_base times its level), x1.5 rounded up for the
// same card or element, and the level curve exp_base * (level * growth_1 / growth_2)^2.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		void RegisterCards()
		{
			// CardBookApiBroker.GetCard: every master field a string, keyed by card id; skill_info=1
			// adds the card's skills (CardSkillTableEntity members) under skill_list.
			R("card/mlist", q =>
			{
				var o = new JsonObject();
				foreach (KeyValuePair<string, JsonNode> kv in state.Root["cards"].AsObject())
				{
					JsonObject c = J.C(kv.Value).AsObject();
					if (q.Opt("skill_info") == "1")
						c["skill_list"] = new JsonArray(J.Objects(state.Root["card_skills"]).Where(s => J.S(s, "card_id") == kv.Key).Select(J.C).ToArray());
					o[kv.Key] = c;
				}
				return o;
			});
			R("album/get", q => new JsonArray((q.User["album"] ?? new JsonObject()).AsObject().Select(kv => (JsonNode)J.O("card_id", kv.Key, "date", kv.Value.ToString())).ToArray()));
			R("card/ulist", q =>
			{
				var o = new JsonObject();
				foreach (JsonObject c in state.Cards(q.User)) o[J.S(c, "unique_card_id")] = state.Card(q.User, c);
				return o;
			});
			R("card/params", q => J.C(state.Root["card_params"]));
			R("card/evolutionlist", q => J.C(state.Root["card_evolution"]));
			R("card/lock", q =>
			{
				long flag = q.Int("flag_lock");
				JsonObject c = state.OwnCard(q.User, q.Int("unique_card_id"));
				c["lock"] = flag == 0 ? 0 : 1;
				return J.O("unique_card_id", J.L(c, "unique_card_id"), "lock", J.L(c, "lock"));
			});
			R("card/sell", q =>
			{
				List<JsonObject> cards = Materials(q, q.Str("unique_card_ids"), 0);
				long medal = cards.Sum(c => J.L(state.Master(J.L(c, "card_id")), "sell_medal"));
				long ring = cards.Sum(c => J.L(state.Master(J.L(c, "card_id")), "sell_ring"));
				Remove(q.User, cards);
				q.User["medal"] = J.L(q.User, "medal") + medal;
				q.User["ring"] = J.L(q.User, "ring") + ring;
				return J.O("selling_total_medal", medal, "selling_total_ring", ring, "user_status", state.Status(q.User));
			});
			R("card/synthetic", q => Synthetic(q));
			R("card/evolution", q => Evolution(q));

			// Decks: deck_id -> position_1..6 (unique card ids), and the main deck with its leader.
			R("deck/list", q => DeckList(q.User));
			R("deck/update", q =>
			{
				long deckId = q.Int("deck_id");
				var ids = new long[6];
				for (int i = 0; i < 6; i++) ids[i] = q.Opt("position_" + (i + 1)) == null ? 0 : q.Int("position_" + (i + 1));
				// position_1 is the helper's slot: the game keeps it empty (CardFormationContext.IsExistOutputPosition)
				if (deckId < 1 || deckId > 10) throw Bad("デッキの指定が正しくありません。");
				if (ids.Where(x => x != 0).Distinct().Count() != ids.Count(x => x != 0)) throw Bad("同じカードが二度入っています。");
				long cost = ids.Where(x => x != 0).Sum(x => J.L(state.Master(J.L(state.OwnCard(q.User, x), "card_id")), "cost"));
				if (cost > J.L(q.User, "cost_max")) throw new ApiError(ErrCostOver, "コストがオーバーしています。");
				JsonArray deck = state.Deck(q.User, deckId);
				for (int i = 0; i < 6; i++) deck[i] = ids[i];
				q.User["main_deck"] = deckId;
				Tutorial(q, 30, 40);
				return DeckList(q.User);
			});

			// SkillApiBroker: read through DictionaryConverter, so numbers.
			R("skill/mlist", q => J.C(state.Root["skills"]));
			R("skill/mlv", q => J.C(state.Root["skill_lv"]));

			// GacApiBroker: the list as kind -> gacha id -> fields (strings); a draw picks with the
			// server's own random from the gacha's "cards" and pays count x cost_num in friend points
			// (cost_type 1) or stones (2).
			R("gacha/list", q =>
			{
				JsonObject o = J.C(state.Root["gacha"]).AsObject();
				foreach (KeyValuePair<string, JsonNode> kind in o)
					foreach (KeyValuePair<string, JsonNode> g in kind.Value.AsObject()) g.Value.AsObject().Remove("cards");
				return o;
			});
			R("gacha/exec", q =>
			{
				string id = q.Str("gacha_id");
				long count = q.Int("count");
				JsonObject g = state.Root["gacha"].AsObject().Select(kv => kv.Value[id] as JsonObject).FirstOrDefault(x => x != null);
				if (g == null || count < 1 || count > 10) throw Bad("ガチャの指定が正しくありません。");
				CheckSlots(q.User, count);
				state.Pay(q.User, J.S(g, "cost_type") == "1" ? "gacha_point" : "stone", count * J.L(g, "cost_num"));
				JsonArray pool = g["cards"].AsArray();
				var list = new JsonObject();
				for (int i = 0; i < count; i++) list[i.ToString()] = state.AddCard(q.User, J.V(pool[random.Next(pool.Count)]));
				return J.O("card_list", list, "user_status", state.Status(q.User), "stone_num", J.L(q.User, "stone_free") + J.L(q.User, "stone_paid"));
			});
			R("tutorial/gacha", q =>
			{
				JsonArray pool = state.List("tutorial_gacha");
				if (J.L(q.User, "tutorial") >= 100) throw Bad("チュートリアルは終了しています。");
				Tutorial(q, 20, 30);
				return state.AddCard(q.User, J.V(pool[random.Next(pool.Count)]));
			});

			// ItemApiBroker (inferred): ItemMListStrategy reads item_list, ItemUListStrategy user_item,
			// ItemUseResponseData item_id and num.
			R("item/mlist", q => J.O("item_list", state.Root["items"]));
			R("item/ulist", q =>
			{
				var o = new JsonObject();
				foreach (KeyValuePair<string, JsonNode> kv in (q.User["items"] ?? new JsonObject()).AsObject())
					o[kv.Key] = J.O("item_id", long.Parse(kv.Key), "num", J.V(kv.Value));
				return J.O("user_item", o);
			});
			R("item/use", q =>
			{
				string id = q.Str("item_id");
				long num = q.Opt("num") == null ? 1 : q.Int("num"), have = J.L(q.User["items"], id);
				if (num < 1 || have < num) throw new ApiError(ErrShort, "アイテムが足りません。");
				q.User["items"][id] = have - num;
				return J.O("item_id", long.Parse(id), "num", have - num);
			});
		}

		JsonObject DeckList(JsonObject u)
		{
			var decks = new JsonObject();
			state.Deck(u, J.L(u, "main_deck", 1));
			foreach (KeyValuePair<string, JsonNode> kv in u["decks"].AsObject())
			{
				JsonObject d = J.O("user_id", J.L(u, "user_id"), "deck_id", long.Parse(kv.Key));
				for (int i = 0; i < 6; i++) d["position_" + (i + 1)] = J.V(kv.Value[i]);
				decks[kv.Key] = d;
			}
			return J.O("deck", decks, "deck_status", J.O("user_id", J.L(u, "user_id"), "deck_id", J.L(u, "main_deck", 1), "leader_card_id", J.L(state.Leader(u), "unique_card_id")));
		}

		/// <summary>The cards named by a comma list: owned, unlocked, in no deck, not the base card
		/// (when not strict, unusable ones are passed over: evolution is sent every copy held).</summary>
		List<JsonObject> Materials(Request q, string csv, long baseId, bool strict = true)
		{
			var inDecks = new HashSet<long>((q.User["decks"] ?? new JsonObject()).AsObject().SelectMany(kv => kv.Value.AsArray().Select(J.V)));
			var list = new List<JsonObject>();
			foreach (string s in csv.Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				long id;
				if (!long.TryParse(s, out id) || id == baseId) throw Bad("カードの指定が正しくありません。");
				JsonObject c = state.OwnCard(q.User, id);
				bool usable = J.L(c, "lock") == 0 && !inDecks.Contains(id);
				if (!usable && strict) throw Bad("お気に入りやデッキのカードは使えません。");
				if (usable && !list.Contains(c)) list.Add(c);
			}
			if (list.Count == 0) throw Bad("カードが選ばれていません。");
			return list;
		}

		void Remove(JsonObject u, IEnumerable<JsonObject> cards)
		{
			JsonArray all = u["cards"].AsArray();
			foreach (JsonObject c in cards.ToList()) all.Remove(c);
		}

		void CheckSlots(JsonObject u, long adding)
		{
			if (state.Cards(u).Count() + adding > J.L(u, "max_card")) throw new ApiError(ErrSlotMax, "カードの所持上限に達しています。");
		}

		JsonObject Rare(JsonObject card) { return state.Root["card_params"]["rare"][J.S(state.Master(J.L(card, "card_id")), "rare")] as JsonObject; }

		/// <summary>The card's level for its exp: from its level up, while exp reaches
		/// exp_base * (level * growth_1 / growth_2)^2, up to the rarity's level_max.</summary>
		long LevelOf(JsonObject card)
		{
			JsonObject rare = Rare(card), cat = state.Root["card_params"]["category"][J.S(state.Master(J.L(card, "card_id")), "card_category")] as JsonObject;
			double g = J.L(cat, "growth_2") == 0 ? 0 : (double)J.L(cat, "growth_1") / J.L(cat, "growth_2");
			long level = J.L(card, "level", 1), max = J.L(rare, "level_max", 99);
			while (level < max && J.L(card, "exp") >= (long)(J.L(rare, "exp_base", 100) * Math.Pow(level * g, 2))) level++;
			return level;
		}

		long ConfigL(string key, long otherwise) { return J.L(state.Root["config"], key, otherwise); }

		JsonNode Synthetic(Request q)
		{
			JsonObject u = q.User, b = state.OwnCard(u, q.Int("base_card_id"));
			List<JsonObject> materials = Materials(q, q.Str("material_card_ids"), J.L(b, "unique_card_id"));
			JsonObject rare = Rare(b);
			// As the client's CardGrowingService: the rarity's medal x the base card's level x materials.
			long medal = J.L(rare, "synthetic_medal") * J.L(b, "level", 1) * materials.Count, exp = 0, hp = 0, atk = 0, same = 0, skill = 0;
			foreach (JsonObject m in materials)
			{
				JsonObject master = state.Master(J.L(m, "card_id"));
				long e = J.L(master, "synthetic_exp");
				if (e <= 0) e = J.L(Rare(m), "synthetic_base") * J.L(m, "level", 1);
				bool bonus = J.L(m, "card_id") == J.L(b, "card_id") || J.S(master, "attribute") == J.S(state.Master(J.L(b, "card_id")), "attribute");
				exp += bonus ? (long)Math.Ceiling(e * 1.5) : e;
				hp += J.L(master, "card_category") == 3 ? 1 : 0;
				atk += J.L(master, "card_category") == 4 ? 1 : 0;
				if (J.L(m, "card_id") == J.L(b, "card_id"))
				{
					same += ConfigL("boost_same_sync_lv_by_point", 1);
					skill++;
				}
			}
			long levelMax = J.L(rare, "level_max", 99), level0 = J.L(b, "level", 1);
			hp = Math.Min(hp, J.L(rare, "boost_hp_limit") - J.L(b, "boost_hp"));
			atk = Math.Min(atk, J.L(rare, "boost_atk_limit") - J.L(b, "boost_atk"));
			same = Math.Min(same, ConfigL("boost_same_sync_max", 10) - J.L(b, "boost_same_sync"));
			skill = Math.Min(skill, ConfigL("boost_skill_lv_max", 10) - J.L(b, "boost_skill_lv", 1));
			if (level0 >= levelMax && hp <= 0 && atk <= 0 && same <= 0 && skill <= 0) throw new ApiError(ErrMaxLevel, "レベルの上限に達しています。");
			state.Pay(u, "medal", medal);
			Remove(u, materials);
			b["exp"] = J.L(b, "exp") + exp;
			b["level"] = LevelOf(b);
			b["boost_hp"] = J.L(b, "boost_hp") + Math.Max(0, hp);
			b["boost_atk"] = J.L(b, "boost_atk") + Math.Max(0, atk);
			b["boost_same_sync"] = J.L(b, "boost_same_sync") + Math.Max(0, same);
			b["boost_skill_lv"] = J.L(b, "boost_skill_lv", 1) + Math.Max(0, skill);
			b["date_update"] = J.Now;
			Tutorial(q, 40, 50);
			return J.O("level_add", J.L(b, "level") - level0, "exp_add", exp, "medal_decrease", medal, "boost_hp_add", Math.Max(0, hp), "boost_atk_add", Math.Max(0, atk),
				"boost_same_sync_add", Math.Max(0, same), "boost_skill_lv_add", Math.Max(0, skill), "user_card", state.Card(u, b), "user_status", state.Status(u));
		}

		/// <summary>The base card becomes the evolution row's card when the materials hold each card
		/// the row asks for; the used materials leave, the rest stay.</summary>
		JsonNode Evolution(Request q)
		{
			JsonObject u = q.User, b = state.OwnCard(u, q.Int("base_card_id"));
			List<JsonObject> offered = Materials(q, q.Str("material_card_ids"), J.L(b, "unique_card_id"), false);
			JsonObject row = state.Root["card_evolution"].AsObject().Select(kv => kv.Value.AsObject()).FirstOrDefault(r => J.L(r, "base_card_id") == J.L(b, "card_id"));
			if (row == null) throw new ApiError(ErrBaseCard, "合成の条件を満たしていません。");
			var used = new List<JsonObject>();
			for (int i = 1; i <= 10; i++)
			{
				long need = J.L(row, "material_card_id_" + i);
				if (need == 0) continue;
				JsonObject m = offered.FirstOrDefault(c => J.L(c, "card_id") == need && !used.Contains(c));
				if (m == null) throw new ApiError(ErrBaseCard, "合成の条件を満たしていません。");
				used.Add(m);
			}
			// As the client's CardEvolutionService: the sale price of each material used.
			long medal = used.Sum(c => J.L(state.Master(J.L(c, "card_id")), "sell_medal"));
			state.Pay(u, "medal", medal);
			Remove(u, used);
			long evolved = J.L(row, "evolution_card_id");
			b["card_id"] = evolved;
			b["level"] = 1;
			b["exp"] = 0;
			b["date_update"] = J.Now;
			if (u["album"] == null) u["album"] = new JsonObject();
			if (u["album"][evolved.ToString()] == null) u["album"][evolved.ToString()] = J.Now;
			return J.O("medal_decrease", medal, "user_card", state.Card(u, b), "user_status", state.Status(u));
		}
	}
}
