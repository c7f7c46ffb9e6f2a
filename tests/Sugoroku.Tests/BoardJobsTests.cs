/*
 * Runs the quest flow end to end through the game's own classes. Each test builds an EngineWorld,
 * then puts together by hand the scene objects a screen expects. It triggers clicks, requests or
 * script runs, and pumps frames until a scene change or a value shows up. Helpers share state with
 * the game through statics and files: SignIn stores the device identifier on user 1001, while
 * Script and SquareTable write files under persistentDataPath that the story engine and the square
 * table read. KeptForTheQuest and Enter rebuild, in order, what the quest scenes load before
 * EnterProceedManager runs. Game statics such as GlobalTutorial, MainQuestMenu and FriendMenu
 * outlive a world, so tests set them before use.
 */
using static Sugoroku.Tests.SceneParts;
using System.Collections.Generic;
using System.IO;
using Sugoroku.Api;
using Sugoroku.Api.Db.Master;
using UnityEngine;
using Xunit;

namespace Sugoroku.Tests
{
	/// <summary>Jobs 5, 6, 7 and 10: quest select, entering a quest, the board and the story scenes,
	/// through the game's own classes against the server stand-in.</summary>
	public class BoardJobsTests
	{
		/// <summary>
		/// Storing ApiBroker's device identifier on user 1001's record ties this run's requests to
		/// that user. The FadeManager object is created here so that every test that signs in has
		/// one before it expects a scene change; the story test, which skips sign-in, adds its own.
		/// </summary>
		static void SignIn(EngineWorld world)
		{
			world.Server.State.User(1001)["device"] = ApiBroker.GetDeviceIdentifier();
			new GameObject("FadeManager").AddComponent<FadeManager>();
		}

		/// <summary>
		/// Builds one menu row: a child of the menu, named as the tests choose, whose UIButton
		/// calls the named method on target when it is clicked. The name is what the tests vary: a
		/// row named "1" selects the second entry, as the stage and helper tests check. Tests press
		/// a row with SendMessage("OnClick").
		/// </summary>
		static UIButton Row(GameObject menu, string name, MonoBehaviour target, string method)
		{
			var row = new GameObject(name);
			row.transform.parent = menu.transform;
			UIButton button = row.AddComponent<UIButton>();
			button.onClick = new List<EventDelegate> { new EventDelegate { target = target, methodName = method } };
			return button;
		}

		/// <summary>
		/// Home to stage select to member select: a world icon click fills MainQuestMenu's world
		/// fields and loads the stage scene, and a stage row click fills the stage fields and loads
		/// the member scene.
		/// </summary>
		[Fact]
		public void AWorldIconOpensItsWorldAndAStageRowGoesOnToMemberSelect()
		{
			using (var world = new EngineWorld(true))
			{
				SignIn(world);
				// the home's world icons: icon "0" names world 1001
				MainApiBroker worlds = new GameObject("MainApiBroker").AddComponent<MainApiBroker>();
				var icons = new GameObject("WorldIcons");
				UIButton icon = Row(icons, "0", icons.AddComponent<MainIconManager>(), "Click");
				// The icon is clicked only after the world list has arrived, because the click is
				// expected to resolve icon "0" to world 1001 from that list.
				Assert.True(world.Pump(() => worlds.IsExistWorldList));
				icon.gameObject.SendMessage("OnClick");
				Assert.Equal(1001, MainQuestMenu.WorldId);
				Assert.Equal("はじまりの草原", MainQuestMenu.WorldName);
				Assert.True(world.Pump(() => Application.loadedLevelName == "main_nml_stage"));

				MainStageApiBroker stages = new GameObject("StageApiBroker").AddComponent<MainStageApiBroker>();
				var bar = new GameObject("StaminaBar");
				new GameObject("Center").AddComponent<UISprite>().transform.parent = bar.transform;
				new GameObject("Val").AddComponent<UILabel>().transform.parent = bar.transform;
				// The stamina bar gets its Center sprite and Val label children before
				// HeaderStamina is added, and is given 4 of 4, so it exists in the scene before
				// the stage menu is created and a row is clicked.
				bar.AddComponent<HeaderStamina>().SetParameter(4, 4);
				var menu = new GameObject("StageQuestMenu");
				StageQuestMenu quest = menu.AddComponent<StageQuestMenu>();
				UIButton second = Row(menu, "1", quest, "Click");
				// The row is pressed only once stageTravelDictionary is filled, since
				// StageTravelInfo is read back from it after the click.
				Assert.True(world.Pump(() => stages.stageTravelDictionary != null));

				second.gameObject.SendMessage("OnClick");
				Assert.Equal("風の丘", MainQuestMenu.StageInfo.Name);
				Assert.Equal(1, MainQuestMenu.StageIndex);
				Assert.Equal(1, MainQuestMenu.StageTravelInfo.Status);
				// The clicked row is already disabled right after the click, before the member
				// scene has loaded.
				Assert.False(second.isEnabled);
				Assert.True(world.Pump(() => Application.loadedLevelName == "main_nml_member"));
			}
		}
			/// <summary>
			/// Writes a story script under persistentDataPath/AdvScript. CreateDirectory does
			/// nothing if the folder exists, and WriteAllLines replaces any earlier file of the
			/// same name. In the scripts below, a "&gt;" line names the speaker, plain lines are
			/// text, a blank line ends a page and "ENDOF" ends the script.
			/// </summary>
			static void Script(string name, params string[] lines)
		{
			string dir = Path.Combine(Application.persistentDataPath, "AdvScript");
			Directory.CreateDirectory(dir);
			File.WriteAllLines(Path.Combine(dir, name), lines);
		}

		/// <summary>The story object the "adv" scene holds (the AdvObject prefab): the engine, the
		/// scene's manager and the widgets AdvEngine looks up by name.</summary>
		static GameObject AdvScene()
		{
			// The widgets are named and typed as AdvEngine looks them up: sprites for the windows
			// and skip button, labels for text, name and the next marker, a texture for fades and
			// a grid. AdvEngine is added only after all of them exist.
			var adv = new GameObject("AdvObject");
			adv.AddComponent<UIWidget>();
			foreach (string name in new[] { "AdvWindow", "NameWindow", "AdvSkipBtn" }) Child(adv, name).AddComponent<UI2DSprite>();
			foreach (string name in new[] { "AdvText", "Name", "AdvNext" }) Child(adv, name).AddComponent<UILabel>();
			// Find works here because Child has already placed AdvNext in the scene. The
			// AdvVisible on it is what the tests poll to learn that a page has finished typing.
			GameObject.Find("AdvNext").AddComponent<AdvVisible>();
			Child(adv, "FadeEffect").AddComponent<UITexture>();
			Child(adv, "AdvGrid").AddComponent<UIGrid>();
			adv.AddComponent<AdvEngine>();
			adv.AddComponent<AdvTestManager>();
			return adv;
		}

		/// <summary>
		/// Helper select: pressing a helper row stores that helper and loads the deck scene.
		/// Loading the helper list also moves the back button's target to the stage scene.
		/// </summary>
		[Fact]
		public void AHelperRowGoesOnToTheDeckWithThatHelper()
		{
			using (var world = new EngineWorld(true))
			{
				SignIn(world);
				GlobalTutorial.IsTutorial = false;
				// the sub-header's back button as the scene holds it (a back scene set, so it is shown)
				GameObject back = Child(Child(new GameObject("UI Root"), "SubHeader"), "Back Button");
				// Components added to an inactive object hold off their Awake and OnEnable until
				// SetActive(true), so backSceneName is already "main" when SubHeaderBackButton
				// starts.
				back.SetActive(false);
				back.AddComponent<UIButton>();
				SubHeaderBackButton backButton = back.AddComponent<SubHeaderBackButton>();
				backButton.backSceneName = "main";
				back.SetActive(true);
				var helpers = new GameObject("MainFriendApiBroker").AddComponent<Sugoroku.Friend.Broker.MainFriendApiBroker>();
				var menu = new GameObject("MemberMenu", typeof(UIGrid), typeof(UIAnchor));
				FriendMenu friends = menu.AddComponent<FriendMenu>();
				new GameObject("MemberManager").AddComponent<MemberManager>();
				Assert.True(world.Pump(() => helpers.FriendList != null));
				// After the helper list arrives, the back button's target is no longer the "main"
				// set above.
				Assert.Equal("main_nml_stage", backButton.backSceneName);

				// the rows are the FriendMenu prefab, named by their index in the helper list
				UIButton second = Row(menu, "1", friends, "Click");
				second.gameObject.SendMessage("OnClick");
				Assert.Equal(helpers.FriendList[1].UserId, FriendMenu.FriendId);
				// Assert.Same checks that FriendData is the list's own entry object, not an equal
				// copy.
				Assert.Same(helpers.FriendList[1], FriendMenu.FriendData);
				Assert.True(world.Pump(() => Application.loadedLevelName == "main_nml_deck"));
			}
		}

		/// <summary>
		/// Plays a script through AdvSystem.Load. The "adv" scene is built by the SceneSetUp hook,
		/// and after the tap on the last page control returns to the scene named in Load.
		/// </summary>
		[Fact]
		public void AStoryScenePlaysItsScriptAndGoesOnAfterTheLastTap()
		{
			using (var world = new EngineWorld(true))
			{
				new GameObject("FadeManager").AddComponent<FadeManager>();
				// One page spoken by one name with two text lines, then the blank line that closes
				// the page, then the end marker.
				Script("C01_W01_S01_00.txt", "won", ">アレン", "こんにちは。", "よろしく。", "", "ENDOF");
				// The hook builds the story objects whenever "adv" is loaded. The finally block
				// clears it, so later tests do not get them.
				Engine.SceneSetUp = name => { if (name == "adv") AdvScene(); };
				try
				{
					AdvSystem.Load("C01_W01_S01_00.txt", "main_nml_member");
					// the page is typed out, then the next-page marker shows and the engine waits for a tap
					Assert.True(world.Pump(() => GameObject.Find("AdvNext") != null && GameObject.Find("AdvNext").GetComponent<AdvVisible>().IsVisible));
					// Each text line of the page lands in the label followed by
					// Environment.NewLine, trailing one included.
					Assert.Equal("こんにちは。" + System.Environment.NewLine + "よろしく。" + System.Environment.NewLine, GameObject.Find("AdvText").GetComponent<UILabel>().text);
					Assert.Equal("アレン", GameObject.Find("Name").GetComponent<UILabel>().text);
					Assert.Equal("adv", Application.loadedLevelName);

					// PushIsNeedTap acts as the player's tap. With no page left, the engine moves
					// on to "main_nml_member".
					GameObject.Find("AdvObject").GetComponent<AdvEngine>().PushIsNeedTap();
					Assert.True(world.Pump(() => Application.loadedLevelName == "main_nml_member"));
				}
				finally
				{
					Engine.SceneSetUp = null;
				}
			}
		}

		/// <summary>
		/// The story review lists scenes per world. World 9001 always has three entries, and the
		/// other worlds list only scripts whose files exist under AdvScript.
		/// </summary>
		[Fact]
		public void TheReviewListsTheStoriesOnTheDeviceByWorldAndStage()
		{
			using (var world = new EngineWorld(true))
			{
				SignIn(world);
				Script("C00_W01_S01_00.txt", "ENDOF");
				Script("C00_W01_S03_02.txt", "ENDOF");
				var root = new GameObject("UI Root");
				Child(root, "AdvPanel").AddComponent<MapAdvManager>();
				GameObject grid = Child(Child(Child(root, "WorldList"), "World Scroll View"), "World Grid");
				grid.AddComponent<Sugoroku.AdvList.Widget.WorldGrid>();
				var manager = new GameObject("AdvListManager");
				manager.AddComponent<AdvListManager>();
				StageReviewStrategy review = null;
				// The assignment inside the predicate keeps polling until AdvListManager has added
				// a StageReviewStrategy and its scenarioList is filled; review then holds that
				// component.
				Assert.True(world.Pump(() => (review = manager.GetComponent<StageReviewStrategy>()) != null && review.scenarioList != null));

				// the tutorial's three scenes always; then only the scripts found on the device
				Assert.Equal(3, review.scenarioList[9001].Count);
				var first = review.scenarioList[1001];
				Assert.Equal(new[] { "C00_W01_S01_00.txt", "C00_W01_S03_02.txt" }, first.ConvertAll(s => s.script).ToArray());
				Assert.Equal("草原の主", first[1].episode);
				Assert.Equal(2, first[1].chapterId);
				Assert.Equal(0, first[1].chapterIdx);
				// World 1002 has a key in the list but no entries, since no script for it was
				// written.
				Assert.Empty(review.scenarioList[1002]);
			}
		}
			/// <summary>The board's square table (bin/Map/MapMassEventMaster): one square kind with its
		/// event and parameters, in the file's layout.</summary>
		static void SquareTable(short kind, MapEventDefine.MapEventType type, params int[] param)
		{
			// Writes the square table in place of any earlier one, because File.Create truncates.
			// The layout is the four-character tag "EVNT", an int written as kind+1 (kind 3 gives
			// 4), and then one record: short kind, short event type, a short -1, short parameter
			// count and one int for each parameter.
			string dir = Path.Combine(Application.persistentDataPath, "bin", "Map");
			Directory.CreateDirectory(dir);
			using (var w = new BinaryWriter(File.Create(Path.Combine(dir, "MapMassEventMaster.bytes"))))
			{
				w.Write("EVNT".ToCharArray());
				w.Write(kind + 1);
				w.Write(kind);
				w.Write((short)type);
				w.Write((short)-1);
				w.Write((short)param.Length);
				foreach (int p in param) w.Write(p);
			}
		}

		/// <summary>
		/// Attaches the SaveManager singleton and calls Initialize on its run data, so the test
		/// starts from a run freshly set up rather than one left by an earlier test.
		/// </summary>
		static SaveManager.SugorokuData NewRun()
		{
			SaveManagerBase<SaveManager>.Attach<SaveManager>("SaveManager");
			SaveManager.SugorokuData run = SaveManager.Instance.sugorokudata;
			run.Initialize();
			return run;
		}

		/// <summary>
		/// A medal square's amount is scaled by the stage's medal rate and then raised by the
		/// leader's flat skill value. Running the event afterwards adds nothing more.
		/// </summary>
		[Fact]
		public void AMedalSquareAddsItsMedalsAtTheStagesRateWithTheLeadersSkillOnce()
		{
			using (var world = new EngineWorld(true))
			{
				SquareTable(3, MapEventDefine.MapEventType.GetMedal, 100);
				SaveManager.SugorokuData run = NewRun();
				var stage = new StageMasterTableEntity { MagnificationMedal = 150, MagnificationExp = 100, MagnificationEvent = 100 };
				// Probability.Init takes the stage's rates: MagnificationMedal 150 scales medals
				// by 1.5, and the other two stay at 100.
				run.data.Probability.Init(stage);
				// the leader's map skill: medals +50 a take (a flat value)
				var medalUp = new SkillTableEntity { Category = (int)SkillTableEntity.CATEGORY.LEADER, Type = (int)MapSkillManager.ServerMapPassiveSkillType.MedalGetUp, EffectValue1 = 50 };
				run.data.setLeaderSkill(0, medalUp, new Sugoroku.Api.Db.Master.CardSkillTableEntity { SkillName = "商才" });
				// MapSkillManager is deleted and created again only after setLeaderSkill, so the
				// instance in use is built after the skill is in the run and is not one left by an
				// earlier test.
				MapSkillManager.deleteInstance();
				MapSkillManager.createInstance(false);
				var status = new MapPlayerStatusData();
				status.initialize();
				// attachPlayerInfo is static, so the square events read from this player and
				// status.
				MapEvent.attachPlayerInfo(new GameObject("Player").AddComponent<MapPlayer>(), status);

				MapMassMasterDataTable.initialize();
				MapEvent square = MapMassMasterDataTable.getMasterData(3);
				Assert.Equal(MapEventDefine.MapEventType.GetMedal, square.eventType);
				Assert.True(square.startEvent());
				// the stage's rate, then the skill, once: 100 x 1.5 + 50
				Assert.Equal(200, run.data.Bonus.Medal);
				Assert.Equal(MapEvent.ExecEndType.DefEnd, square.execEvent());
			}
		}

		/// <summary>
		/// Loads a stage file whose trap section has one used group and two unused ones. The reader
		/// has to step over the unused groups and still fill the square and trap tables.
		/// </summary>
		[Fact]
		public void AStageFileWithUnusedTrapGroupsLoadsItsSquaresAndTraps()
		{
			using (var world = new EngineWorld())
			{
				SquareTable(4, MapEventDefine.MapEventType.GetMedal, 100);
				MapMassMasterDataTable.initialize();
				// bin/Map/C00_W01_S01: one row of two squares; trap group 0 turns square 1 into kind
				// 4, the other two groups are unused (id -1, no entries)
				string dir = Path.Combine(Application.persistentDataPath, "bin", "Map");
				// The Map folder already exists because SquareTable created it on the line above.
				using (var w = new BinaryWriter(File.Create(Path.Combine(dir, "C00_W01_S01.bytes"))))
				{
					w.Write("STAG".ToCharArray());
					// Header: a short 2 and a short 1 (two squares in one row, per the comment
					// above), then two ints of 0. Each square record that follows is short 0,
					// short 0, short kind (1 then 2), int 0, int 0.
					w.Write((short)2); w.Write((short)1); w.Write(0); w.Write(0);
					for (short kind = 1; kind <= 2; kind++) { w.Write((short)0); w.Write((short)0); w.Write(kind); w.Write(0); w.Write(0); }
					// Trap group 0 is short id 0, short count 1, then one entry: square 1 and kind
					// 4. Each unused group is short id -1 with short count 0.
					w.Write((short)0); w.Write((short)1); w.Write((short)1); w.Write((short)4);
					for (int i = 0; i < 2; i++) { w.Write((short)-1); w.Write((short)0); }
				}

				// as MapManager.createMap loads world 1, stage 1 of the normal maps
				MapStageInfo stage = MapStageInfo.createInstance(MapStageInfo.MapDataType.Normal, 1, 1);
				// Square 1 keeps its own kind 2 and carries the trap kind 4 from group 0 beside
				// it.
				Assert.Equal(2, stage.mapMassSetDataTable[0, 1].massKindId);
				Assert.Equal(4, stage.mapMassSetDataTable[0, 1].trapMassKindId);
				Assert.Equal(1, stage.trapEventDataTable[0, 0]);
				Assert.Equal(-1, stage.trapEventDataTable[0, 1]);
				// The static square table is released so it does not carry into the next test.
				MapMassMasterDataTable.release();
			}
		}

		/// <summary>
		/// A record whose id lies outside the table must still have all of its parameters read.
		/// Otherwise the next record would start in the middle of the 30 and 40 and kind 1 would
		/// not load with its single parameter of 100.
		/// </summary>
		[Fact]
		public void ASquareRecordWithAnIdOutsideTheTableIsReadThroughAndTheNextOneLoads()
		{
			using (var world = new EngineWorld())
			{
				// two records: the first names id 5 of a two-square table and has two parameters
				string dir = Path.Combine(Application.persistentDataPath, "bin", "Map");
				Directory.CreateDirectory(dir);
				using (var w = new BinaryWriter(File.Create(Path.Combine(dir, "MapMassEventMaster.bytes"))))
				{
					w.Write("EVNT".ToCharArray());
					w.Write(2);
					w.Write((short)5); w.Write((short)MapEventDefine.MapEventType.Heal); w.Write((short)-1); w.Write((short)2); w.Write(30); w.Write(40);
					w.Write((short)1); w.Write((short)MapEventDefine.MapEventType.GetMedal); w.Write((short)-1); w.Write((short)1); w.Write(100);
				}
				MapMassMasterDataTable.initialize();
				MapEvent square = MapMassMasterDataTable.getMasterData(1);
				Assert.Equal(MapEventDefine.MapEventType.GetMedal, square.eventType);
				Assert.Equal(new[] { 100 }, square.getParamTable());
				MapMassMasterDataTable.release();
			}
		}

		/// <summary>
		/// The slot title works out its letters' starting height when it becomes active, and the
		/// first letter slot being null is the case tested.
		/// </summary>
		[Fact]
		public void TheSlotTitleRaisesItsLettersAboveTheScreenWhenItsFirstLetterSlotIsEmpty()
		{
			using (var world = new EngineWorld())
			{
				// the title as its prefab holds it: a frame and two letter slots, the first empty
				var title = new GameObject("SlotTitle");
				// The title stays inactive while its private fields are set by reflection, so its
				// start-up code runs only at SetActive(true), with spriteTexts and spriteFrame
				// already in place.
				title.SetActive(false);
				MapSlotAnimeTitle anime = title.AddComponent<MapSlotAnimeTitle>();
				UISprite letter = Child(title, "Letter1").AddComponent<UISprite>();
				letter.height = 40;
				var fields = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
				typeof(MapSlotAnimeTitle).GetField("spriteTexts", fields).SetValue(anime, new UISprite[] { null, letter });
				typeof(MapSlotAnimeTitle).GetField("spriteFrame", fields).SetValue(anime, Child(title, "Frame").AddComponent<UISprite>());
				title.SetActive(true);
				Engine.RunFrame();
				// half the screen up, then half the letter
				Assert.Equal(Screen.height / 2f + 20f, letter.transform.localPosition.y);
			}
		}

		/// <summary>
		/// Each tip is handed out only on its first request. Asking for the jackpot stage's tip
		/// does not mark the roulette square's tip as seen.
		/// </summary>
		[Fact]
		public void TheJackpotStagesTipShowsOnceAndLeavesTheRouletteSquaresTipUnseen()
		{
			using (var world = new EngineWorld())
			{
				GlobalTutorial.IsTutorial = false;
				// The manager is deleted before createInstance so the seen-tips state starts
				// fresh, and it is deleted again at the end.
				MapTutorialManager.deleteInstance();
				MapTutorialManager tips = MapTutorialManager.createInstance();
				Assert.Equal("TipsMap_02.txt", tips.getTipsScript(MapTutorialManager.TipsType.FirstJPStage));
				Assert.Null(tips.getTipsScript(MapTutorialManager.TipsType.FirstJPStage));
				Assert.Equal("TipsMass_02.txt", tips.getTipsScript(MapTutorialManager.TipsType.MassRoulette));
				MapTutorialManager.deleteInstance();
			}
		}

		/// <summary>
		/// isFadeIn turns true only after a fade-in has run to its end, not as soon as fadeIn is
		/// called.
		/// </summary>
		[Fact]
		public void TheBoardsFadeTellsAFadeInIsDoneOnlyOnceItHasRun()
		{
			using (var world = new EngineWorld())
			{
				MapUIFadeManager fade = new GameObject("MapUIFade").AddComponent<MapUIFadeManager>();
				// fadeOut(0) finishes a fade-out at once, so the fade-in below starts from a fully
				// faded state.
				fade.fadeOut(0);
				fade.fadeIn(0.5f);
				Assert.False(fade.isFadeIn());
				// Sixteen frames are run before checking that the half-second fade-in has finished
				// and that isFadeOut has cleared.
				for (int i = 0; i < 16; i++) Engine.RunFrame();
				Assert.True(fade.isFadeIn());
				Assert.False(fade.isFadeOut());
			}
		}

		/// <summary>A swipe on a roulette's touch area: press, hold for a second, drag 100 px and
		/// release; the starting speed of the spin it gives the roulette.</summary>
		static float SwipeSpeed<T>() where T : RouletteSwipe
		{
			// Every call makes a new FPSManager, roulette, swipe area and camera, so two calls in
			// one world each read their own RouletteAction.
			new GameObject("FPSManager").AddComponent<FPSManager>();
			var roulette = new GameObject("Roulette").AddComponent<RouletteAction>();
			var area = new GameObject("Swipe");
			// The swipe area gets a BoxCollider before the swipe component is added.
			area.AddComponent<BoxCollider>();
			T swipe = area.AddComponent<T>();
			swipe.setAction(roulette);
			var touch = new TouchPointInfo { camera = new GameObject("Camera").AddComponent<Camera>() };
			touch.update(new Touch { position = Vector2.zero, phase = TouchPhase.Began });
			swipe.OnEvPress(touch);
			// Thirty frames pass between press and move, so the hold time enters the speed the
			// swipe works out.
			for (int i = 0; i < 30; i++) Engine.RunFrame();
			touch.update(new Touch { position = new Vector2(100, 0), deltaPosition = new Vector2(100, 0), phase = TouchPhase.Moved });
			swipe.OnEvMove(touch);
			swipe.OnEvRelease(touch);
			// The resulting spin speed is read from RouletteAction's private initialVel by
			// reflection.
			return (float)typeof(RouletteAction).GetField("initialVel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(roulette);
		}

		/// <summary>
		/// The same press, hold, 100-pixel drag and release must give a non-zero spin speed on
		/// RouletteSwipe and the same speed on RouletteSwipe3D.
		/// </summary>
		[Fact]
		public void ASwipeSpinsTheRouletteAsFastOnThe3DTouchAreaAsOnTheFlatOne()
		{
			using (var world = new EngineWorld())
			{
				float flat = SwipeSpeed<RouletteSwipe>();
				Assert.NotEqual(0f, flat);
				Assert.Equal(flat, SwipeSpeed<RouletteSwipe3D>());
			}
		}

		/// <summary>
		/// Loading the board's info sets the ticket counts. The chest slot with lot 5 draws the
		/// slate until the slate count is set, and after that it draws the red chest with its
		/// effect value.
		/// </summary>
		[Fact]
		public void TheSlotLoadsItsTablesAndTicketsAndGivesTheSlatesChanceToTheRedChestOnceAllAreFound()
		{
			using (var world = new EngineWorld(true))
			{
				SignIn(world);
				SaveManager.SugorokuData run = NewRun();
				MapNeedInfomationApi.Instance.connection(false);
				Assert.True(world.Pump(() => !MapNeedInfomationApi.Instance.isConnect()));
				MapNeedInfomationApi.deleteInstance();
				// The ticket counts come from the info request above: two red 777 tickets and one
				// orb ticket.
				Assert.Equal(2, run.data.Item.Red777Ticket);
				Assert.Equal(1, run.data.Item.OrbTicket);

				// a chest-slot square with lot 5: red chest (weight 0, 2 a win) and a slate (weight 100)
				MapSkillManager.deleteInstance();
				// setSlotType is called again after Lithograph is set, so the slot draws with the
				// new slate count; the same MapSlotProbabilityManager instance is then queried.
				MapSlotManager.setSlotType(5, -1, false);
				MapSlotProbabilityManager slot = MapSlotProbabilityManager.getInstance(MapSlotProbabilityManager.SlotType.Tresure);
				Assert.Equal((int)MapReelData.IconType.Lithograph, slot.lottelyItem());
				run.data.Item.Lithograph = 5;
				MapSlotManager.setSlotType(5, -1, false);
				Assert.Equal((int)MapReelData.IconType.TresureBoxRed, slot.lottelyItem());
				Assert.Equal(2, slot.getEffectValue((int)MapReelData.IconType.TresureBoxRed));
				// getEffectValue gives the red chest's value from the table (2), while
				// lottelyValue for it returns 1.
				Assert.Equal(1, slot.lottelyValue((int)MapReelData.IconType.TresureBoxRed));
				MapSlotProbabilityManager.deleteInstance();
			}
		}
		/// <summary>What the quest's scenes keep for EnterProceed: the header, the card context and
		/// skills, the stage lists and stock bonuses, the helper list.</summary>
		static Sugoroku.Friend.Broker.MainFriendApiBroker KeptForTheQuest(EngineWorld world)
		{
			// Everything is hung under a UI Root with UIRootUndestroy, as the quest scenes hold
			// it. The pump waits until stages, helpers, skills, decks and master cards are all
			// loaded, the bonus stock list has finished, and no ApiBroker is still connecting, so
			// EnterProceed finds all of it ready.
			var root = new GameObject("UI Root");
			root.AddComponent<UIRootUndestroy>();
			SceneParts.Header(root);
			new GameObject("Card Application Controller").AddComponent<Sugoroku.Card.CardApplicationController>();
			var context = new GameObject("Card Application Context").AddComponent<Sugoroku.Card.CardApplicationContext>();
			new GameObject("Card Api Broker").AddComponent<Sugoroku.Api.Card.CardApiBroker>();
			new GameObject("Skill Api Broker").AddComponent<Sugoroku.Api.Skill.SkillApiBroker>().RequestSkillList(new Sugoroku.Card.SkillListStrategy());
			new GameObject("MainApiBroker").AddComponent<MainApiBroker>();
			MainStageApiBroker stages = new GameObject("StageApiBroker").AddComponent<MainStageApiBroker>();
			var helpers = new GameObject("MainFriendApiBroker").AddComponent<Sugoroku.Friend.Broker.MainFriendApiBroker>();
			helpers.RequestRecoverGet();
			MapBonusStockApiBroker.Instance.connection(MapBonusStockApiBroker.CONN_TYPE.GET_LIST, null);
			Assert.True(world.Pump(() => stages.stageTravelDictionary != null && helpers.FriendList != null && context.SkillDictionary != null
				&& context.DeckDictionary != null && context.MasterCardDictionary != null && !MapBonusStockApiBroker.Instance.isConnect() && !ApiBroker.IsAnyConnecting));
			return helpers;
		}

		/// <summary>The deck scene's start request with the chosen helper, then EnterProceed until it
		/// has gone on.</summary>
		static void Enter(EngineWorld world, FriendMasterTableEntity helper)
		{
			// FriendData is set before the start request, as the deck scene leaves it.
			FriendMenu.FriendData = helper;
			StartApiBroker start = new GameObject("StartApiBroker").AddComponent<StartApiBroker>();
			start.RequestRecoverGet();
			Assert.True(world.Pump(() => start.StartTable != null));
			EnterProceedManager enter = new GameObject("EnterProceedManager").AddComponent<EnterProceedManager>();
			// Unity's == reports a destroyed object as null, so this waits until
			// EnterProceedManager's object has been destroyed, that is, until it has moved on.
			Assert.True(world.Pump(() => enter == null));
		}

		/// <summary>
		/// Entering a quest saves a new run. Its leader skills come from the party's last card and
		/// a friend helper, each card keeps its own name and turns for a shared sugoroku skill, and
		/// control goes on to the download scene for the board.
		/// </summary>
		[Fact]
		public void EnteringAQuestSavesTheNewRunWithItsLeadersAndGoesOnToTheBoardsDownload()
		{
			using (var world = new EngineWorld(true))
			{
				SignIn(world);
				// a player past the tutorial (the statics outlive the engine's reset; only a sign-in raises the flag)
				GlobalTutorial.IsTutorial = false;
				GlobalTutorial.Progress = 100;
				// deck 1 full but position 1, the helper's; a leader skill on the last card (104), a
				// sugoroku skill on 103 (in the deck, and the card of the third helper, not a friend)
				GameServer.State server = world.Server.State;
				// Deck 1 holds 0 at position 1, the helper's place, then cards 5002 to 5007 and
				// 5001.
				server.User(1001)["decks"]["1"] = new System.Text.Json.Nodes.JsonArray(0, 5002, 5003, 5004, 5007, 5001);
				server.Root["skills"]["4"] = GameServer.J.O("skill_id", 4, "category", 4, "name", "近道", "type", 1);
				server.Root["card_skills"].AsArray().Add(GameServer.J.O("card_id", 104, "skill_id", 3, "skill_name", "騎士の誓い"));
				server.Root["card_skills"].AsArray().Add(GameServer.J.O("card_id", 103, "skill_id", 4, "skill_name", "近道", "skill_turn", 5));
				// the same sugoroku skill on 102 (position 4), under its own name and turns
				server.Root["card_skills"].AsArray().Add(GameServer.J.O("card_id", 102, "skill_id", 4, "skill_name", "抜け道", "skill_turn", 2));
				// The server data is edited before KeptForTheQuest, so the skill and card lists it
				// loads already include these additions.
				var helpers = KeptForTheQuest(world);

				// the quest: world 1001 stage 1, deck 1, the first helper (a friend)
				MainQuestMenu.SetSelectStageData(new WorldMasterTableEntity { WorldId = 1001, Name = "はじまりの草原" }, MainStageApiBroker.stageMasterDictionary[1001][0]);
				MainDeckManager.DeckIdx = 0;
				Enter(world, helpers.FriendList[0]);
				Assert.Equal("inst", Application.loadedLevelName);
				Assert.True(SaveManager.IsExistData());
				SaveManager.SugorokuData run = SaveManager.Instance.sugorokudata;
				Assert.True(run.data.TotalHp > 0);
				Assert.Equal(world.Server.State.User(1001)["instance"]["code"].ToString(), run.data.InstanceCode);
				// the stage's 10 spins, one more with a friend as helper
				Assert.True(FriendMenu.FriendData.isFriend);
				// The stage's 10 spins plus one for a friend helper gives 11.
				Assert.Equal(11, run.data.Roulette.MaxVal);
				Assert.Equal("Android/inst_C00_W01_S01.txt", Object.FindObjectOfType<InstSystem>().DownLoadFiles);
				Assert.Equal("Map", Object.FindObjectOfType<InstSystem>().nextscene);
				// leader slot 0 from party position 5 (the last card), slot 1 from the friend helper's 105
				Assert.Equal("騎士の誓い", run.data.LeaderSkill[0].Name);
				Assert.Equal("ヒール", run.data.LeaderSkill[1].Name);
				// each card keeps its own name and turns for the shared skill; the master is left as it was
				Assert.Equal(new object[] { "近道", 5, "抜け道", 2 }, new object[] { run.data.SugorokuSkill[2].Name, (int)run.data.SugorokuSkill[2].Cost, run.data.SugorokuSkill[4].Name, (int)run.data.SugorokuSkill[4].Cost });
				Assert.Equal("近道", Object.FindObjectOfType<Sugoroku.Card.CardApplicationContext>().SkillDictionary[4].Name);

				// a helper who is not a friend: its card's sugoroku skill is not taken, the deck's is
				SaveManager.DeleteData();
				Enter(world, helpers.FriendList[2]);
				Assert.False(FriendMenu.FriendData.isFriend);
				// Slot 0 is the helper's. For a non-friend helper it stays null, while card 103 in
				// the deck still gives slot 2 its skill.
				Assert.Null(SaveManager.Instance.sugorokudata.data.SugorokuSkill[0]);
				Assert.Equal("近道", SaveManager.Instance.sugorokudata.data.SugorokuSkill[2].Name);
			}
		}

		/// <summary>
		/// With the tutorial flag up and progress 1, EnterProceed picks the tutorial stage and the
		/// fixed party by itself after the selection is reset.
		/// </summary>
		[Fact]
		public void ANewPlayersFirstQuestIsTheTutorialStageWithTheFixedParty()
		{
			using (var world = new EngineWorld(true))
			{
				SignIn(world);
				// as the sign-in leaves a player who has not begun the tutorial
				GlobalTutorial.IsTutorial = true;
				GlobalTutorial.Progress = 1;
				KeptForTheQuest(world);
				// The test chooses no stage; the selection is reset so the tutorial state alone
				// decides what is entered.
				MainQuestMenu.InitSelectWorldData();
				new GameObject("EnterProceedManager").AddComponent<EnterProceedManager>();
				Assert.True(world.Pump(() => Application.loadedLevelName == "inst"));

				SaveManager.SugorokuData run = SaveManager.Instance.sugorokudata;
				Assert.True(run.data.IsTutorial);
				Assert.Equal("はじめての冒険", MainQuestMenu.StageInfo.Name);
				Assert.Equal(new short[] { 209, 241, 243, 245, 257, 261 }, System.Array.ConvertAll(run.data.PlayerParam, p => p.CardId));
				Assert.Equal(4846, run.data.PlayerParam[5].Attack);
				// the first card is the helper, a friend: one more spin than the stage's five
				Assert.Equal(209, FriendMenu.FriendData.CardId);
				// The stage's five spins plus one for the friend helper in slot 0 gives 6.
				Assert.Equal(6, run.data.Roulette.MaxVal);
				Assert.Equal("Android/inst_C00_W00_S01.txt", Object.FindObjectOfType<InstSystem>().DownLoadFiles);
			}
		}

		[Fact]
		public void TheEventListHoldsTheRunningPointEventAndItsMagnification()
		{
			using (var world = new EngineWorld(true))
			{
				SignIn(world);
				EventApiBroker.Instance.connection(true);
				Assert.True(world.Pump(() => !EventApiBroker.Instance.isConnect()));
				// The event is read after the broker instance is deleted, so the loaded event data
				// is held outside the broker.
				EventApiBroker.deleteInstance();
				EventBaseEntity running = EventBaseEntity.getEventData(AppEventDefine.Category.Point, true);
				Assert.Equal("草原の収穫祭", running.name);
				Assert.Equal(1.5f, EventPointMagnificationEntity.getMagnification(AppEventDefine.Category.Point, true));
			}
		}

		/// <summary>
		/// The resume check compares the given code with the play the server holds open for the
		/// user and sets fArrowInstanceCode to match.
		/// </summary>
		[Fact]
		public void AResumeIsAllowedOnlyForThePlayStillOpenOnTheServer()
		{
			using (var world = new EngineWorld(true))
			{
				SignIn(world);
				// The user's open play is given the code "open-play", so only that code should be
				// allowed.
				world.Server.State.User(1001)["instance"] = new System.Text.Json.Nodes.JsonObject { ["code"] = "open-play" };
				ResumeApiBroker.Instance.RequestCheckInstance("open-play");
				Assert.True(world.Pump(() => !ResumeApiBroker.Instance.isConnect()));
				Assert.True(ResumeApiBroker.Instance.fArrowInstanceCode);

				ResumeApiBroker.Instance.RequestCheckInstance("finished-play");
				Assert.True(world.Pump(() => !ResumeApiBroker.Instance.isConnect()));
				Assert.False(ResumeApiBroker.Instance.fArrowInstanceCode);
				ResumeApiBroker.deleteInstance();
			}
		}
		/// <summary>
		/// A "go" line jumps to the matching ":" label and skips the first page. The placeholder
		/// speaker name is replaced by the player's name, which the header's user request has
		/// loaded.
		/// </summary>
		[Fact]
		public void AStoryJumpsToItsLabelAndNamesThePlayerFromTheHeader()
		{
			using (var world = new EngineWorld(true))
			{
				SignIn(world);
				UserApiBroker user = Child(new GameObject("MainHeader"), "User Api Broker").AddComponent<UserApiBroker>();
				user.RequestGet();
				Assert.True(world.Pump(() => user.IsUserStatusFinish));
				Script("story.txt", "go,_hero", ">アレン", "とばされる。", "", ":_hero", ">○○○○○○", "よろしく。", "", "ENDOF");
				AdvEngine adv = AdvScene().GetComponent<AdvEngine>();
				// One frame lets the story components start before init is called.
				Engine.RunFrame();

				adv.init("story.txt");
				AdvVisible next = GameObject.Find("AdvNext").GetComponent<AdvVisible>();
				// No scene drives this engine, so AdvRun is called on every pumped frame until the
				// next marker shows.
				Assert.True(world.Pump(() => { adv.AdvRun(); return next.IsVisible; }));
				Assert.Equal("ユウ", GameObject.Find("Name").GetComponent<UILabel>().text);
				Assert.StartsWith("よろしく。", GameObject.Find("AdvText").GetComponent<UILabel>().text);
				adv.PushIsNeedTap();
				Assert.True(world.Pump(() => { adv.AdvRun(); return adv.IsFinish; }));
			}
		}
		/// <summary>
		/// An "anchor" script line sets the named window's UIAnchor side, its widget pivot and the
		/// pixel offset from the line's last two numbers.
		/// </summary>
		[Fact]
		public void AStoryAnchorsAWindowToTheBottomLeftAndGoesOn()
		{
			using (var world = new EngineWorld(true))
			{
				Script("anchor.txt", "anchor,AdvWindow,BottomLeft,10,20", ">アレン", "よろしく。", "", "ENDOF");
				AdvEngine adv = AdvScene().GetComponent<AdvEngine>();
				Engine.RunFrame();

				adv.init("anchor.txt");
				AdvVisible next = GameObject.Find("AdvNext").GetComponent<AdvVisible>();
				Assert.True(world.Pump(() => { adv.AdvRun(); return next.IsVisible; }));
				UIAnchor anchor = GameObject.Find("AdvWindow").GetComponent<UIAnchor>();
				Assert.Equal(UIAnchor.Side.BottomLeft, anchor.side);
				Assert.Equal(UIWidget.Pivot.BottomLeft, GameObject.Find("AdvWindow").GetComponent<UIWidget>().pivot);
				Assert.Equal(new Vector2(10, 20), anchor.pixelOffset);
			}
		}
		/// <summary>
		/// Run status: damage floors HP at 0 and reports a lethal hit, spins do not drop below 0,
		/// an infinite-spin mode leaves the count alone, and a continue restores full HP and the
		/// full spin count.
		/// </summary>
		[Fact]
		public void ALethalHitOrTheLastSpinEndsTheRunUntilAContinueRevivesAndRefills()
		{
			using (var world = new EngineWorld(true))
			{
				SaveManager.SugorokuData run = NewRun();
				run.data.TotalHp = run.data.TotalMaxHp = 1000;
				// HpRevise of 1 on every card, so getDamageValue is applied with no per-card
				// scaling.
				for (int i = 0; i < run.data.PlayerParam.Length; i++) run.data.PlayerParam[i].HpRevise = 1f;
				run.data.Roulette.MaxVal = 2;
				run.data.Roulette.Val = 1;
				var status = new MapPlayerStatusData();
				status.initialize();

				// a 40% damage square, then a hit bigger than what is left
				Assert.False(status.damage(status.getDamageValue(0.4f)));
				Assert.Equal(600, status.getHp());
				// 700 exceeds the remaining 600: the hit is lethal and HP stops at 0.
				Assert.True(status.damage(700));
				Assert.Equal(0, status.getHp());
				// Val starts at 1, so the first spend gives 0 and a second spend stays at 0.
				Assert.Equal(0, status.addRouletteCount(-1));
				Assert.Equal(0, status.addRouletteCount(-1));

				// in the jackpot stage spins are not spent
				status.setRouletteInfinity(true);
				Assert.Equal(0, status.addRouletteCount(-1));
				// While infinity is on, getRouletteCount reports -1 instead of a count.
				Assert.Equal(-1, status.getRouletteCount());
				status.setRouletteInfinity(false);

				// MapGameControll.OnMapContinue
				status.revival();
				status.resetRouletteCount();
				// revival refills HP to TotalMaxHp (1000), and resetRouletteCount sets the spins
				// back to MaxVal (2).
				Assert.Equal(1000, status.getHp());
				Assert.Equal(2, status.getRouletteCount());
			}
		}
		/// <summary>
		/// After a restart, EnterProceed reads the saved run back and restores the stage, world,
		/// instance code and HP, even though the selection was cleared.
		/// </summary>
		[Fact]
		public void ARestartedQuestResumesTheSavedRunOnItsStage()
		{
			using (var world = new EngineWorld(true))
			{
				SignIn(world);
				GlobalTutorial.IsTutorial = false;
				GlobalTutorial.Progress = 100;
				var helpers = KeptForTheQuest(world);
				// Stage index 1 of world 1001 is chosen, so the resumed download file must be S02.
				MainQuestMenu.SetSelectStageData(new WorldMasterTableEntity { WorldId = 1001 }, MainStageApiBroker.stageMasterDictionary[1001][1]);
				MainDeckManager.DeckIdx = 0;
				FriendMenu.FriendData = helpers.FriendList[0];
				StartApiBroker start = new GameObject("StartApiBroker").AddComponent<StartApiBroker>();
				start.RequestRecoverGet();
				Assert.True(world.Pump(() => start.StartTable != null));
				new GameObject("EnterProceedManager").AddComponent<EnterProceedManager>();
				Assert.True(world.Pump(() => Application.loadedLevelName == "inst"));
				string code = SaveManager.Instance.sugorokudata.data.InstanceCode;
				int hp = SaveManager.Instance.sugorokudata.data.TotalHp;

				// the program ends on the board and starts again: EnterProceed reads the run back
				world.Restart();
				MainQuestMenu.InitSelectWorldData();
				SignIn(world);
				KeptForTheQuest(world);
				new GameObject("EnterProceedManager").AddComponent<EnterProceedManager>();
				Assert.True(world.Pump(() => Application.loadedLevelName == "inst"));
				Assert.Equal("風の丘", MainQuestMenu.StageInfo.Name);
				Assert.Equal(1001, MainQuestMenu.WorldId);
				Assert.Equal(code, SaveManager.Instance.sugorokudata.data.InstanceCode);
				Assert.Equal(hp, SaveManager.Instance.sugorokudata.data.TotalHp);
				Assert.Equal("Android/inst_C00_W01_S02.txt", Object.FindObjectOfType<InstSystem>().DownLoadFiles);
			}
		}

		/// <summary>
		/// In the bonus gate's orb entry, the circle effect stays hidden until the orb circle's
		/// material has fully faded in.
		/// </summary>
		[Fact]
		public void TheBonusGateShowsTheCircleEffectOnlyOnceTheCircleHasFadedIn()
		{
			using (var world = new EngineWorld())
			{
				// the BonusStageEntry3D prefab's parts, and the header's three orbs for the orb entry
				new GameObject("UI Root");
				var gate = new GameObject("BonusStageEntry3D");
				// These parts are only created by path. The orb circle also gets a MeshRenderer
				// whose material alpha is checked, and the door effect gets a ParticleSystem.
				foreach (string part in new[] { "777/Circle", "777/CircleEffect", "Orb/CircleEffect", "CircleWhite", "Mask", "Door/Left", "Door/Right", "Door/White" }) Child(gate, part);
				MeshRenderer circle = Child(gate, "Orb/Circle").AddComponent<MeshRenderer>();
				Child(gate, "DoorEffect").AddComponent<ParticleSystem>();
				BonusStageEntry3D entry = gate.AddComponent<BonusStageEntry3D>();
				var orbs = new GameObject("MenuOrb");
				for (int i = 1; i <= 3; i++) Child(orbs, "Orb" + i);
				// The menu's three orbs, Orb1 to Orb3, select the orb entry before Play.
				entry.SetOrbEntry(orbs);
				entry.Play();
				Engine.RunFrame();

				GameObject effect = gate.transform.Find("Orb/CircleEffect").gameObject;
				Assert.False(effect.activeSelf);
				// After one frame the effect is still off. It turns on only later, once the
				// circle's alpha has reached 1, and the phase then reads "orb_move_init".
				Assert.True(world.Pump(() => effect.activeSelf));
				Assert.True(circle.material.color.a >= 1f);
				Assert.Equal("orb_move_init", entry.GetPhase());
			}
		}
	}
}
