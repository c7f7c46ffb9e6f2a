/*
 * Drives the game's gacha, shop, friend, mail, present-box and event screens and brokers against
 * an in-process test server. Each test signs player 1001 in and builds the home header under "UI
 * Root". It then waits until the stone table has loaded before touching any screen. Where a button
 * would instantiate a prefab, the test expects that call to throw, then sends the confirmation's
 * handler by name with SendMessage. Outcomes are checked on both sides, in the client's entities
 * and in the server's JSON state, which the L helper reads as longs. Waits go through
 * EngineWorld.Pump; where nothing marks the end, an always-false condition lets half a second of
 * frames pass.
 */
using static Sugoroku.Tests.SceneParts;
using System.Linq;
using System.Text.Json.Nodes;
using Sugoroku.Api;
using Sugoroku.Api.Card;
using Sugoroku.Api.Friend;
using Sugoroku.Api.Mail;
using Sugoroku.Api.PresentBox;
using Sugoroku.Api.Purchase;
using Sugoroku.Card;
using Sugoroku.Event.Menu;
using Sugoroku.Event.Ranking;
using Sugoroku.Friend;
using Sugoroku.Friend.List;
using Sugoroku.Friend.List.Widget;
using Sugoroku.Friend.Menu.Widget;
using Sugoroku.Shop.Soul;
using Sugoroku.Shop.Soul.Widget;
using Sugoroku.Shop.Stone;
using Sugoroku.Shop.Stone.Widget;
using UnityEngine;
using Xunit;

namespace Sugoroku.Tests
{
	/// <summary>Jobs 11 (gacha), 20 (shop), 21 (friends), 22 (mail), 23 (present box) and 25 (events)
	/// through the game's screens and brokers against the server stand-in, then the rules they rest on.</summary>
	public class SocialJobsTests
	{
		/// <summary>Player 1001 on this device, and the objects every screen finds by name: the user
		/// and stone brokers (loaded by the header, as on the home screen), the card context, the UI root.</summary>
		static JsonObject SignIn(EngineWorld world)
		{
			JsonObject user = world.Server.State.User(1001);
			// Binds user 1001's server record to this client's device identifier, so the server
			// answers this client's requests as that user.
			user["device"] = ApiBroker.GetDeviceIdentifier();
			new GameObject("Card Application Context").AddComponent<CardApplicationContext>();
			Header(new GameObject("UI Root"));
			// Later tests read StoneNum from this entity straight away, so sign-in waits until it
			// exists.
			Assert.True(world.Pump(() => ObjectAccess.getStoneBroker().userStoneTableEntity != null));
			return user;
		}

		/// <summary>The home header with the parts SetParameter writes (the header reloads the
		/// balances and every answer's stamina reaches it).</summary>
		static void Header(GameObject root)
		{
			// The root gets UIRootUndestroy, and everything the header needs hangs under its
			// "UnDestroyObjects" child.
			root.AddComponent<UIRootUndestroy>();
			// Qualified on purpose: a method declared in this class takes precedence over the
			// using static import, so an unqualified Header(root) would call this method again.
			SceneParts.Header(root);
			Child(root, "UnDestroyObjects/CommonBG");
			foreach (string badge in new[] { "Friend", "Option" })
			{
				// Each footer badge gets a value label beneath a badge sprite; the friend-badge
				// test reads MainFooter/Base/Friend/Badge/Value.
				Child(root, "UnDestroyObjects/MainFooter/Base/" + badge + "/Badge/Value").AddComponent<UILabel>();
				Child(root, "UnDestroyObjects/MainFooter/Base/" + badge + "/Badge").AddComponent<UI2DSprite>();
			}
		}

		static long L(JsonNode n)
		{
			// Parses the node's text form, so a number stored as int or long reads the same way. A
			// missing node is null and throws here.
			return long.Parse(n.ToString());
		}

		// ---- gacha ----

		/// <summary>The gacha menu window as the scene holds it under the UI root.</summary>
		static GacMenuWindow GachaMenu()
		{
			// GachaData is its own object; tests read GachaData.Instance for the lists and for a
			// draw's ResultRet.
			new GameObject("GachaData").AddComponent<GachaData>();
			// The window is nested under the "UI Root" that SignIn built, so GachaMenu has to be
			// called after SignIn.
			var window = Child(GameObject.Find("UI Root"), "GacMenuWindow2");
			GameObject tabList = Child(window, "TabList");
			Child(tabList, "PlayerInfo/PointInfo/Icon").AddComponent<UISprite>();
			Child(tabList, "PlayerInfo/PointInfo/Value").AddComponent<UILabel>();
			Child(tabList, "PlayerInfo/PointInfo/Unit").AddComponent<UILabel>();
			Child(tabList, "PlayerInfo/CardInfo/Value").AddComponent<UILabel>();
			// The manager and the window are added last, once every child label and sprite they
			// look up exists.
			tabList.AddComponent<GacMenuManager>();
			return window.AddComponent<GacMenuWindow>();
		}

		[Fact]
		public void AFriendGachaDrawPaysPointsAddsTheCardAndGoesToTheAnimation()
		{
			using (var world = new EngineWorld(true))
			{
				JsonObject user = SignIn(world);
				GacMenuWindow menu = GachaMenu();
				// The menu is usable only once both the normal gacha data and the event gacha list
				// have answered.
				Assert.True(world.Pump(() => GachaData.Instance.RespondFinish && GachaData.Instance.EventAPI.IsGachaListFinish));
				Assert.Equal(1, GachaData.Instance.GachaListFriend.Single().GachaId);

				// the banner's single-draw button stops at the confirm window's prefab; its Yes is sent as the button would
				Assert.Throws<System.ArgumentException>(() => menu.OnUnitButtonClicked(0, 0));
				// "FreeConfirmOk_1" is the handler the confirmation's Yes would call; SendMessage
				// invokes it on the window by name.
				menu.SendMessage("FreeConfirmOk_1");
				Assert.True(world.Pump(() => Application.loadedLevelName == "GacAnim"));
				GacExecEntity card = GachaData.Instance.ResultRet.Single();
				// The menu had 400 points cached and a single friend draw costs 200, so the server
				// is left with 200.
				Assert.Equal(200, L(user["gacha_point"]));
				Assert.NotNull(CardApplicationContext.Instance.GetUserCard(card.UniqueCardId));
				// The draw is random, so the test checks that the card is one of the five this lot
				// can yield.
				Assert.Contains((long)card.CardId, new long[] { 101, 102, 201, 301, 302 });
			}
		}

		// ---- shop ----

		[Fact]
		public void BuyingStonesGrantsThemOnlyOnceTheStoreHasBeenPaid()
		{
			using (var world = new EngineWorld(true))
			{
				JsonObject user = SignIn(world);
				// Written straight into the client's cached stone entity before any shop object is
				// made.
				ObjectAccess.getStoneBroker().userStoneTableEntity.AgeVerification = ShopStoneService.AGE_VERIFICATION_OVER_20;
				var controller = new GameObject("Shop Stone Controller").AddComponent<ShopStoneController>();
				new GameObject("Purchase Api Broker").AddComponent<PurchaseApiBroker>();
				new GameObject("Stone Grid", typeof(UIGrid), typeof(BoxCollider)).AddComponent<StoneGrid>();
				// the grid asks for the products; it stops at the buy button's prefab, so a button is made here
				Assert.True(world.Pump(() => controller.PurchaseProductDictionary != null));
				// The button carries what a prefab row would: product "stone_6", amount 7, price
				// 600.
				var button = new GameObject("Buy Button7").AddComponent<BuyButton>();
				button.ProductIdGoogle = "stone_6";
				button.Amount = 7;
				button.Price = 600;
				// Emptying the recorded store calls means the Contains checks below see only this
				// purchase.
				GoogleIABManager.Calls.Clear();
				button.SendMessage("OnClick");
				Assert.True(world.Pump(() => GoogleIABManager.Calls.Contains("purchaseProduct stone_6")));
				// Ten idle frames with the store purchase still open; both the server (5 paid) and
				// the client (35 total) must be unchanged.
				for (int i = 0; i < 10; i++) Engine.RunFrame();
				Assert.Equal(5, L(user["stone_paid"]));
				Assert.Equal(35, ObjectAccess.getStoneBroker().userStoneTableEntity.StoneNum);
				// a purchase the store completes (only a test can) is kept, sent to the server, and its stones added
				GoogleIABManager.CompletePurchaseForTest(new GooglePurchase { productId = "stone_6", orderId = "GPA.1", originalJson = "{\"productId\":\"stone_6\",\"orderId\":\"GPA.1\"}", signature = "sig" });
				// Completion adds the button's amount to the client total, 35 + 7 = 42, while the
				// server's stone_paid goes from 5 to 11.
				Assert.True(world.Pump(() => ObjectAccess.getStoneBroker().userStoneTableEntity.StoneNum == 42));
				Assert.Equal(11, L(user["stone_paid"]));
				Assert.Contains("consumeProduct stone_6", GoogleIABManager.Calls);
			}
		}

		// ---- friends ----

		[Fact]
		public void AnInviteCodeMakesAFriendWhoThenShowsInTheFriendList()
		{
			using (var world = new EngineWorld(true))
			{
				SignIn(world);
				var contexts = new GameObject("Friend Application Context");
				contexts.AddComponent<FriendApplicationContext>();
				// my own code, on the invite screen
				var invite = new GameObject("InviteWindow");
				UILabel myCode = Child(invite, "Code/Caption").AddComponent<UILabel>();
				Child(invite, "Banner").AddComponent<UITexture>();
				invite.AddComponent<InviteWindow>();
				// The invite code is the user id zero-padded to ten digits: 1001 becomes
				// "0000001001".
				Assert.True(world.Pump(() => myCode.text == "0000001001"));
				// another player's code, typed on the input screen
				var input = new GameObject("InviteCodeInputWindow");
				Child(input, "Code/Caption").AddComponent<UILabel>().text = "0000001005";
				input.AddComponent<InviteCodeInputWindow>();
				// One frame lets the input window start before its send handler is called.
				Engine.RunFrame();
				input.SendMessage("OnSendButtonClicked");
				// The server's friend rows reaching 8 is the sign that the invite has been
				// handled.
				Assert.True(world.Pump(() => world.Server.State.List("friends").Count() == 8));
				// The grid is what requests the friend list, so it is made only after the invite
				// and the list comes back with 1005 in it.
				new GameObject("Friend Grid", typeof(UIGrid), typeof(BoxCollider), typeof(UIAnchor)).AddComponent<FriendGrid>();
				var context = contexts.GetComponent<FriendApplicationContext>();
				Assert.True(world.Pump(() => context.FriendDictionary != null));
				// Keys are sorted because a dictionary's order is not defined.
				Assert.Equal(new uint[] { 1002, 1003, 1005 }, context.FriendDictionary.Keys.OrderBy(k => k).ToArray());
				Assert.Equal("ミナ", context.FriendDictionary[1005].UserStatus.Name);
			}
		}

		// ---- mail ----

		[Fact]
		public void TheMailBoxCountsUnreadMailAndMailIsSentReadAndDeleted()
		{
			using (var world = new EngineWorld(true))
			{
				SignIn(world);
				GameObject badge = Child(GameObject.Find("UI Root"), "ReceiveListButton/Badge");
				badge.AddComponent<UI2DSprite>();
				UILabel unread = Child(badge, "ValueLabel").AddComponent<UILabel>();
				var screen = new GameObject("MailListManager").AddComponent<MailListManager>();
				// Of the two mails in the list, one is unread, and the badge's label shows "1".
				Assert.True(world.Pump(() => unread.text == "1"));
				Assert.Equal(2, screen.GetComponent<MailListStrategy>().mailList.Count);
				// as a mail row and the send window call the broker
				var broker = screen.GetComponent<MailApiBroker>();
				// Each request is awaited until no request is in flight, so read, delete and send
				// reach the server one after another.
				broker.RequestMailRead(1, screen.gameObject.AddComponent<MailReadStrategy>());
				Assert.True(world.Pump(() => !ApiBroker.IsAnyConnecting));
				broker.RequestMailDelete(2, screen.gameObject.AddComponent<MailDeleteStrategy>());
				Assert.True(world.Pump(() => !ApiBroker.IsAnyConnecting));
				broker.RequestMailSend(1002, "また遊ぼう", screen.gameObject.AddComponent<MailSendStrategy>());
				Assert.True(world.Pump(() => !ApiBroker.IsAnyConnecting));
				JsonObject[] mail = world.Server.State.List("mail").Select(m => m.AsObject()).ToArray();
				// Mail 2 was deleted and the sent mail became id 3; mail 1, the one read, carries
				// status 0.
				Assert.Equal(new long[] { 1, 3 }, mail.Select(m => L(m["mail_id"])).ToArray());
				Assert.Equal(0, L(mail[0]["status"]));
				Assert.Equal(1002, L(mail[1]["receiver_id"]));
			}
		}

		[Fact]
		public void TheOkOfTheSendConfirmationSendsTheTypedMail()
		{
			using (var world = new EngineWorld(true))
			{
				SignIn(world);
				// the send window, a prefab, with the parts it reads
				GameObject window = Child(GameObject.Find("UI Root"), "SendMailWindow");
				Child(window, "FriendIcon").AddComponent<ItemIcon>();
				Child(window, "CaptionLabel").AddComponent<UILabel>();
				UILabel input = Child(window, "InputScroll/Input/Label").AddComponent<UILabel>();
				UIButton send = Child(window, "SendButton").AddComponent<UIButton>();
				SendMailWindow sendWindow = window.AddComponent<SendMailWindow>();
				// friendId is set before the first frame so the window sees the receiver when it
				// starts.
				sendWindow.friendId = 1002;
				Engine.RunFrame();
				input.text = "また遊ぼう";
				// its send button stops at the confirmation's prefab: the confirmation as the window fills it
				GameObject popup = Child(GameObject.Find("UI Root"), "SendMailConfirm");
				Child(popup, "MessageScroll/MessageLabel").AddComponent<UILabel>();
				SendMailConfirm confirm = popup.AddComponent<SendMailConfirm>();
				// The message and callbackObject are filled in as the send window would fill them,
				// so the confirmation's OK calls back into that window.
				confirm.message = input.text;
				confirm.callbackObject = window;
				Engine.RunFrame();
				popup.SendMessage("OnSendMailClicked");
				// The send button is already disabled when OK fires, before the server has
				// answered.
				Assert.False(send.isEnabled);
				// The server held two mails, so a third marks the send as done.
				Assert.True(world.Pump(() => world.Server.State.List("mail").Count() == 3));
				JsonObject mail = world.Server.State.List("mail").Last().AsObject();
				Assert.Equal(1002, L(mail["receiver_id"]));
				Assert.Equal("また遊ぼう", mail["message"].ToString());
			}
		}

		// ---- present box ----

		[Fact]
		public void ThePresentBoxListsPresentsReceivesOneAndThenTheRest()
		{
			using (var world = new EngineWorld(true))
			{
				JsonObject user = SignIn(world);
				var broker = new GameObject("PresentBoxApiBroker").AddComponent<PresentBoxApiBroker>();
				var list = new GameObject("PresentListStrategy").AddComponent<PresentListStrategy>();
				// as PresentBoxManager: the list, then one present, then all that are left
				list.Initialize();
				broker.RequestPresentList(list, false);
				Assert.True(world.Pump(() => !list.isConnection()));
				Assert.Equal(new uint[] { 1, 2, 3 }, list.getDataList().Select(p => p.presentId).ToArray());
				PresentOneReceive.getInstance().Connection(broker, 1);
				Assert.True(world.Pump(() => !PresentOneReceive.getInstance().isConnection()));
				Assert.True(PresentOneReceive.getInstance().isSuccess());
				Assert.Equal(21000, ObjectAccess.getUserBroker().userStatusTableEntity.Medal);
				// Dropping the singleton lets the next getInstance start from a fresh connection
				// state.
				PresentOneReceive.deleteInstance();
				PresentAllReceive.getInstance().Connection(broker, false);
				Assert.True(world.Pump(() => !PresentAllReceive.getInstance().isConnection()));
				// Sorted before comparing, because the order of the received list is not relied
				// on.
				Assert.Equal(new uint[] { 2, 3 }, PresentAllReceive.getInstance().getDataList().Select(p => p.presentId).OrderBy(i => i).ToArray());
				PresentAllReceive.deleteInstance();
				Assert.Equal(21000, L(user["medal"]));
				// The user starts with 7 cards (see the refused-draw test), so one card came from
				// the presents: 7 + 1 = 8.
				Assert.Equal(8, world.Server.State.Cards(user).Count());
			}
		}

		// ---- events ----

		[Fact]
		public void TheEventScreensShowMyRankPointsTheRankingAndTheNextReward()
		{
			using (var world = new EngineWorld(true))
			{
				SignIn(world);
				new GameObject("EventRankingManager").AddComponent<EventRankingManager>();
				EventRankingApiBroker ranking = EventApiBroker.Instance.RankingBroker;
				Assert.True(world.Pump(() => ranking.IsListFinish && ranking.IsMyRankFinish && ranking.IsMyStatusFinish));
				Assert.Equal(2, ranking.MyRank);
				Assert.Equal(1200u, ranking.MyStatus.TotalPoint);
				Assert.Equal(new[] { "アリス", "ユウ", "ボルド" }, ranking.RankingList.Select(r => r.UserStatus.Name).ToArray());
				// the event menu: the next reward past my total and the whole reward list
				new GameObject("EventMenuManager").AddComponent<EventMenuManager>();
				EventRewardApiBroker reward = EventApiBroker.Instance.RewardBroker;
				Assert.True(world.Pump(() => reward.IsRewardListFinish && reward.NextReward != null));
				// The next reward, at 2000 points, is the one past my total of 1200.
				Assert.Equal(2000, reward.NextReward.Point);
				Assert.Equal(3, reward.PointRewardList.Count);
			}
		}
		// ---- rules and error paths ----

		[Fact]
		public void ADrawTheServerRefusesStaysOnTheMenuAndAddsNoCard()
		{
			using (var world = new EngineWorld(true))
			{
				JsonObject user = SignIn(world);
				GacMenuWindow menu = GachaMenu();
				Assert.True(world.Pump(() => GachaData.Instance.RespondFinish && GachaData.Instance.EventAPI.IsGachaListFinish));
				// the points were spent elsewhere: the menu's cached 400 still lets the tap through
				user["gacha_point"] = 100;
				Assert.Throws<System.ArgumentException>(() => menu.OnUnitButtonClicked(0, 0));
				menu.SendMessage("FreeConfirmOk_1");
				// the refusal's notice is a prefab, so the answer is given time rather than awaited
				world.Pump(() => false, 0.5);
				Assert.NotEqual("GacAnim", Application.loadedLevelName);
				Assert.Null(GachaData.Instance.ResultRet);
				Assert.Equal(100, L(user["gacha_point"]));
				// Still the starting 7 cards, and the 100 points are untouched.
				Assert.Equal(7, world.Server.State.Cards(user).Count());
			}
		}

		[Fact]
		public void WithTheCardBoxFullACardPresentStaysInTheBoxAndTheOthersAreReceived()
		{
			using (var world = new EngineWorld(true))
			{
				JsonObject user = SignIn(world);
				// A limit of 7 equals the cards already held, so any card present is over it.
				user["max_card"] = 7;
				var broker = new GameObject("PresentBoxApiBroker").AddComponent<PresentBoxApiBroker>();
				// one card: refused, the screen's "over the limit" branch
				PresentOneReceive.getInstance().Connection(broker, 2);
				Assert.True(world.Pump(() => !PresentOneReceive.getInstance().isConnection()));
				Assert.False(PresentOneReceive.getInstance().isSuccess());
				PresentOneReceive.deleteInstance();
				// all: the medal and the tickets come, the card stays
				PresentAllReceive.getInstance().Connection(broker, false);
				Assert.True(world.Pump(() => !PresentAllReceive.getInstance().isConnection()));
				// Presents 1 and 3 are received and present 2, the card, is skipped.
				Assert.Equal(new uint[] { 1, 3 }, PresentAllReceive.getInstance().getDataList().Select(p => p.presentId).OrderBy(i => i).ToArray());
				PresentAllReceive.deleteInstance();
				// Index 1 of the server's present list is present 2, which is still marked as not
				// received.
				Assert.Equal(0, L(world.Server.State.List("presents")[1]["receive"]));
				Assert.Equal(7, world.Server.State.Cards(user).Count());
			}
		}

		[Fact]
		public void ASoulExchangePaysSoulsAndSendsTheGoodsToThePresentBox()
		{
			using (var world = new EngineWorld(true))
			{
				JsonObject user = SignIn(world);
				var shop = new GameObject("SoulShopEvents").AddComponent<SoulShopEvents>();
				var grid = new GameObject("Item Grid", typeof(BoxCollider), typeof(UIAnchor)).AddComponent<Sugoroku.Shop.Soul.Widget.ItemGrid>();
				// Waits for the strategy component to exist and for its item list to load.
				Assert.True(world.Pump(() => grid.GetComponent<ShopSoulListStrategy>() != null && grid.GetComponent<ShopSoulListStrategy>().itemList != null));
				ShopSoulListStrategy.ITEM_INFO coins = grid.GetComponent<ShopSoulListStrategy>().itemList.Single(i => i.shopId == 12);
				// the row the grid would make from its prefab; its tap stops at the confirm popup's prefab
				var button = new GameObject("12").AddComponent<SoulShopButton>();
				button.shopId = coins.shopId;
				button.type = coins.type;
				button.value1 = coins.value1;
				button.price = coins.price;
				// The click still runs first, then the confirm popup's Yes is sent by name.
				Assert.Throws<System.NullReferenceException>(() => shop.OnSoulButtonClicked(button.gameObject));
				shop.SendMessage("OnBuyConfirmYesSelected");
				// The client's Ring reaching 700 marks the exchange; the server balance must match
				// it.
				Assert.True(world.Pump(() => ObjectAccess.getUserBroker().userStatusTableEntity.Ring == 700));
				Assert.Equal(700, L(user["ring"]));
				JsonNode present = world.Server.State.List("presents").Last();
				// The goods are a new, unreceived present of type 2 with value 5000.
				Assert.Equal(new long[] { 2, 5000, 0 }, new[] { L(present["type"]), L(present["value_1"]), L(present["receive"]) });
			}
		}

		[Fact]
		public void LeavingTheFriendScreensByTheFooterSendsTheFavouriteChanges()
		{
			using (var world = new EngineWorld(true))
			{
				SignIn(world);
				new GameObject("FadeManager").AddComponent<FadeManager>();
				new GameObject("Card Application Controller").AddComponent<CardApplicationController>();
				var contexts = new GameObject("Friend Application Context");
				contexts.AddComponent<FriendApplicationContext>();
				// The pending favourite changes: 1003 set to favourite, 1002 cleared.
				contexts.AddComponent<FriendListContext>().FavoriteDictionary = new System.Collections.Generic.Dictionary<uint, bool> { { 1003, true }, { 1002, false } };
				GameObject footer = GameObject.Find("MainFooter");
				var config = footer.AddComponent<FooterConfig>();
				var friendButton = GameObject.Find("MainFooter/Base/Friend").AddComponent<UIButton>();
				// FooterClick is wired as the scene's button would wire it.
				friendButton.onClick.Add(new EventDelegate(config, "FooterClick"));
				Engine.RunFrame();
				friendButton.SendMessage("OnClick");
				// The scene change alone is not enough; the test also waits until no request is
				// still in flight.
				Assert.True(world.Pump(() => Application.loadedLevelName == "friend_menu" && !ApiBroker.IsAnyConnecting));
				JsonObject[] rows = world.Server.State.List("friends").Select(r => r.AsObject()).Where(r => L(r["user_id"]) == 1001 && L(r["friend_id"]) < 1004).ToArray();
				// Sorted by friend_id, 1002 reads 0 and 1003 reads 1, matching the dictionary set
				// above.
				Assert.Equal(new long[] { 0, 1 }, rows.OrderBy(r => L(r["friend_id"])).Select(r => L(r["favorite"])).ToArray());
			}
		}
		[Fact]
		public void AnEventDrawPaysEventPointsAndShowsTheCardWithItsRarity()
		{
			using (var world = new EngineWorld(true))
			{
				JsonObject user = SignIn(world);
				// only the rare card is left in the event's lot
				JsonArray lot = world.Server.State.Root["event_lots"]["1"].AsArray();
				// Two removals at index 0 drop the lot's first two entries.
				lot.RemoveAt(0);
				lot.RemoveAt(0);
				new GameObject("Card Api Broker").AddComponent<CardApiBroker>().RequestCardMasterList(new CardMasterListStrategy());
				GacMenuWindow menu = GachaMenu();
				EventRankingApiBroker ranking = EventApiBroker.Instance.RankingBroker;
				// The draw waits for the event gacha list, my event status and the card master.
				Assert.True(world.Pump(() => GachaData.Instance.EventAPI.IsGachaListFinish && ranking.MyStatus != null && CardApplicationContext.Instance.MasterCardDictionary != null));
				// Banner index 2 is the event draw; its confirmation's Yes is "EventConfirmOk_1".
				Assert.Throws<System.ArgumentException>(() => menu.OnUnitButtonClicked(2, 0));
				menu.SendMessage("EventConfirmOk_1");
				Assert.True(world.Pump(() => Application.loadedLevelName == "GacAnim"));
				GacExecEntity card = GachaData.Instance.ResultRet.Single();
				Assert.Equal(105, card.CardId);
				Assert.Equal(4, card.Rarity);
				Assert.Equal(400, L(user["events"]["1"]["point"]));
			}
		}

		[Fact]
		public void TheFriendMenuBadgeCountsTheRequestsAwaitingAnAnswer()
		{
			using (var world = new EngineWorld(true))
			{
				SignIn(world);
				// A row with status 2 is added for 1005 on the server before the button loads, and
				// the count the test expects is 2.
				world.Server.State.List("friends").Add(new JsonObject { ["user_id"] = 1001, ["friend_id"] = 1005, ["status"] = 2 });
				GameObject badge = Child(GameObject.Find("UI Root"), "Acceptation Button/Badge");
				badge.AddComponent<UI2DSprite>();
				UILabel count = Child(badge, "Value").AddComponent<UILabel>();
				Child(GameObject.Find("UI Root"), "Acceptation Button").AddComponent<AcceptationButton>();
				Assert.True(world.Pump(() => count.text == "2"));
				Assert.True(badge.activeSelf);
				// The footer's friend badge that Header built shows the same count.
				Assert.Equal("2", GameObject.Find("MainFooter/Base/Friend/Badge/Value").GetComponent<UILabel>().text);
			}
		}
		[Fact]
		public void RecoveringStaminaInTheShopPaysOneStoneOnlyWhileStaminaIsShort()
		{
			using (var world = new EngineWorld(true))
			{
				JsonObject user = SignIn(world);
				// the shop menu's manager object: the recovery window's Yes sends RequestRecoverGet to it
				var manager = new GameObject("ShopMenuManager").AddComponent<ShopApiBroker>();
				manager.SendMessage("RequestRecoverGet");
				// StoneNum was 35 with 5 paid, so 30 free; one stone paid leaves 34 in total and
				// 29 free.
				Assert.True(world.Pump(() => ObjectAccess.getStoneBroker().userStoneTableEntity.StoneNum == 34));
				Assert.Equal(30, ObjectAccess.getUserBroker().userStatusTableEntity.Stamina);
				Assert.Equal(29, L(user["stone_free"]));
				// full now: the server refuses (the "stamina is MAX" notice) and nothing is paid
				manager.SendMessage("RequestRecoverGet");
				// The refusal shows a notice and nothing signals the end, so frames simply run for
				// half a second.
				world.Pump(() => false, 0.5);
				Assert.Equal(29, L(user["stone_free"]));
				Assert.Equal(34, ObjectAccess.getStoneBroker().userStoneTableEntity.StoneNum);
			}
		}
	}
}
