/*
 * Runs the home screen and the screens around it end to end: each test builds the scene objects
 * those components look up by name, creates an EngineWorld with the in-process GameServer.Server,
 * and calls Engine.RunFrame through Pump until the wanted state appears. Player links server user
 * 1001 to this device's identifier, so the game's requests resolve to that user. Several tests
 * then check both the UI labels and the server's State to confirm a request landed. Static flags
 * such as GlobalTutorial.IsTutorial and the Noah call log outlive a single test, so tests set or
 * clear them first.
 */
using static Sugoroku.Tests.SceneParts;
using System.Text.Json.Nodes;
using Sugoroku.Api;
using Sugoroku.Api.Data;
using UnityEngine;
using Xunit;

namespace Sugoroku.Tests
{
	/// <summary>Jobs 2 (start-up data), 4 (home), 24 (etc menu), 26 (missions) and 27 (ads and push),
	/// with the rules they rest on, against the server stand-in in-process.</summary>
	public class HomeJobsTests
	{
		/// <summary>
		/// Adds a component of type T to the child at the slash-separated path under root. Child
		/// may create the path, so a test can build a deep hierarchy in one call.
		/// </summary>
		static T Add<T>(GameObject root, string path) where T : Component
		{
			return Child(root, path).AddComponent<T>();
		}

		/// <summary>
		/// Every Player world starts with a running server. The device link lets the server
		/// recognise the client as user 1001. A world built without it, as in the stone test, meets
		/// an unknown device.
		/// </summary>
		static EngineWorld Player()
		{
			var world = new EngineWorld(true);
			world.Server.State.User(1001)["device"] = ApiBroker.GetDeviceIdentifier();
			// GlobalTutorial.IsTutorial is static and one test turns it on, so it is reset here
			// before every Player test.
			GlobalTutorial.IsTutorial = false;
			return world;
		}

		/// <summary>
		/// Transform.Find returns null for a missing path, so a wrong path fails the test with a
		/// NullReferenceException rather than returning empty text.
		/// </summary>
		static string Text(GameObject root, string path)
		{
			return root.transform.Find(path).GetComponent<UILabel>().text;
		}

		/// <summary>The home scene's objects that MainManager and MainStageOpen look up by name. The
		/// world master is emptied: the stage icons are prefabs, which are not shipped.</summary>
		static GameObject Home(EngineWorld world, out GameObject mask)
		{
			// The server's State is changed before any broker exists. The home's first requests
			// therefore see the empty world list.
			world.Server.State.Root["worlds"] = new JsonArray();
			new GameObject("FadeManager").AddComponent<FadeManager>();
			var root = new GameObject("UI Root");
			Add<UILabel>(root, "PresentButton/Badge/Value");
			foreach (string badge in new[] { "Friend", "Option" })
			{
				Add<UI2DSprite>(root, "UnDestroyObjects/MainFooter/Base/" + badge + "/Badge");
				Add<UILabel>(root, "UnDestroyObjects/MainFooter/Base/" + badge + "/Badge/Value");
			}
			Add<UIButton>(root, "EventButton");
			Add<UIButton>(root, "UnDestroyObjects/MainFooter/Base/Chara");
			Add<Sugoroku.Decoration.Banner.Widget.BannerGrid>(root, "Banner Grid");
			// The home is treated as loaded once this object is deactivated; the tests wait for
			// !mask.activeSelf.
			mask = new GameObject("Mask");
			new GameObject("TutoApiBroker").AddComponent<TutoApiBroker>();
			new GameObject("MainApiBroker").AddComponent<MainApiBroker>();
			new GameObject("StageApiBroker").AddComponent<MainStageApiBroker>();
			new GameObject("Stages").AddComponent<MainIconManager>();
			new GameObject("Data Api Broker").AddComponent<DataApiBroker>();
			// MainStageOpen and MainManager share one GameObject named MainManager, because
			// GameObject.Find("MainManager") is later used to reach components on it.
			var home = new GameObject("MainManager");
			home.AddComponent<MainStageOpen>();
			home.AddComponent<MainManager>();
			return root;
		}

		// start-up data
		[Fact]
		public void TheStartUpMasterDataIsHeldForTheOtherScenes()
		{
			using (var world = Player())
			{
				new GameObject("FadeManager").AddComponent<FadeManager>();
				// The flag is static. Setting it before the brokers start makes the stage master
				// load in this run.
				MainStageApiBroker.fForcedMasterUpdate = true;
				var mainApi = new GameObject("MainApiBroker").AddComponent<MainApiBroker>();
				var stageApi = new GameObject("StageApiBroker").AddComponent<MainStageApiBroker>();
				// The null argument is passed straight to RequestDataConfig, while the marquee
				// request is given a DataMarqueeStrategy that it fills.
				DataApiBroker.Instance.RequestDataConfig(null);
				var marquee = new DataMarqueeStrategy();
				DataApiBroker.Instance.RequestDataMarquee(marquee);
				var context = new GameObject("Card Application Context").AddComponent<Sugoroku.Card.CardApplicationContext>();
				new GameObject("Card Api Broker").AddComponent<Sugoroku.Api.Card.CardApiBroker>();

				// The wait covers every source at once: pickup list, config, card skills, a
				// non-empty marquee message and no request in flight. The asserts below then read
				// settled data.
				Assert.True(world.Pump(() => mainApi.IsExistPickupList && DataApiBroker.IsDataConfigFinish && context.SkillDictionary != null
					&& marquee.getMessage(DataMarqueeStrategy.SceneId.CardGrowBase, 1) != "" && !ApiBroker.IsAnyConnecting));
				Assert.Equal("スラッシュ", context.GetMasterCard(101).SkillList[0].GetMasterData().Name);
				// The third Assert.Equal argument is xUnit's precision: both floats are rounded to
				// three decimals before they are compared.
				Assert.Equal(0.4f, Sugoroku.Api.Db.Master.SkillLevelUpTableEntity.GetUpProbabilityValue(1, 1, 3), 3);
				Assert.Equal("風の丘", MainStageApiBroker.stageMasterDictionary[1001][1].Name);
				// Travel info for world 1001, stage 1 comes from the stage broker and is checked
				// separately from the stage name held in the static stageMasterDictionary.
				Assert.Equal(4, stageApi.GetStageTravelInfo(1001, 1).Status);
				Assert.Equal("霧の森", mainApi.GetWorldMasterTable(1002).Name);
				Assert.Equal("200", DataApiBroker.GetDataConfig("limit_max_card_slot").ConfigValue);
				Assert.Equal("草原の収穫祭 開催中！", marquee.getMessage(DataMarqueeStrategy.SceneId.CardGrowBase, 1));
			}
		}

		// home, header, footer, login bonus, tutorial, main deck
		[Fact]
		public void TheHomeShowsTheBadgesTheLoginBonusPresentsAndTheNewsBanners()
		{
			using (var world = Player())
			{
				GameObject mask;
				GameObject root = Home(world, out mask);
				// Banners arrive after the mask goes away, so both conditions are waited for
				// together.
				Assert.True(world.Pump(() => !mask.activeSelf && root.transform.Find("Banner Grid").childCount > 0));
				Assert.Equal("1", Text(root, "UnDestroyObjects/MainFooter/Base/Option/Badge/Value"));
				Assert.Equal("1", Text(root, "UnDestroyObjects/MainFooter/Base/Friend/Badge/Value"));
				// three waiting presents and today's login bonus
				Assert.True(root.transform.Find("PresentButton").gameObject.activeSelf);
				// Three presents plus today's bonus give 4. The same-day login test below expects
				// 3.
				Assert.Equal("4", Text(root, "PresentButton/Badge/Value"));
				// the news list leaves out the invite-code banner
				world.Pump(() => false, 0.2);
				Assert.Equal(1, root.transform.Find("Banner Grid").childCount);
			}
		}

		[Fact]
		public void StartingAQuestFromTheMainDeckPaysItsStaminaAndEntersTheQuest()
		{
			using (var world = Player())
			{
				new GameObject("FadeManager").AddComponent<FadeManager>();
				var root = new GameObject("UI Root");
				Child(root, "layout/Decks");
				// Six sprites under indexOf act as the page dots that MainDeckIndexBtn sets; the
				// first dot is expected to show "c_00" and the rest "c_01".
				for (int i = 0; i < 6; i++) Add<UISprite>(root, "indexOf/" + i);
				Add<MainDeckIndexBtn>(root, "indexOf");
				new GameObject("Card Application Context").AddComponent<Sugoroku.Card.CardApplicationContext>();
				var cards = new GameObject("Card Api Broker").AddComponent<Sugoroku.Api.Card.CardApiBroker>();
				GameObject header = SceneParts.Header(null);
				var helpers = new GameObject("MainFriendApiBroker").AddComponent<Sugoroku.Friend.Broker.MainFriendApiBroker>();
				// The helper list is requested before the pump, and the pump waits until
				// FriendList is non-null so that helpers.FriendList[0] below exists.
				helpers.RequestRecoverGet();
				Assert.True(world.Pump(() => cards.IsCardMasterListFinish && Sugoroku.Card.CardApplicationContext.Instance.SkillDictionary != null
					&& helpers.FriendList != null && Text(header, "Base/Level") == "12"));
				// the helper picked on the member screen (FriendMenu.Click), the stage on the quest screen
				FriendMenu.FriendData = helpers.FriendList[0];
				MainQuestMenu.WorldId = 1001;
				MainQuestMenu.StageIndex = 1;

				new GameObject("StartApiBroker").AddComponent<StartApiBroker>();
				var deck = new GameObject("MainDeckManager").AddComponent<MainDeckManager>();
				var start = new GameObject("StartButton").AddComponent<UIButton>();
				// The start button's onClick calls MainDeckManager.QuestStart by method name.
				// Sending "OnClick" to the button therefore runs that method.
				start.onClick.Add(new EventDelegate(deck, "QuestStart"));
				new GameObject("YazirushiL").AddComponent<UIButton>();
				new GameObject("YazirushiR").AddComponent<UIButton>();
				// the main deck's dot is lit (the deck windows are prefabs: Start stops there)
				world.Pump(() => false, 0.1);
				Assert.Equal("c_00", root.transform.Find("indexOf/0").GetComponent<UISprite>().spriteName);
				Assert.Equal("c_01", root.transform.Find("indexOf/1").GetComponent<UISprite>().spriteName);
				start.gameObject.SendMessage("OnClick");

				// The level change to EnterProceed marks the quest as entered. The server's user
				// record is checked afterwards for the stamina paid, the deck and the helper.
				Assert.True(world.Pump(() => Application.loadedLevelName == "EnterProceed"));
				JsonObject user = world.Server.State.User(1001);
				Assert.Equal(21, GameServer.J.L(user, "stamina"));
				Assert.Equal("21/30", Text(header, "Base/StaminaBar/Val"));
				Assert.Equal(1, GameServer.J.L(user["instance"], "deck_id"));
				// The helper id the server stored must be the UserId of the friend picked above.
				Assert.Equal(helpers.FriendList[0].UserId, GameServer.J.L(user["instance"], "helper_id"));
			}
		}

		[Fact]
		public void TheHeaderShowsTheStatusAndRecoversStaminaOnTheServersClock()
		{
			using (var world = Player())
			{
				// the last recovery four minutes ago: the next point is due in a minute
				world.Server.State.User(1001)["date_recovery"] = GameServer.J.Date(System.DateTime.Now.AddMinutes(-4));
				// Recovery is computed from the server's date_recovery. The header begins at
				// 25/30, and the recover time starts with "00:5", meaning under a minute to the
				// next point.
				GameObject header = SceneParts.Header(null);
				Assert.True(world.Pump(() => Text(header, "Base/Level") == "12"));
				Assert.Equal("20,000", Text(header, "Base/Medal"));
				Assert.Equal("ユウ", Text(header, "Base/UserName"));
				Assert.Equal(1f, header.transform.Find("Base/Orb/2").GetComponent<UISprite>().alpha);
				Assert.Equal("25/30", Text(header, "Base/StaminaBar/Val"));
				// One extra frame lets the recovery countdown label be written before it is read.
				Engine.RunFrame();
				Assert.StartsWith("00:5", Text(header, "Base/StaminaBar/RecoverText/RecoverTime"));

				// The frame count is 61 × 30 = 1830. At thirty frames a second that is one second
				// past the remaining minute. Stamina should then rise by one, both on the header
				// and in the user broker.
				for (int i = 0; i < 61 * 30; i++) Engine.RunFrame();
				Assert.Equal("26/30", Text(header, "Base/StaminaBar/Val"));
				Assert.Equal(26, ObjectAccess.getUserBroker().userStatusTableEntity.Stamina);
			}
		}

		[Fact]
		public void AStoneBalanceTheServerRefusesStillEndsTheHeadersWait()
		{
			// a device the server doesn't know: stone/status answers an error code
			using (var world = new EngineWorld(true))
			{
				// The world is built without Player, so the server has no user for this device.
				var stone = new GameObject("User Api Stone").AddComponent<UserStoneApiBroker>();
				stone.RequestGet();
				// IsStoneFinish still becomes true on an error answer, and the entity stays null.
				// Anything waiting on the flag is therefore released.
				Assert.True(world.Pump(() => stone.IsStoneFinish));
				Assert.Null(stone.userStoneTableEntity);
			}
		}

		[Fact]
		public void TheLoginBonusWindowStampsEveryDayUpToTodays()
		{
			using (var world = Player())
			{
				GameObject mask;
				GameObject root = Home(world, out mask);
				Assert.True(world.Pump(() => !mask.activeSelf));
				GameObject home = GameObject.Find("MainManager");
				// Both strategy components are added to MainManager by the home's start-up. They
				// are read only after the mask is gone.
				var check = home.GetComponent<LoginBonusCheckStrategy>();
				var list = home.GetComponent<LoginBonusListStrategy>();
				Assert.Equal(0, check.firstDay);
				// A firstDay of 0 and a normalDay of 4 lead, through SetRewardItem, to stamps on
				// days 1 to 4 and none on day 5.
				Assert.Equal(4, check.normalDay);

				// the window is a prefab: built here with its parts, then set up as MainManager.OpenNormalLoginBonus does
				var window = Child(root, "LoginBonus");
				foreach (string part in new[] { "RewardNext", "GetEffect", "RewardFrame", "BlackMask" }) Child(window, part);
				Add<UILabel>(window, "Caption");
				Add<UI2DSprite>(window, "EventBanner");
				for (int day = 1; day <= 7; day++)
				{
					Add<UI2DSprite>(window, "day" + day);
					Add<ItemIcon>(window, "day" + day);
					Child(window, "day" + day + "/Stamp");
					Add<UILabel>(window, "day" + day + "/Count");
				}
				// The callback object, bonus type and rewards are all set before Open. Open then
				// fills the caption, counts and stamps from them.
				LoginBonus bonus = window.AddComponent<LoginBonus>();
				bonus.SetCallbackObject(home);
				bonus.SetBonusType(LoginBonus.BONUS_TYPE.NORMAL);
				bonus.SetRewardItem(list.normalRewards, check.normalDay);
				bonus.Open();
				Assert.Equal("ログインボーナス", Text(window, "Caption"));
				Assert.Equal("x500", Text(window, "day1/Count"));
				Assert.True(window.transform.Find("day4/Stamp").gameObject.activeSelf);
				Assert.False(window.transform.Find("day5/Stamp").gameObject.activeSelf);
			}
		}

		[Fact]
		public void ASecondLoginTheSameDayGivesNoBonus()
		{
			using (var world = Player())
			{
				// A login date of now makes the server treat this as the day's second login. The
				// badge shows only the three waiting presents, and the server's present list does
				// not grow.
				world.Server.State.User(1001)["date_login"] = GameServer.J.Now;
				int presents = world.Server.State.List("presents").Count;
				GameObject mask;
				GameObject root = Home(world, out mask);
				Assert.True(world.Pump(() => !mask.activeSelf));
				Assert.Equal("3", Text(root, "PresentButton/Badge/Value"));
				Assert.Equal(presents, world.Server.State.List("presents").Count);
			}
		}

		[Fact]
		public void AServerErrorOnTheLoginBonusCheckDoesNotHoldUpTheHome()
		{
			using (var world = Player())
			{
				// a login date the server can't read: login/check answers an error code
				world.Server.State.User(1001)["date_login"] = "broken";
				GameObject mask;
				GameObject root = Home(world, out mask);
				Assert.True(world.Pump(() => !mask.activeSelf));
				Assert.Equal("3", Text(root, "PresentButton/Badge/Value"));
				Assert.Null(GameObject.Find("MainManager").GetComponent<LoginBonusListStrategy>());
			}
		}

		[Fact]
		public void AtTheTutorialsDeckStepTheHomeLeavesOnlyTheCharaButtonUsable()
		{
			using (var world = Player())
			{
				// The server's tutorial step and the static IsTutorial flag are both set. The home
				// reads Progress 40 from the server and enables only the Chara button.
				world.Server.State.User(1001)["tutorial"] = 40;
				GlobalTutorial.IsTutorial = true;
				GameObject mask;
				GameObject root = Home(world, out mask);
				Assert.True(world.Pump(() => !mask.activeSelf));
				Assert.Equal(40, GlobalTutorial.Progress);
				Assert.True(root.transform.Find("UnDestroyObjects/MainFooter/Base/Chara").GetComponent<UIButton>().isEnabled);
				Assert.False(root.transform.Find("EventButton").GetComponent<UIButton>().isEnabled);
			}
		}

		[Fact]
		public void TheFooterLocksItsButtonsWhileItTakesThePlayerToTheChosenScene()
		{
			using (var world = Player())
			{
				new GameObject("FadeManager").AddComponent<FadeManager>();
				new GameObject("Card Application Controller").AddComponent<Sugoroku.Card.CardApplicationController>();
				var root = new GameObject("UI Root");
				// The root is marked with UnDestroyObject, so the footer still exists after the
				// scene change and its button can be checked once etc_menu loads.
				root.AddComponent<UnDestroyObject>();
				Child(root, "UnDestroyObjects/MainFooter/Base");
				FooterConfig footer = Add<FooterConfig>(root, "UnDestroyObjects/MainFooter");
				foreach (string name in new[] { "Quest", "Gacha", "Option" })
					Add<UIButton>(root, "UnDestroyObjects/MainFooter/Base/" + name).onClick.Add(new EventDelegate(footer, "FooterClick"));
				UIButton option = root.transform.Find("UnDestroyObjects/MainFooter/Base/Option").GetComponent<UIButton>();
				// One frame before the click lets the footer and buttons run Start.
				Engine.RunFrame();

				option.gameObject.SendMessage("OnClick");
				Engine.RunFrame();
				// Right after the click the Option button is disabled. It is only enabled again
				// once the etc_menu level has loaded, as the pump below waits for.
				Assert.False(option.isEnabled);
				Assert.True(world.Pump(() => Application.loadedLevelName == "etc_menu" && option.isEnabled));
				Assert.Equal("etc_menu", footer.GetTransitSceneName());
			}
		}

		/// <summary>The home map's paging parts: the background with its anchor and scroll, the arrows
		/// and the camera that takes the drags on empty space, under a root that scales (720 virtual
		/// pixels high). Three pages opened as MainStageOpen does once more than four worlds are active.</summary>
		static MainYazirushi HomeMap(out UIAnchor map, out MainBgScroll scroll)
		{
			new GameObject("Util").AddComponent<Util>();
			var root = new GameObject("UI Root");
			// A FixedSize UIRoot scales the layout, so the page offsets are checked against
			// Screen.width rather than fixed pixels.
			root.AddComponent<UIRoot>().scalingStyle = UIRoot.Scaling.FixedSize;
			map = Add<UIAnchor>(root, "main_bg");
			scroll = Add<MainBgScroll>(root, "main_bg/bg_image");
			Add<UI2DSprite>(root, "main_bg/bg_image/main");
			Child(root, "Yazirushi/Next");
			Child(root, "Yazirushi/Prev");
			var arrows = Add<MainYazirushi>(root, "Yazirushi");
			MainMapMove camera = Add<MainMapMove>(root, "Main Camera");
			// The frame runs Start on the new components before the page count is set and the
			// arrows are shown.
			Engine.RunFrame();
			arrows.SetDistance(3);
			arrows.SetActive(true);
			// DragOk must be true, or the camera's OnDrag messages below would not move the map.
			camera.DragOk = true;
			return arrows;
		}

		[Fact]
		public void TheHomeMapPagesOncePerArrowTapAndADragStartsWhereTheMapIs()
		{
			using (new EngineWorld())
			{
				UIAnchor map;
				MainBgScroll scroll;
				MainYazirushi arrows = HomeMap(out map, out scroll);
				// With three pages the map opens on the last one, at an offset of minus two screen
				// widths.
				Assert.Equal(-2 * Screen.width, map.pixelOffset.x);
				// two quick taps on the back arrow: the second comes while the first page move runs
				arrows.MapScrollPrev();
				Engine.RunFrame();
				arrows.MapScrollPrev();
				for (int i = 0; i < 20; i++) Engine.RunFrame();
				// Two taps yet only one page moved, from page 2 to page 1: the second tap arrived
				// while the first move was running and had no effect.
				Assert.Equal(1, scroll.worldPage);
				Assert.Equal(-Screen.width, map.pixelOffset.x);
				Assert.True(arrows.transform.Find("Prev").gameObject.activeSelf);

				// a finger drags the map 100 pixels right: it follows from where it is, no page further
				GameObject camera = GameObject.Find("Main Camera");
				camera.SendMessage("OnPress", true);
				// lastTouchPosition is static on UICamera and is set before each OnDrag. The two
				// positions are 100 pixels apart, matching the drag distance.
				UICamera.lastTouchPosition = new Vector2(200f, 500f);
				camera.SendMessage("OnDrag", new Vector2(10f, 0f));
				UICamera.lastTouchPosition = new Vector2(300f, 500f);
				camera.SendMessage("OnDrag", new Vector2(100f, 0f));
				// The offset must stay within 100 pixels right of page 1's offset. The drag starts
				// from the current page and does not jump a page.
				Assert.InRange(map.pixelOffset.x, -Screen.width, -Screen.width + 100f);
				// let go: the map pages back to the first page
				camera.SendMessage("OnPress", false);
				for (int i = 0; i < 20; i++) Engine.RunFrame();
				Assert.Equal(0, scroll.worldPage);
				// After release the map settles exactly on page 0, at offset 0.
				Assert.Equal(0f, map.pixelOffset.x);
			}
		}

		// etc menu
		[Fact]
		public void TheEtcMenuShowsTheUnreadMailOnItsButtonAndTheFooterAndOpensTheChosenScreen()
		{
			using (var world = Player())
			{
				new GameObject("FadeManager").AddComponent<FadeManager>();
				var root = new GameObject("UI Root");
				Add<UI2DSprite>(root, "UnDestroyObjects/MainFooter/Base/Option/Badge");
				UILabel footerBadge = Add<UILabel>(root, "UnDestroyObjects/MainFooter/Base/Option/Badge/Value");
				// These buttons exist only as named children, with no components; MailButton,
				// SerialCodeButton and HelpButton get EtcMenuButton with a target scene.
				foreach (string button in new[] { "CardBookButton", "ReviewButton", "OptionButton", "ContactButton", "AgreementButton", "DeviceChangeButton" })
					Child(root, "Scroll View/EtcMenu/" + button);
				Add<UI2DSprite>(root, "Scroll View/EtcMenu/MailButton/Badge");
				UILabel mailBadge = Add<UILabel>(root, "Scroll View/EtcMenu/MailButton/Badge/Value");
				Add<Sugoroku.Etc.Widget.EtcMenuButton>(root, "Scroll View/EtcMenu/MailButton").scene_name = "mail_menu";
				Add<Sugoroku.Etc.Widget.EtcMenuButton>(root, "Scroll View/EtcMenu/SerialCodeButton").scene_name = "serial_menu";
				var help = Add<Sugoroku.Etc.Widget.EtcMenuButton>(root, "Scroll View/EtcMenu/HelpButton");
				help.scene_name = "help";

				// The unread mail count comes from the server. It appears on the menu's mail badge
				// first, and the footer badge must show the same count.
				Assert.True(world.Pump(() => mailBadge.text == "1"));
				Assert.Equal("1", footerBadge.text);
				Assert.True(root.transform.Find("Scroll View/EtcMenu/SerialCodeButton").gameObject.activeSelf);
				// The Scroll View's position is asserted as (0, -60, 0) once the menu has set up.
				Assert.Equal(new Vector3(0f, -60f, 0f), root.transform.Find("Scroll View").localPosition);
				// help is told to come back to this menu
				help.gameObject.SendMessage("OnClick");
				Assert.True(world.Pump(() => Application.loadedLevelName == "help"));
				// SceneTransit keeps etc_menu as the next transit, which is how the help screen
				// returns to the menu.
				Assert.Equal("etc_menu", SceneTransit.GetNextTransit());
			}
		}

		/// <summary>The options screen's parts, opened once the header has the user (OptionEvent shows its name).</summary>
		static Sugoroku.Option.OptionEvent Options(EngineWorld world, out GameObject header)
		{
			header = SceneParts.Header(null);
			// C# does not allow an out parameter to be captured in a lambda, so header is copied
			// into a local for the Pump condition.
			GameObject loaded = header;
			Assert.True(world.Pump(() => Text(loaded, "Base/Level") == "12"));
			var options = new GameObject("Option");
			for (int i = 0; i < 4; i++)
			{
				// UIToggle group numbers make the four BGM toggles and the four SE toggles act as
				// two separate radio groups.
				Add<UIToggle>(options, "BGM/Toggle" + i).group = 1;
				Add<UIToggle>(options, "SE/Toggle" + i).group = 2;
			}
			Add<UILabel>(options, "ChangeName/Input/Label");
			Add<UIButton>(options, "ChangeName/Button");
			var option = options.AddComponent<Sugoroku.Option.OptionEvent>();
			// One frame runs OptionEvent's Start, which shows the user name and checks the toggle
			// matching the saved volume.
			Engine.RunFrame();
			return option;
		}

		[Fact]
		public void OptionVolumesAreSavedAndShownAgain()
		{
			using (var world = Player())
			{
				GameObject header;
				// The save manager is attached before the options screen, so the screen can read
				// and write AppSave.
				SaveManagerBase<AppSave>.Attach<AppSave>("AppSave");
				GameObject options = Options(world, out header).gameObject;
				Assert.Equal("ユウ", Text(options, "ChangeName/Input/Label"));
				// the player taps the second BGM toggle; its onChange calls the screen
				options.transform.Find("BGM/Toggle1").gameObject.SendMessage("OnClick");
				// OnBGMToggleSelected is called directly after the click. The second of four
				// toggles is saved as a BGM volume of 0.33.
				options.GetComponent<Sugoroku.Option.OptionEvent>().OnBGMToggleSelected();

				// Restart resets the engine but keeps SUGOROKU_DATA, so the save must be attached
				// again and read back from the same folder.
				world.Restart();
				SaveManagerBase<AppSave>.Attach<AppSave>("AppSave");
				AppSave.Instance.Read();
				Assert.Equal(0.33f, AppSave.Instance.appsave.Option.BgmVolume);
				options = Options(world, out header).gameObject;
				// Toggle1 is checked again from the saved 0.33. Toggle3 being unchecked shows the
				// group holds one choice.
				Assert.True(options.transform.Find("BGM/Toggle1").GetComponent<UIToggle>().isChecked);
				Assert.False(options.transform.Find("BGM/Toggle3").GetComponent<UIToggle>().isChecked);
			}
		}

		[Fact]
		public void ANicknameTheServerAcceptsReachesTheHeaderAndOneItRefusesChangesNothing()
		{
			using (var world = Player())
			{
				GameObject header;
				Sugoroku.Option.OptionEvent option = Options(world, out header);
				UILabel name = option.transform.Find("ChangeName/Input/Label").GetComponent<UILabel>();
				UIButton button = option.transform.Find("ChangeName/Button").GetComponent<UIButton>();
				name.text = "ユウキ";
				option.OnNicknameChangeClicked();
				// The button is disabled while the name request runs and enabled again when it
				// ends, whether the server accepts or refuses.
				Assert.False(button.isEnabled);
				Assert.True(world.Pump(() => Text(header, "Base/UserName") == "ユウキ" && button.isEnabled));
				Assert.Equal("ユウキ", GameServer.J.S(world.Server.State.User(1001), "name"));

				// eleven characters: the server answers 50101, the screen re-enables the button
				name.text = "ながいながいなまえです";
				option.OnNicknameChangeClicked();
				Assert.True(world.Pump(() => button.isEnabled));
				// After the refusal both the server record and the header keep the earlier
				// accepted name.
				Assert.Equal("ユウキ", GameServer.J.S(world.Server.State.User(1001), "name"));
				Assert.Equal("ユウキ", Text(header, "Base/UserName"));
			}
		}

		[Fact]
		public void AnInquiryReachesSupportWithItsMailDomainAndCategory()
		{
			using (var world = Player())
			{
				var root = new GameObject("UI Root");
				foreach (string value in new[] { "Mail/Value", "Category/Value", "Contents/Scroll/Value" }) Add<UILabel>(root, "Confirm/" + value);
				var form = new GameObject("Contact");
				foreach (string mail in new[] { "Mail", "MailConfirm" })
				{
					Add<UIPopupList>(form, mail + "/DomainList");
					// Mail and its confirmation field get the same local part, so the confirm step
					// sees matching addresses.
					Add<UIInput>(form, mail + "/Input").value = "yu";
					Add<UILabel>(form, mail + "/Input/Label");
				}
				UIPopupList category = Add<UIPopupList>(form, "Category/CategoryList");
				UILabel contents = Add<UILabel>(form, "Contents/Scroll/Input/Label");
				var contact = form.AddComponent<Sugoroku.Contact.ContactView>();
				// The category list is filled with four items on load. The test waits for it
				// before choosing one.
				Assert.True(world.Pump(() => category.items.Count == 4));

				// Every popup except the category list is a domain list and is set to
				// DOMAIN_TYPE_2. The address is built from the input value and this domain.
				foreach (UIPopupList domain in form.GetComponentsInChildren<UIPopupList>()) if (domain != category) domain.value = Sugoroku.Contact.ContactView.DOMAIN_TYPE_2;
				category.value = "不具合報告";
				contents.text = "ログインできません";
				contact.OnSendButtonClicked();
				// OnSendButtonClicked only opens the confirmation panel. The ticket is posted to
				// the server once OnConfirmYesButton is called.
				Assert.True(root.transform.Find("Confirm").gameObject.activeSelf);
				Assert.Equal("yu@docomo.ne.jp", Text(root, "Confirm/Mail/Value"));
				contact.OnConfirmYesButton();
				JsonArray tickets = world.Server.State.List("support");
				Assert.True(world.Pump(() => tickets.Count == 1));
				Assert.Equal("yu@docomo.ne.jp", GameServer.J.S(tickets[0], "mail_address"));
				// The server stores the category as a number, not as the label chosen in the
				// popup.
				Assert.Equal(1, GameServer.J.L(tickets[0], "category"));
				Assert.Equal("ログインできません", GameServer.J.S(tickets[0], "body"));
			}
		}

		[Fact]
		public void ASerialCodeSendsItsRewardToThePresentBoxOnce()
		{
			using (var world = Player())
			{
				new GameObject("UI Root");
				var input = new GameObject("SerialInput").AddComponent<Sugoroku.Serial.SerialInput>();
				input.campaignId = 1;
				UILabel code = Add<UILabel>(input.gameObject, "CodeInput/Label");
				code.text = "WELCOME2024SUGO1";
				JsonArray presents = world.Server.State.List("presents");
				int before = presents.Count;
				input.OnOkButtonClicked();
				// The code's reward is one new entry in the server's present list.
				Assert.True(world.Pump(() => presents.Count == before + 1));
				// used already: the server refuses it (the screen's error popup is a prefab)
				input.OnOkButtonClicked();
				// Frames run for half a second so any second present would have time to appear.
				// The count stays at one more than before.
				world.Pump(() => false, 0.5);
				Assert.Equal(before + 1, presents.Count);
			}
		}

		// missions
		[Fact]
		public void TheMissionBoardBlinksItsCompleteButtonAndTheRewardWindowNamesTheReward()
		{
			using (var world = Player())
			{
				var board = new GameObject("MissionRoulette");
				GameObject green = Child(board, "CompButtonG");
				UI2DSprite light = Add<UI2DSprite>(board, "CompButtonR/Light");
				board.AddComponent<MissionRoulette>();
				Engine.RunFrame();
				// On the first frame the green complete button is hidden and the red one, parent
				// of the light, is shown.
				Assert.False(green.activeSelf);
				Assert.True(light.transform.parent.gameObject.activeSelf);
				for (int i = 0; i < 7; i++) Engine.RunFrame();
				// After seven more frames the light's alpha lies between the ends of its blink.
				Assert.InRange(light.alpha, 0.2f, 0.6f);

				// the window is a prefab: built here as it holds its parts
				var window = new GameObject("MissionRewardWindow");
				UILabel caption = Add<UILabel>(window, "Caption");
				UILabel notice = Add<UILabel>(window, "Notice");
				Add<UI2DSprite>(window, "RewardIcon");
				Add<ItemIcon>(window, "RewardIcon");
				MissionRewardWindow reward = window.AddComponent<MissionRewardWindow>();
				// SetRewardInfo fills the caption and the notice text immediately, with no frame
				// needed.
				reward.SetRewardInfo(2, 500, 1, 0, true);
				Assert.Equal("コンプリートボーナス", caption.text);
				Assert.Equal("報酬アイテム「コイン500枚」を\nプレゼントボックスに送りました。", notice.text);
			}
		}

		// ad offers and push
		[Fact]
		public void TheAdSdkGetsTheSignedInUserAndTheNoahIdReachesTheServer()
		{
			using (var world = Player())
			{
				// Noah.Instance is a shared singleton that records SDK calls, so its Calls list is
				// cleared before this test.
				NoahUnity.Noah.Instance.Calls.Clear();
				CheckAuth.Instance.SimpleRequest(new GameObject("Auth").AddComponent<Sugoroku.Api.Auth.AuthApiBroker>());
				// Authentication finishes before NoahHandler is added, because the handler needs
				// the signed-in user once the SDK connects.
				Assert.True(world.Pump(() => CheckAuth.Instance.IsFinish));
				NoahHandler noah = new GameObject("Noah").AddComponent<NoahHandler>();
				Assert.True(world.Pump(() => NoahUnity.Noah.Instance.Calls.Exists(c => c.StartsWith("Connect"))));
				// the ad service isn't reachable: no banner or offer wall
				Assert.False(noah.IsSuccess());
				noah.ShowBanner();
				// With no successful connection, ShowBanner records no ShowBannerView call.
				Assert.DoesNotContain(NoahUnity.Noah.Instance.Calls, c => c.StartsWith("ShowBannerView"));

				// once the SDK reports a connection, the handler registers the signed-in user
				noah.OnConnect("{\"result\":1}");
				Assert.Contains("SetGUID 1001", NoahUnity.Noah.Instance.Calls);
				var broker = noah.GetComponent<Sugoroku.Api.Noah.NoahApiBroker>();
				// The broker is found on the NoahHandler's GameObject. Its request saves the given
				// id in the server's user record under noah_id.
				broker.RequestNoahSet("NOAH-42", noah.gameObject.AddComponent<NoahSetStrategy>());
				Assert.True(world.Pump(() => GameServer.J.S(world.Server.State.User(1001), "noah_id") == "NOAH-42"));
			}
		}
	}
}
