// Stand-in for the game's server: friends and invitations (FriendApiBroker, InviteApiBroker), the
// present box (PresentBoxApiBroker), the shop (ShopApiBroker), and, inferred from their callers since
// the classes are missing from src/, mail (MailApiBroker), helpers (MainFriendApiBroker), login bonus
// (LoginBonusApiBroker) and notices (InfoApiBroker). Friend rows hold one side each: status 1 = asked
// by me, 2 = asked of me (awaiting my answer), 3 = friends.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		void RegisterSocial()
		{
			// FriendApiBroker.GetFriend casts every field to string; detail is a user status with
			// the friend's leader under card_info.
			R("friend/list", q =>
			{
				long status = q.Opt("status") == null ? 3 : q.Int("status");
				return new JsonArray(Rows(q.Id).Where(r => J.L(r, "status") == status).Select(r => (JsonNode)FriendRow(r)).ToArray());
			});
			R("friend/favorite", q =>
			{
				foreach (string key in new[] { "favorite_ids", "dissolve_ids" })
					foreach (string s in (q.Opt(key) ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
					{
						long id;
						JsonObject row = long.TryParse(s, out id) ? Row(q.Id, id) : null;
						if (row == null || J.L(row, "status") != 3) throw Bad("友達ではありません: " + s);
						row["favorite"] = key == "favorite_ids" ? 1 : 0;
					}
				return JsonValue.Create(true);
			});
			// MainFriendApiBroker (inferred): the helpers to take along, friends first, each the
			// helper's leader card with name, rank, the friend points it brings, and is_friend.
			R("friend/helper", q =>
			{
				var list = new JsonArray();
				foreach (JsonObject u in state.Users.Where(x => J.L(x, "user_id") != q.Id && x["cards"] != null).OrderByDescending(x => IsFriend(q.Id, J.L(x, "user_id"))))
				{
					bool friend = IsFriend(q.Id, J.L(u, "user_id"));
					JsonObject h = state.Leader(u);
					h["is_friend"] = friend ? 1 : 0;
					h["name"] = J.S(u, "name");
					h["rank"] = J.L(u, "rank");
					h["point"] = HelperPoint(friend);
					h["date_update"] = J.S(u, "date_update") ?? J.Now;
					list.Add(h);
				}
				return list;
			});
			R("invitation/code", q => J.O("friend_code", J.S(q.User, "friend_code"), "banner_url", state.S("invite_banner_url")));
			R("invitation/accept", q =>
			{
				string code = q.Str("friend_code");
				JsonObject other = state.Users.FirstOrDefault(u => J.S(u, "friend_code") == code);
				if (other == null || other == q.User || IsFriend(q.Id, J.L(other, "user_id"))) throw new ApiError(ErrInvite, "招待コードが無効です。");
				MakeFriends(q.User, other);
				return JsonValue.Create(true);
			});

			// MailApiBroker (inferred): MailListStrategy reads "user" (statuses with card_info) and
			// "mail" (UserMailTableEntity members; status 1 = unread, as MailGrid shows it); unread=1 lists unread mail only.
			R("mail/list", q =>
			{
				List<JsonObject> mails = J.Objects(state.Root["mail"]).Where(m => J.L(m, "receiver_id") == q.Id && (q.Opt("unread") != "1" || J.L(m, "status") == 1)).ToList();
				IEnumerable<JsonObject> senders = mails.Select(m => J.L(m, "sender_id")).Distinct().Select(state.User).Where(u => u != null);
				return J.O("user", new JsonArray(senders.Select(u => (JsonNode)state.Profile(u, "card_info")).ToArray()), "mail", new JsonArray(mails.Select(J.C).ToArray()));
			});
			R("mail/send", q =>
			{
				JsonObject other = state.User(q.Int("receiver_id"));
				string message = q.Str("message");
				if (other == null || !IsFriend(q.Id, J.L(other, "user_id"))) throw Bad("友達にだけ送れます。");
				if (message.Length > 200) throw Bad("メッセージが長すぎます。");
				state.List("mail").Add(J.O("mail_id", state.NextId("mail"), "receiver_id", J.L(other, "user_id"), "sender_id", q.Id, "status", 1, "message", message, "date_insert", J.Now, "date_update", J.Now));
				return JsonValue.Create(true);
			});
			R("mail/read", q =>
			{
				Mail(q)["status"] = 0;
				return JsonValue.Create(true);
			});
			R("mail/delete", q =>
			{
				state.List("mail").Remove(Mail(q));
				return JsonValue.Create(true);
			});

			// PresentBoxApiBroker: PresentListStrategy reads date_time and present (id -> entry),
			// PresentOneReceive the received entry, PresentAllReceive success (id -> entry); a card
			// present carries the new card under card_info.
			R("present/list", q => J.O("date_time", J.Now, "present", PresentMap(Waiting(q.Id).Select(p => PresentWire(p, null)))));
			R("present/count", q => J.O("count", Waiting(q.Id).Count()));
			R("present/receive", q =>
			{
				long id = q.Int("present_id");
				JsonObject p = Waiting(q.Id).FirstOrDefault(x => J.L(x, "present_id") == id);
				if (p == null) throw Bad("受け取れるプレゼントがありません。");
				if (J.L(p, "type") == 1) CheckSlots(q.User, 1);
				return Receive(q.User, p);
			});
			R("present/receiveall", q => ReceiveAll(q));
			R("tutorial/present", q =>
			{
				Tutorial(q, 10, 20);
				return ReceiveAll(q);
			});

			// ShopApiBroker: recover and cardslot answer user_status and stone; the lists are read
			// with ToString; buy answers true and sends the goods to the present box.
			R("shop/recover", q =>
			{
				if (J.L(q.User, "stamina") >= J.L(q.User, "stamina_max")) throw new ApiError(ErrStaminaMax, "スタミナはMAXです。");
				state.Pay(q.User, "stone", ConfigL("recover_stone", 1));
				q.User["stamina"] = J.L(q.User, "stamina_max");
				q.User["date_recovery"] = J.Now;
				return J.O("user_status", state.Status(q.User), "stone", state.Stone(q.User));
			});
			R("shop/cardslot", q =>
			{
				if (J.L(q.User, "max_card") >= ConfigL("limit_max_card_slot", 200)) throw new ApiError(ErrSlotMax, "所持上限に達しました。");
				state.Pay(q.User, "stone", ConfigL("cardslot_stone", 1));
				q.User["max_card"] = Math.Min(ConfigL("limit_max_card_slot", 200), J.L(q.User, "max_card") + ConfigL("cardslot_step", 5));
				return J.O("user_status", state.Status(q.User), "stone", state.Stone(q.User));
			});
			R("shop/itemlist", q => J.O("list", state.Root["shop_items"]));
			R("shop/soultradelist", q => J.O("list", state.Root["shop_souls"]));
			R("shop/buy", q =>
			{
				long id = q.Int("shop_id");
				JsonObject item = J.Objects(state.Root["shop_items"]).Concat(J.Objects(state.Root["shop_souls"])).FirstOrDefault(x => J.L(x, "shop_id") == id);
				if (item == null) throw Bad("商品がありません。");
				long priceType = J.L(item, "price_type");
				state.Pay(q.User, priceType == 4 ? "stone" : priceType == 3 ? "ring" : "medal", J.L(item, "price_point"));
				state.Present(q.Id, "ショップ購入品", J.L(item, "item_type"), J.L(item, "value_1"), J.L(item, "value_2"));
				return JsonValue.Create(true);
			});

			// LoginBonusApiBroker (inferred): LoginBonusListStrategy reads category, days, type,
			// value_1, value_2 (campaign_id for events); LoginBonusCheckStrategy login_success and
			// bonus_item's first, normal and event days. The first login of a day counts a day and
			// sends that day's bonuses to the present box.
			R("login/list", q => J.C(state.Root["login_bonus"]));
			R("login/check", q =>
			{
				DateTime last = q.User["date_login"] == null ? DateTime.MinValue : J.ParseDate(J.S(q.User, "date_login"));
				if (last.Date >= DateTime.Today) return J.O("login_success", 0);
				long days = J.L(q.User, "login_days") + 1, normal = (days - 1) % 7 + 1;
				q.User["login_days"] = days;
				q.User["date_login"] = J.Now;
				bool first = J.Objects(state.Root["login_bonus"]).Any(b => J.L(b, "category") == 0 && J.L(b, "days") == days);
				foreach (JsonObject b in J.Objects(state.Root["login_bonus"]))
					if ((J.L(b, "category") == 0 && J.L(b, "days") == days) || (J.L(b, "category") == 1 && J.L(b, "days") == normal))
						state.Present(q.Id, "ログインボーナス", J.L(b, "type"), J.L(b, "value_1"), J.L(b, "value_2"));
				return J.O("login_success", 1, "bonus_item", J.O("first", first ? J.O("days", days) : null, "normal", J.O("days", normal), "event", new JsonArray()));
			});
			// InfoApiBroker (inferred): the notices running now.
			R("info/list", q => new JsonArray(J.Objects(state.Root["info"]).Where(i => state.EventDate(i, "start_days") <= DateTime.Now && DateTime.Now < state.EventDate(i, "end_days"))
				.Select(i => (JsonNode)J.O("info_id", J.L(i, "info_id"), "title", J.S(i, "title"), "message", J.S(i, "message"),
					"date_start", J.Date(state.EventDate(i, "start_days")), "date_end", J.Date(state.EventDate(i, "end_days")))).ToArray()));
		}

		IEnumerable<JsonObject> Rows(long userId) { return J.Objects(state.Root["friends"]).Where(r => J.L(r, "user_id") == userId); }

		JsonObject Row(long userId, long friendId) { return Rows(userId).FirstOrDefault(r => J.L(r, "friend_id") == friendId); }

		bool IsFriend(long a, long b) { JsonObject r = Row(a, b); return r != null && J.L(r, "status") == 3; }

		/// <summary>The friend points a helper brings (MainFriendApiBroker's point): 10 for a friend, 5 for another user.</summary>
		static long HelperPoint(bool friend) { return friend ? 10 : 5; }

		JsonObject AddRow(long userId, long friendId, long status)
		{
			JsonObject r = J.O("user_id", userId, "friend_id", friendId, "status", status, "favorite", 0, "date_insert", J.Now, "date_update", J.Now);
			state.List("friends").Add(r);
			return r;
		}

		void DeleteRows(long a, long b)
		{
			foreach (JsonObject r in new[] { Row(a, b), Row(b, a) }) if (r != null) state.List("friends").Remove(r);
		}

		void MakeFriends(JsonObject a, JsonObject b)
		{
			DeleteRows(J.L(a, "user_id"), J.L(b, "user_id"));
			AddRow(J.L(a, "user_id"), J.L(b, "user_id"), 3);
			AddRow(J.L(b, "user_id"), J.L(a, "user_id"), 3);
		}

		JsonObject FriendRow(JsonObject r)
		{
			JsonObject o = J.O("user_id", J.S(r, "user_id"), "friend_id", J.S(r, "friend_id"), "status", J.S(r, "status"), "favorite", J.L(r, "favorite").ToString(),
				"date_insert", J.S(r, "date_insert") ?? J.Now, "date_update", J.S(r, "date_update") ?? J.Now);
			o["detail"] = state.Profile(state.User(J.L(r, "friend_id")), "card_info");
			return o;
		}

		JsonObject Mail(Request q)
		{
			long id = q.Int("mail_id");
			JsonObject m = J.Objects(state.Root["mail"]).FirstOrDefault(x => J.L(x, "mail_id") == id && J.L(x, "receiver_id") == q.Id);
			if (m == null) throw Bad("メールがありません。");
			return m;
		}

		IEnumerable<JsonObject> Waiting(long userId) { return J.Objects(state.Root["presents"]).Where(p => J.L(p, "user_id") == userId && J.L(p, "receive") == 0).ToList(); }

		static JsonObject PresentWire(JsonObject p, JsonObject card)
		{
			JsonObject o = J.C(p).AsObject();
			if (card != null) o["card_info"] = card;
			return o;
		}

		static JsonObject PresentMap(IEnumerable<JsonObject> presents)
		{
			var o = new JsonObject();
			foreach (JsonObject p in presents) o[J.S(p, "present_id")] = p;
			return o;
		}

		JsonObject Receive(JsonObject u, JsonObject p)
		{
			JsonObject card = state.Give(u, J.L(p, "type"), J.L(p, "value_1"), J.L(p, "value_2"));
			p["receive"] = 1;
			p["date_update"] = J.Now;
			return PresentWire(p, card);
		}

		/// <summary>Receives every waiting present; card presents past the card limit stay in the box.</summary>
		JsonNode ReceiveAll(Request q)
		{
			var got = new List<JsonObject>();
			foreach (JsonObject p in Waiting(q.Id))
			{
				if (J.L(p, "type") == 1 && state.Cards(q.User).Count() >= J.L(q.User, "max_card")) continue;
				got.Add(Receive(q.User, p));
			}
			return J.O("success", PresentMap(got));
		}
	}
}
