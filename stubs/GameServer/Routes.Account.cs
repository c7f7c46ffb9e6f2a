// Stand-in for the game's server: the account paths (AuthApiBroker, RegistrationApiBroker,
// UserApiBroker, UserStoneApiBroker, TutoApiBroker, NoahApiBroker, SupportApiBroker, SerialApiBroker,
// DataApiBroker, PurchaseApiBroker, and ItemApiBroker.RequestUserOrb), the paths some client code calls.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		void RegisterAccount()
		{
			// AuthApiBroker: user_id is read as a string and parsed.
			R("auth/getuid.json", q => J.O("user_id", J.S(q.User, "user_id")));
			A("auth/version.json", q => J.O("latest", state.S("latest_version"), "requirement", state.S("required_version")));

			// RegistrationApiBroker: each registering device gets a new account from the seed's
			// new_user template, at tutorial status 1 (SampleGetUidStrategy: a new user); its start
			// cards from deck position 2 on (position 1 is the helper's slot).
			A("regist/newuser", q =>
			{
				if (q.User != null) throw new ApiError(ErrRegistered, "この端末は登録済みです。");
				string name = CheckName(q.Opt("name"));
				string code = q.Opt("friend_code");
				JsonObject inviter = string.IsNullOrEmpty(code) ? null : state.Users.FirstOrDefault(x => J.S(x, "friend_code") == code);
				if (!string.IsNullOrEmpty(code) && inviter == null) throw new ApiError(ErrInvite, "招待コードが無効です。");
				JsonObject u = J.C(state.Root["new_user"]).AsObject();
				u["user_id"] = state.NextId("user");
				u["friend_code"] = J.L(u, "user_id").ToString("D10");
				u["date_insert"] = J.Now;
				state.List("users").Add(u);
				foreach (JsonNode cardId in u["start_cards"].AsArray().ToArray()) state.AddCard(u, J.V(cardId));
				foreach (JsonObject p in J.Objects(u["start_presents"])) state.Present(J.L(u, "user_id"), J.S(p, "title_text"), J.L(p, "type"), J.L(p, "value_1"), J.L(p, "value_2"));
				JsonArray deck = state.Deck(u, 1);
				int i = 1;
				foreach (JsonObject c in state.Cards(u).Take(5)) deck[i++] = J.L(c, "unique_card_id");
				u["device"] = q.Device;
				u["name"] = name;
				if (inviter != null) MakeFriends(u, inviter);
				return J.O("user_id", J.S(u, "user_id"));
			});
			A("regist/changeaccept", q =>
			{
				JsonObject u = state.User(q.Int("user_id"));
				if (u == null || u["transaction_code"] == null || J.S(u, "transaction_code") != q.Str("transaction_code"))
					throw Bad("引き継ぎコードが違います。");
				if (u["device"] != null) state.List("changed_devices").Add(J.S(u, "device"));
				if (q.User != null) q.User.Remove("device");
				u.Remove("transaction_code");
				u["device"] = q.Device;
				q.User = u;
				return J.O("user_id", J.S(u, "user_id"));
			});
			// After 20108 the game offers to use the device as a new one and sends refresh: the
			// device's change mark goes, so it can register again.
			A("regist/refresh", q =>
			{
				if (q.User == null && !state.Changed(q.Device)) throw new ApiError(ErrNoUser, "ユーザーIDが見つかりませんでした。");
				state.List("changed_devices").Remove(state.List("changed_devices").FirstOrDefault(n => n.ToString() == q.Device));
				return J.O("user_id", q.User == null ? "0" : J.S(q.User, "user_id"));
			});

			// UserApiBroker, UserStoneApiBroker; user/orb is ItemApiBroker.RequestUserOrb (inferred).
			R("user/status", q => state.Status(q.User));
			R("user/rename", q =>
			{
				q.User["name"] = CheckName(q.Opt("name"));
				return state.Status(q.User);
			});
			R("stone/status", q => state.Stone(q.User));
			R("user/orb", q =>
			{
				long orb = q.Int("orb");
				if (orb < 0 || orb > 255) throw Bad("orb が範囲外です。");
				q.User["orb"] = orb;
				return state.Status(q.User);
			});

			// TutoApiBroker: the status, flat. The client moves it on with the request that ends
			// each step (Tutorial): tutorial/result 10, tutorial/present 20, tutorial/gacha 30, the
			// deck update 40, the synthesis 50 (the growing screen counts 41 and 42 itself and the
			// improvement screen sends nothing) and the clear of the tutorial quest 100.
			R("tutorial/status", q => J.O("user_id", q.Id, "status", J.L(q.User, "tutorial")));

			// NoahApiBroker: setid must parse as a bool.
			R("noah/setid", q =>
			{
				q.User["noah_id"] = q.Str("noah_id");
				return JsonValue.Create(true);
			});

			// SupportApiBroker: categories as a list of strings; support_id as a string.
			R("support/list", q => J.O("category", state.Root["support_category"]));
			R("support/send", q =>
			{
				var ticket = J.O("support_id", state.NextId("support"), "user_id", q.Id, "mail_address", q.Opt("mail_address") ?? "",
					"category", q.Int("category"), "body", q.Str("body"), "model", q.Opt("model") ?? "", "date_insert", J.Now);
				state.List("support").Add(ticket);
				return J.O("support_id", J.S(ticket, "support_id"));
			});

			// SerialApiBroker: a valid unused code puts its reward in the present box.
			R("serial/campaign", q => J.O("campaign_list", state.Root["serial_campaigns"]));
			R("serial/use", q =>
			{
				string code = q.Str("code");
				JsonObject serial = J.Objects(state.Root["serials"]).FirstOrDefault(s => J.S(s, "code") == code && J.L(s, "campaign_id") == q.Int("campaign_id"));
				if (serial == null) throw new ApiError(ErrSerial, "シリアルコードが違います。");
				if (q.User["serials"] == null) q.User["serials"] = new JsonArray();
				if (q.User["serials"].AsArray().Any(n => n.ToString() == code)) throw new ApiError(ErrSerial, "このシリアルコードは使用済みです。");
				q.User["serials"].AsArray().Add(code);
				JsonObject p = state.Present(q.Id, "シリアルコード特典", J.L(serial, "type"), J.L(serial, "value_1"), J.L(serial, "value_2"));
				return J.O("present_id", J.L(p, "present_id"));
			});

			// DataApiBroker: every field of marquee, banner and config is a string.
			R("data/marquee", q => J.C(state.Root["marquee"]));
			R("data/banner", q => J.O("banner", state.Root["banner"]));
			R("data/config", q => J.C(state.Root["config"]));

			// PurchaseApiBroker: products as strings; a purchase credits the product found in the
			// receipt (Google: the purchase JSON's productId and orderId; Apple: a product id named in
			// the receipt, base64 or plain) once per order.
			R("purchase/mlist", q => J.C(state.Root["products"]));
			R("purchase/google", q =>
			{
				JsonNode receipt;
				try
				{
					receipt = JsonNode.Parse(q.Str("receipt"));
				}
				catch (Exception)
				{
					throw Bad("レシートが読めません。");
				}
				return Purchase(q, "product_id_google", J.S(receipt, "productId"), J.S(receipt, "orderId"));
			});
			R("purchase/checkgoogle", q => J.O("status", Purchased(q.Str("orderId")) ? "1" : null));
			R("purchase/checkapple", q => J.O("status", Purchased(q.Str("transaction_id")) ? "1" : null));

		}

		/// <summary>The name rules: 1 to 10 characters (else 50101), no markup or control
		/// characters (else 50301), no word of the seed's ng_names (else 50101).</summary>
		string CheckName(string name)
		{
			name = (name ?? "").Trim();
			if (name.Length == 0 || name.Length > 10) throw new ApiError(ErrName, "登録できない名前です");
			if (name.Any(c => char.IsControl(c) || "<>&\"'\\".IndexOf(c) >= 0)) throw new ApiError(ErrNameChars, "使用できない文字が含まれています。");
			if (state.List("ng_names").Any(n => name.Contains(n.ToString()))) throw new ApiError(ErrName, "登録できない名前です");
			return name;
		}

		/// <summary>Ends a tutorial step: a user at the step's status moves on to the next one.</summary>
		void Tutorial(Request q, long from, long to)
		{
			if (J.L(q.User, "tutorial") == from) q.User["tutorial"] = to;
		}

		JsonArray ProductList() { return new JsonArray(state.Root["products"].AsObject().Select(kv => J.C(kv.Value)).ToArray()); }

		bool Purchased(string order) { return state.List("purchases").Any(p => J.S(p, "order") == order); }

		JsonNode Purchase(Request q, string idKey, string productId, string order)
		{
			JsonObject product = J.Objects(ProductList()).FirstOrDefault(x => productId != null && J.S(x, idKey) == productId);
			if (product == null) throw Bad("レシートの商品が見つかりません。");
			if (string.IsNullOrEmpty(order) || Purchased(order)) throw Bad("この購入は処理済みです。");
			long age = q.Opt("age_verification") == null ? J.L(q.User, "age_verification") : q.Int("age_verification");
			state.List("purchases").Add(J.O("order", order, "user_id", q.Id, "product_id", J.S(product, "product_id"), "date", J.Now));
			q.User["stone_paid"] = J.L(q.User, "stone_paid") + J.L(product, "stone_paid");
			q.User["stone_free"] = J.L(q.User, "stone_free") + J.L(product, "stone_free");
			q.User["monthly_total"] = J.L(q.User, "monthly_total") + J.L(product, "price");
			q.User["age_verification"] = age;
			q.User["last_purchase_date"] = J.Now;
			return state.Stone(q.User);
		}
	}
}
