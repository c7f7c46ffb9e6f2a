/*
 * Runs the game's card screens inside one process: each test opens an EngineWorld, loads the
 * player's cards through the real brokers with Cards, builds only the named objects a screen looks
 * up, and sends them the messages a tap would. Every helper follows one pattern: create
 * GameObjects with the exact names and nesting the widgets search for, wait with world.Pump until
 * a condition holds, then assert on the client's CardApplicationContext and on the server's JSON
 * state. Cards comes first in every test, because the controllers read the dictionaries it fills.
 * Scene changes are awaited before the next scene's widgets are created.
 */
using static Sugoroku.Tests.SceneParts;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Sugoroku.Api;
using Sugoroku.Api.Card;
using Sugoroku.Api.Data;
using Sugoroku.Card;
using Sugoroku.Card.Evolution;
using Sugoroku.Card.Evolution.Widget;
using Sugoroku.Card.Growing;
using Sugoroku.Card.List;
using Sugoroku.Card.List.Widget;
using UnityEngine;
using Xunit;

namespace Sugoroku.Tests
{
	/// <summary>Jobs 12 to 19 (the card screens) and the card rules they rest on: the game's card
	/// classes on the engine stand-in, the brokers against the server stand-in in-process. The
	/// seeded player 1001 holds 5001 (Gareth, Lv20, deck 1), 5002 (Allen Lv10, deck 1), 5003 (Mio,
	/// deck 1), 5004 (Allen Lv1), 5005 (evolution crystal), 5006 (HP tome), 5007 (Rina, locked, deck 2).</summary>
	public class CardJobsTests
	{
		/// <summary>The card screens' kept objects, filled the way the game fills them: CardApiBroker's
		/// Start loads the card master, parameters, evolutions, the user's cards and decks.</summary>
		static CardApplicationContext Cards(EngineWorld world)
		{
			// The seeded player's record gets this process's device identifier before any broker
			// starts, so requests the brokers send match player 1001.
			world.Server.State.User(1001)["device"] = ApiBroker.GetDeviceIdentifier();
			new GameObject("FadeManager").AddComponent<FadeManager>();
			new GameObject("Card Application Controller").AddComponent<CardApplicationController>();
			var context = new GameObject("Card Application Context").AddComponent<CardApplicationContext>();
			// kept across scenes as the game keeps its brokers
			Object.DontDestroyOnLoad(new GameObject("Card Api Broker").AddComponent<CardApiBroker>().gameObject);
			// The data config is requested with a null argument; the wait below needs the config
			// value with this key to be readable before it returns.
			new GameObject("DataApiBroker").AddComponent<DataApiBroker>().RequestDataConfig(null);
			// Pump returns false if the condition never holds, so the assertion fails rather than
			// letting a half-loaded context reach the test. Every dictionary must be non-null and
			// the user's cards non-empty, since later steps index them directly.
			Assert.True(world.Pump(() => DataApiBroker.GetDataConfig("boost_same_sync_max") != null && context.DeckDictionary != null && context.UserCardDictionary.Count > 0
				&& context.MasterCardDictionary != null && context.CardParameters != null && context.EvolutionCardDictionary != null));
			return context;
		}

		/// <summary>The header the card strategies redraw, loaded from the server as the game does.</summary>
		static UILabel Header(EngineWorld world)
		{
			// A null argument builds the header unattached; the medal label is then found by its
			// path under that header.
			GameObject header = SceneParts.Header(null);
			UILabel medal = header.transform.Find("Base/Medal").GetComponent<UILabel>();
			// The seeded medal count appears with a thousands separator once the header's load
			// answers. Later checks compare against this 20,000.
			Assert.True(world.Pump(() => medal.text == "20,000"));
			return medal;
		}

		static JsonObject ServerCard(EngineWorld world, long uniqueId)
		{
			// Reads the server's own copy of one of player 1001's cards, so a test can check what
			// the server stored rather than what the client cached.
			return world.Server.State.OwnCard(world.Server.State.User(1001), uniqueId);
		}

		/// <summary>The card_list scene: the grid under the UI Root with the labels and buttons a
		/// pick redraws; returns once the grid holds a button for each card.</summary>
		static CardGrid ListScene(EngineWorld world)
		{
			var root = new GameObject("UI Root");
			Child(root, "SubFooter").AddComponent<SubFooter>(); // the services' marquee (a prefab, not shipped)
			// These three labels exist before the controller starts, because the list's selection
			// and sums are written to them on each pick.
			foreach (string label in new[] { "Selection Panel/Current Label", "Sum1 Panel/Value Label", "Sum2 Panel/Value Label" }) Child(root, label).AddComponent<UILabel>();
			Child(root, "Exclude All Button").AddComponent<UIButton>().gameObject.AddComponent<ExcludeAllButton>();
			Child(root, "Execute Button").AddComponent<UIButton>().gameObject.AddComponent<ExecuteButton>();
			Child(root, "Back Button").AddComponent<Sugoroku.Card.Widget.BackButton>();
			new GameObject("Card List Controller").AddComponent<CardListController>();
			CardGrid grid = Child(root, "Card Scroll View/Card Grid").AddComponent<CardGrid>();
			// The grid creates one child per entry of SortCardList, so equal counts mean the
			// layout is complete.
			Assert.True(world.Pump(() => grid.transform.childCount == CardListController.Instance.SortCardList.Count));
			return grid;
		}

		/// <summary>A tap as the UI camera gives it (press, release, click); the press check
		/// ends on the next frame.</summary>
		static void Tap(GameObject target)
		{
			// DontRequireReceiver lets a tap reach objects that lack one of the three handlers
			// without raising an error.
			target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			Engine.RunFrame();
		}

		/// <summary>The scene is loaded and its fade in is over (a load asked for while fading is dropped).</summary>
		static bool Arrived(string scene)
		{
			// Both conditions matter: a scene name alone can match while its fade still runs, and
			// a further load during the fade would be lost.
			return Application.loadedLevelName == scene && !FadeManager.Instance.isFading;
		}

		/// <summary>The grid's button of one of the user's cards.</summary>
		static GameObject CardButtonOf(uint uniqueCardId)
		{
			// Buttons are numbered from 1 in sort order, so the card's index is shifted by one.
			// For example, the third card in SortCardList gives "Card Button3". A card absent from
			// the list gives index -1 and the name "Card Button0", which no button has.
			return GameObject.Find("Card Button" + (CardListController.Instance.SortCardList.FindIndex(c => c.UniqueCardId == uniqueCardId) + 1));
		}

		/// <summary>The detail panel is a prefab (not shipped): built under the UI Root and
		/// registered as CardDetailPanel.createInstance does once it has instantiated it.</summary>
		static Sugoroku.Card.Detail.Widget.CardDetailPanel DetailPanel(GameObject root)
		{
			var panel = Child(root, "Card Detail Panel").AddComponent<Sugoroku.Card.Detail.Widget.CardDetailPanel>();
			// The panel's private static instance field is set by reflection, so any code that
			// reaches the panel through that static finds this one.
			typeof(Sugoroku.Card.Detail.Widget.CardDetailPanel).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, panel);
			return panel;
		}

		[Fact]
		public void TheCardListSortsByLevelThenCostAndTheDetailLocksOne()
		{
			using (var world = new EngineWorld(true))
			{
				Cards(world);
				// Growing mode is chosen before the list scene, so the list opens as the growing
				// screen's card picker.
				CardApplicationController.Instance.InitializeCardGrowing();
				UIPopupList order = new GameObject("Order Popup List").AddComponent<UIPopupList>();
				order.gameObject.AddComponent<OrderPopupList>();
				// The popup list exists before the list scene, so the list controller finds its
				// order control when it starts.
				CardGrid grid = ListScene(world);
				// the main deck's cards first, by level (descending): Gareth 20, Allen 10, Mio 5
				Assert.Equal(new uint[] { 5001, 5002, 5003 }, CardListController.Instance.SortCardList.Take(3).Select(c => c.UniqueCardId));
				// Setting the popup's value re-sorts at once, as the next assertion checks with no
				// frame between. By cost, Mio (5003) comes before Allen (5002).
				order.value = "コスト";
				Assert.Equal(new uint[] { 5001, 5003, 5002 }, CardListController.Instance.SortCardList.Take(3).Select(c => c.UniqueCardId));
				Engine.RunFrames(2); // the grid is laid out again

				// a long press on the first card of the list opens its detail with the favourite button
				var panel = DetailPanel(GameObject.Find("UI Root"));
				var positive = Child(panel.gameObject, "Button Panel/Positive Button").AddComponent<UIButton>();
				var lockObject = Child(panel.gameObject, "Button Panel/Lock Button");
				UILabel caption = Child(lockObject, "Caption Label").AddComponent<UILabel>();
				Child(lockObject, "Background Sprite").AddComponent<UISprite>();
				// The lock button's handler is wired through onClick, so the OnClick message sent
				// below goes through UIButton to LockButton.SetLock.
				lockObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(lockObject.AddComponent<LockButton>(), "SetLock"));
				GameObject first = grid.transform.Find("Card Button1").gameObject;
				// The press is held with no release, and Pump runs frames until the long press has
				// opened the detail and set the caption.
				first.SendMessage("OnPress", true);
				Assert.True(world.Pump(() => caption.text == "お気に入り登録"));
				first.SendMessage("OnPress", false);
				Assert.Null(CardApplicationContext.Instance.GetComponent<CardGrowingContext>().BaseCard); // the long press is no tap
				lockObject.SendMessage("OnClick");
				Assert.True(world.Pump(() => caption.text == "お気に入り解除"));
				// The lock is checked on the server's record, which proves the request was sent
				// and stored, not just drawn.
				Assert.Equal(1, (int)ServerCard(world, 5001)["lock"]);
				// The card's lock sprite is fully shown, with alpha 255, after the lock.
				Assert.Equal(255f, grid.transform.Find("Card Button1/Lock 2D Sprite").GetComponent<UI2DSprite>().alpha);
				Assert.True(positive.isEnabled);
			}
		}
		/// <summary>Growing as the growing screen's confirmation sends it: the base card and its
		/// materials; the answer is kept for the absorption scene, which is loaded.</summary>
		static CardGrowingContext Grow(EngineWorld world, CardApplicationContext context, uint baseCard, params uint[] materials)
		{
			// Growing mode and a list controller are set up first; the growing context starts only
			// during the frame that follows.
			CardApplicationController.Instance.InitializeCardGrowing();
			new GameObject("Card List Controller").AddComponent<CardListController>();
			Engine.RunFrame(); // the menu's frame: the growing context starts
			CardGrowingController growing = CardApplicationController.Instance.GetComponent<CardGrowingController>();
			// The base card is chosen through the controller, but the materials go straight into
			// the context's list, skipping the list scene's picking.
			growing.SelectBaseCard(context.UserCardDictionary[baseCard]);
			CardGrowingContext growingContext = context.GetComponent<CardGrowingContext>();
			foreach (uint m in materials) growingContext.MaterialCardList.Add(context.UserCardDictionary[m]);
			// GrowCard sends the request; callers then pump until the absorption scene is loaded.
			growing.GrowCard();
			return growingContext;
		}

		[Fact]
		public void GrowingAnAllenWithAnotherAllenRaisesItsLevelAndOpensTheAbsorption()
		{
			using (var world = new EngineWorld(true))
			{
				CardApplicationContext context = Cards(world);
				UILabel medal = Header(world);
				new GameObject("CardMenuManager").AddComponent<CardMenuManager>();
				// The growing button is clicked only after the menu manager exists, and the
				// card_list load it asks for is awaited by Arrived.
				new GameObject("Growing Button").AddComponent<Sugoroku.Card.Menu.Widget.GrowingButton>().SendMessage("OnClick");
				Assert.True(world.Pump(() => Arrived("card_list")));
				ListScene(world);
				Tap(CardButtonOf(5002)); // the base card
				Assert.True(world.Pump(() => Arrived("card_growing")));
				// Two trips to the material list: the first picks 5004, the second picks nothing
				// and checks that the pick is still marked, so the selection survives leaving and
				// re-entering the list.
				for (int visit = 1; visit <= 2; visit++)
				{
					// the material slot opens the list: the material is picked, then shown kept
					new GameObject("Material Part 2D Sprite").AddComponent<Sugoroku.Card.Growing.Widget.MaterialPart2DSprite>().SendMessage("OnClick");
					Assert.True(world.Pump(() => Arrived("card_list")));
					ListScene(world);
					if (visit == 1) Tap(CardButtonOf(5004));
					// This holds on both trips, so a selection lost on re-entering the list fails
					// on the second pass.
					Assert.True(CardButtonOf(5004).GetComponent<CardButton>().IsSelected);
					GameObject.Find("Execute Button").SendMessage("OnClick");
					Assert.True(world.Pump(() => Arrived("card_growing")));
				}
				// the growing screen's medal cost and its buttons
				var medalPanel = new GameObject("Necessary Medal Panel");
				Child(medalPanel, "Caption Label");
				Child(medalPanel, "Value Label").AddComponent<UILabel>().gameObject.AddComponent<Sugoroku.Card.Growing.Widget.NecessaryMedalLabel>();
				Child(new GameObject("Button Panel"), "Negative Button").AddComponent<Sugoroku.Card.Growing.Widget.NegativeButton>();
				new GameObject("Back Button").AddComponent<Sugoroku.Card.Widget.BackButton>();
				new GameObject("Positive Button", typeof(UIButton)).AddComponent<Sugoroku.Card.Growing.Widget.PositiveButton>();
				// One frame lets the new widgets start and draw the cost before the positive
				// button is clicked.
				Engine.RunFrame();
				GameObject.Find("Positive Button").SendMessage("OnClick");
				// Only the scene name is checked; the absorption scene's fade is not awaited.
				Assert.True(world.Pump(() => Application.loadedLevelName == "card_absorption"));
				CardGrowingContext growing = context.GetComponent<CardGrowingContext>();
				// exp 9900 + Allen's 100 x1.5 (the same card) reaches bronze level 11 at 100 * 10^2
				Assert.Equal(150, growing.ExpAdd);
				Assert.Equal(11u, growing.GrowingCard.Level);
				Assert.Equal(11u, context.UserCardDictionary[5002].Level);
				// The material card is consumed, so it leaves the client's dictionary.
				Assert.False(context.UserCardDictionary.ContainsKey(5004));
				// the cost the growing screen shows: bronze 100 x level 10 x one material
				Assert.Equal("19,000", medal.text);
				// The scene stack holds the growing screen as the one to return to after
				// absorption.
				Assert.Equal("card_growing", CardApplicationController.Instance.PopCardScene());
			}
		}

		[Fact]
		public void TheAbsorptionGrowsTheSliderAndATapOpensTheImprovementOnTheGrownCard()
		{
			using (var world = new EngineWorld(true))
			{
				CardApplicationContext context = Cards(world);
				Header(world);
				// Allen Lv10 (5002) takes Allen Lv1 (5004) as material, the same growth checked by
				// the previous test.
				CardGrowingContext growing = Grow(world, context, 5002, 5004);
				Assert.True(world.Pump(() => Application.loadedLevelName == "card_absorption"));
				// the absorption scene: the slider with its gauges, the result banner, the character
				var slider = new GameObject("Available Exp Slider", typeof(UISlider)).AddComponent<Sugoroku.Card.Absorption.Widget.AvailableExpSlider>();
				foreach (string name in new[] { "Background 2D Sprite", "Foreground 2D Sprite" }) new GameObject(name).AddComponent<UI2DSprite>();
				new GameObject("Result 2D Sprite", typeof(UI2DSprite)).AddComponent<Sugoroku.Card.Absorption.Widget.Result2DSprite>();
				UILabel available = new GameObject("Available Label").AddComponent<UILabel>();
				var character = new GameObject("Character 2D Sprite").AddComponent<Sugoroku.Card.Absorption.Widget.Character2DSprite>();
				new GameObject("Card Absorption Animation").AddComponent<Sugoroku.Card.Absorption.CardAbsorptionAnimation>();
				// level 10 -> 11 at 10000 exp: one full sweep, then the bar ends near empty within level 11
				UISlider bar = slider.GetComponent<UISlider>();
				Assert.True(world.Pump(() => available.text == "+150"));
				// Worked numbers: 9,900 plus 150 gives 10,050 exp. Level 11 spans 10,000 to 12,100
				// (100 × 11²), so the bar fills once for the level-up.
				Assert.True(world.Pump(() => bar.value >= 1f));
				// It then rests at 50 of that 2,100 span, about 0.02, which is under 0.1. The fade
				// must also be over before the character takes a tap.
				Assert.True(world.Pump(() => bar.value < 0.1f && !FadeManager.Instance.isFading));
				character.SendMessage("OnClick");
				Assert.True(world.Pump(() => Application.loadedLevelName == "card_improvement"));
				new GameObject("Material Card List Clear").AddComponent<Sugoroku.Card.Improvement.Widget.MaterialCardListClear>();
				Engine.RunFrame(); // the reset waits for the scene's Starts
				// After the reset, the grown card is the new base, so a following growth starts
				// from it.
				Assert.Same(growing.GrowingCard, growing.BaseCard);
				Assert.Empty(growing.MaterialCardList);
			}
		}

		[Fact]
		public void TheImprovementShowsTheGainOverTheOldCardBeforeTheGrownCardBecomesTheBase()
		{
			using (var world = new EngineWorld(true))
			{
				CardApplicationContext context = Cards(world);
				Header(world);
				CardGrowingContext growing = Grow(world, context, 5002, 5004);
				Assert.True(world.Pump(() => Arrived("card_absorption")));
				// The improvement scene is loaded directly here, without the character tap of the
				// previous test.
				Application.LoadLevel("card_improvement");
				Assert.True(world.Pump(() => Application.loadedLevelName == "card_improvement"));
				// the scene's widgets wake together, then start
				new GameObject("Material Card List Clear").AddComponent<Sugoroku.Card.Improvement.Widget.MaterialCardListClear>();
				UILabel skill = Child(new GameObject("Skill Level Panel"), "Growing Panel/Growing Label").AddComponent<UILabel>();
				skill.gameObject.AddComponent<Sugoroku.Card.Improvement.Widget.GrowingSkillLevelLabel>();
				var result = new GameObject("Result 2D Sprite", typeof(UI2DSprite)).AddComponent<Sugoroku.Card.Improvement.Widget.Resultl2DSprite>();
				// One frame runs the Starts of the widgets created just above, which fill the
				// labels and the banner.
				Engine.RunFrame();
				// Allen 10 -> 11 with another Allen: skill level +1 and the level-up banner (460 wide)
				Assert.Equal("+1", skill.text);
				Assert.Equal(460f, result.GetComponent<UI2DSprite>().sprite2D.rect.width);
				Assert.Same(growing.GrowingCard, growing.BaseCard);
				Assert.Empty(growing.MaterialCardList);
			}
		}
		/// <summary>The card screens' confirmation panel and back button.</summary>
		static UILabel Confirmation()
		{
			// The confirmation panel has a caption and two buttons, each with a caption label and
			// a background sprite, which is the structure the view helper reads.
			var panel = new GameObject("Confirmation Panel");
			Child(panel, "Caption Label").AddComponent<UILabel>();
			foreach (string button in new[] { "Positive Button", "Negative Button" })
			{
				var b = Child(panel, button);
				b.AddComponent<UIButton>();
				Child(b, "Caption Label").AddComponent<UILabel>();
				Child(b, "Background Sprite").AddComponent<UISprite>();
			}
			new GameObject("Notice Panel").AddComponent<UIPanel>();
			new GameObject("Card Confirmation View Helper").AddComponent<CardConfirmationViewHelper>();
			new GameObject("Back Button").AddComponent<Sugoroku.Card.Widget.BackButton>();
			// The notice label is returned because the tests read the server's answer messages
			// from it.
			return new GameObject("Notice Label").AddComponent<UILabel>();
		}

		[Fact]
		public void SellingTwoCardsPaysTheirSalePricesAndDropsThemFromTheList()
		{
			using (var world = new EngineWorld(true))
			{
				CardApplicationContext context = Cards(world);
				UILabel medal = Header(world);
				// Character mode makes the list scene the sale screen, unlike the growing and
				// formation modes used elsewhere.
				CardApplicationController.Instance.InitializeCardChara();
				UILabel notice = Confirmation();
				ListScene(world);
				// the labels the sale redraws
				Child(GameObject.Find("UI Root"), "Having Panel/Current Label").AddComponent<UILabel>().gameObject.AddComponent<CurrentHavingLabel>();
				GameObject.Find("Selection Panel/Current Label").AddComponent<CurrentSelectionLabel>();
				GameObject.Find("Sum1 Panel/Value Label").AddComponent<Sum1ValueLabel>();
				GameObject.Find("Sum2 Panel/Value Label").AddComponent<Sum2ValueLabel>();
				// the picks (Allen Lv1 and the HP tome), "売却", then the confirmation's "はい"
				Tap(CardButtonOf(5004));
				Tap(CardButtonOf(5006));
				GameObject.Find("Execute Button").SendMessage("OnClick");
				GameObject.Find("Confirmation Panel/Positive Button").SendMessage("OnClick");
				Assert.True(world.Pump(() => notice.text == "カードの売却が完了しました。"));
				// The two sale prices add up to 110: 20,000 becomes 20,110. The server's stored
				// medal count is checked too.
				Assert.Equal("20,110", medal.text);
				Assert.Equal(20110, (long)world.Server.State.User(1001)["medal"]);
				Assert.False(context.UserCardDictionary.ContainsKey(5004) || context.UserCardDictionary.ContainsKey(5006));
				// The grid is rebuilt after the answer: seven held cards minus two sold leave five
				// buttons.
				Assert.True(world.Pump(() => GameObject.Find("Card Grid").transform.childCount == 5));
			}
		}
		[Fact]
		public void ClosingTheSaleConfirmationLetsExcludeAllClearThePicks()
		{
			using (var world = new EngineWorld(true))
			{
				Cards(world);
				Header(world);
				CardApplicationController.Instance.InitializeCardChara();
				Confirmation();
				// The close button is added under the panel Confirmation built, so it dismisses
				// the sale confirmation without selling.
				Child(GameObject.Find("Confirmation Panel"), "Close Button").AddComponent<Sugoroku.Card.Widget.Confirmation.CloseButton>();
				ListScene(world);
				Tap(CardButtonOf(5004));
				GameObject.Find("Execute Button").SendMessage("OnClick");
				GameObject.Find("Confirmation Panel/Close Button").SendMessage("OnClick");
				// Exclude All works again once the confirmation is closed, and it empties the
				// whole selection.
				GameObject.Find("Exclude All Button").SendMessage("OnClick");
				Assert.Equal(0, CardListController.Instance.GetSelectionCardCount());
			}
		}

		[Fact]
		public void TheBackButtonLockedBySaleConfirmationKeepsTheListUntilTheSaleIsDone()
		{
			using (var world = new EngineWorld(true))
			{
				CardApplicationContext context = Cards(world);
				Header(world);
				CardApplicationController.Instance.InitializeCardChara();
				UILabel notice = Confirmation();
				ListScene(world);
				Child(GameObject.Find("UI Root"), "Having Panel/Current Label").AddComponent<UILabel>().gameObject.AddComponent<CurrentHavingLabel>();
				GameObject.Find("Selection Panel/Current Label").AddComponent<CurrentSelectionLabel>();
				GameObject.Find("Sum1 Panel/Value Label").AddComponent<Sum1ValueLabel>();
				GameObject.Find("Sum2 Panel/Value Label").AddComponent<Sum2ValueLabel>();
				// The current scene is noted so the test can show that the back tap caused no
				// scene change.
				string scene = Application.loadedLevelName;
				Tap(CardButtonOf(5004));
				GameObject.Find("Execute Button").SendMessage("OnClick");
				GameObject.Find("Confirmation Panel/Positive Button").SendMessage("OnClick");
				// the back button, tapped while the sale is sent
				GameObject.Find("Back Button").SendMessage("OnClick");
				Assert.True(world.Pump(() => notice.text == "カードの売却が完了しました。"));
				// The condition never holds and its result is ignored, so Pump just runs frames,
				// giving a late back navigation the chance to show before the scene is compared.
				world.Pump(() => false, 1);
				Assert.Equal(scene, Application.loadedLevelName);
				// The sale still completes, so the locked back button neither cancels it nor
				// leaves the list.
				Assert.False(context.UserCardDictionary.ContainsKey(5004));
			}
		}
		/// <summary>The footer's Quest button, as the kept footer holds it.</summary>
		static UIButton Footer()
		{
			var footer = new GameObject("MainFooter");
			// The footer is marked to outlive scene loads, so its Quest button still works after
			// the formation scene replaces the list.
			Object.DontDestroyOnLoad(footer); // kept under the UI Root's UnDestroyObjects
			var quest = Child(Child(footer, "Base"), "Quest").AddComponent<UIButton>();
			FooterConfig config = footer.AddComponent<FooterConfig>();
			// The Quest button's onClick calls FooterConfig.FooterClick, which is the path that
			// leaves the formation.
			quest.onClick.Add(new EventDelegate(config, "FooterClick"));
			return quest;
		}

		[Fact]
		public void ASwappedInCardIsSavedWhenTheFooterLeavesTheFormation()
		{
			using (var world = new EngineWorld(true))
			{
				CardApplicationContext context = Cards(world);
				Header(world);
				// The image archives are written before formation starts, because the formation
				// panels draw character images.
				CardImages();
				CardApplicationController.Instance.InitializeCardFormation();
				UIButton quest = Footer();
				// the roulette's fourth position (empty), the list's Allen Lv1, then "入れ替える"
				Child(new GameObject("BaseRoulette1"), "RouletteParts/RouletteCardColliders/Colliders/Position4").AddComponent<Sugoroku.Card.Formation.Widget.RouletteCardCollider>().SendMessage("OnClick");
				Assert.True(world.Pump(() => Arrived("card_list")));
				Confirmation();
				var formation = new GameObject("Formation Panel", typeof(UIPanel));
				foreach (string side in new[] { "Before Panel", "After Panel" })
				{
					foreach (string panel in new[] { "", "/Cost Panel" }) Child(formation, side + panel).AddComponent<UIPanel>();
					// Before and After panels each get name, HP, attack and cost labels and a
					// character sprite, which the swap confirmation fills from the old and new
					// cards.
					foreach (string label in new[] { "Name Label", "Hp Label", "Attack Label", "Cost Panel/Current Label", "Cost Panel/Max Label" }) Child(formation, side + "/" + label).AddComponent<UILabel>();
					Child(formation, side + "/Character 2D Sprite").AddComponent<UI2DSprite>();
				}
				Child(formation, "Caption Panel").AddComponent<UIPanel>();
				ListScene(world);
				Tap(CardButtonOf(5004));
				// The Before side shows the empty position's placeholder text, because position 4
				// held no card.
				Assert.Equal("未設定", GameObject.Find("Before Panel/Name Label").GetComponent<UILabel>().text);
				GameObject.Find("Confirmation Panel/Positive Button").SendMessage("OnClick");
				// The positive button takes the swap back to the formation scene; nothing is saved
				// yet.
				Assert.True(world.Pump(() => Arrived("card_formation")));
				quest.SendMessage("OnClick");
				// Leaving through the footer's Quest button is what saves the deck, and the main
				// scene loads.
				Assert.True(world.Pump(() => Application.loadedLevelName == "main"));
				// The server's deck 1 now holds 5004 in position 4; positions 5 and 6 stay 0,
				// meaning empty.
				Assert.Equal(new long[] { 5001, 5002, 5003, 5004, 0, 0 }, world.Server.State.User(1001)["decks"]["1"].AsArray().Select(x => (long)x).ToArray());
				Assert.Equal(5004u, context.DeckDictionary[1].Position4);
				// The card service is OUT once the footer has left the card screens.
				Assert.Equal(CardServices.OUT, CardApplicationController.Instance.CurrentCardService);
			}
		}

		[Fact]
		public void TheCardBookReceivesTheAlbumAndFillsTheSortLists()
		{
			using (var world = new EngineWorld(true))
			{
				Cards(world);
				new GameObject("CardBookApiBroker").AddComponent<CardBookApiBroker>();
				var root = new GameObject("UI Root");
				var sort = Child(root, "Sort");
				UIPopupList type = Child(sort, "Type").AddComponent<UIPopupList>();
				Child(sort, "Order").AddComponent<UIPopupList>();
				var manager = new GameObject("CardBookManager").AddComponent<Sugoroku.Card.Book.CardBookManager>();
				// One frame runs the manager's Start, which fills the type popup's items and
				// starts the album request.
				Engine.RunFrame();
				Assert.Equal(new[] { "ID", "レアリティ", "属性", "入手順" }, type.items);
				// the grid's items are a prefab (not shipped): the scene stops there, after the album
				var album = manager.GetComponent<Sugoroku.Card.Book.AlbumGetStrategy>();
				// albumList stays null until the album answer arrives, so non-null marks the end
				// of the request.
				Assert.True(world.Pump(() => album.albumList != null));
				// The album holds 6 entries, keyed by card id as the next line's lookup shows.
				Assert.Equal(6, album.albumList.Count);
				Assert.Equal(new System.DateTime(2024, 4, 3, 9, 0, 0), album.albumList[104].getDate);
			}
		}
		[Fact]
		public void TheCardBookByAcquisitionNewestFirstPutsTheCardsNotYetHeldLast()
		{
			using (var world = new EngineWorld(true))
			{
				CardApplicationContext context = Cards(world);
				new GameObject("CardBookApiBroker").AddComponent<CardBookApiBroker>();
				var root = new GameObject("UI Root");
				var sort = Child(root, "Sort");
				Child(sort, "Type").AddComponent<UIPopupList>();
				Child(sort, "Order").AddComponent<UIPopupList>();
				Child(root, "CardCount/Count").AddComponent<UILabel>();
				var grid = Child(root, "CardScrollView/Grid").AddComponent<Sugoroku.Card.Book.Widget.CardBookGrid>();
				var manager = new GameObject("CardBookManager").AddComponent<Sugoroku.Card.Book.CardBookManager>();
				Engine.RunFrame();
				var album = manager.GetComponent<Sugoroku.Card.Book.AlbumGetStrategy>();
				Assert.True(world.Pump(() => album.albumList != null));
				// the first build (ID, ascending) stops at the items' prefab: the items as it names them
				foreach (int cardId in context.MasterCardDictionary.Keys) Child(grid.gameObject, "CardBookItem" + cardId);
				// "入手順", "降順", as OnSortChange passes them
				grid.createList(context.MasterCardDictionary, album.albumList, "入手順", "降順");
				// Reading order: top to bottom (larger y first, hence the negation), then left to
				// right; each item's id comes from its name after the prefix.
				int[] shown = grid.transform.Cast<Transform>().OrderBy(t => -t.localPosition.y).ThenBy(t => t.localPosition.x).Select(t => int.Parse(t.name.Substring("CardBookItem".Length))).ToArray();
				int held = album.albumList.Count;
				// There are more master cards than album entries, so some shown cards are not held
				// yet.
				Assert.True(held < shown.Length);
				// All held cards come first, so every unheld card is placed after them.
				Assert.All(shown.Take(held), id => Assert.True(album.albumList.ContainsKey(id)));
				System.DateTime[] dates = shown.Take(held).Select(id => album.albumList[id].getDate).ToArray();
				// The held cards' acquisition dates run newest first.
				Assert.Equal(dates.OrderByDescending(d => d), dates);
			}
		}
		/// <summary>The image stores the game downloads (bin/Card): the thumbnail store and the 14
		/// character stores (30 cards each), every entry a 2x2 PNG header.</summary>
		static void CardImages()
		{
			string dir = Path.Combine(Application.persistentDataPath, "bin", "Card");
			Directory.CreateDirectory(dir);
			// One thumbnail archive with 400 entries.
			Archive(Path.Combine(dir, "Thumb00000.bin"), 400);
			// Then 14 character archives of 30 entries each, named with a five-digit zero-padded
			// index, such as Chara00003.bin.
			for (int i = 0; i < 14; i++) Archive(Path.Combine(dir, "Chara" + i.ToString("00000") + ".bin"), 30);
		}

		static void Archive(string path, int entries)
		{
			using (var w = new BinaryWriter(File.Create(path)))
			{
				// The header: four zero bytes, then the ints 20, the index's byte length (8 per
				// entry, two 4-byte ints), 24 and the entry count.
				w.Write(new byte[4]); w.Write(20); w.Write(entries * 8); w.Write(24); w.Write(entries);
				// Each index entry is the pair 0 and 24; the 24 equals the length of the single
				// block written last.
				for (int i = 0; i < entries; i++) { w.Write(0); w.Write(24); }
				w.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 2, 0, 0, 0, 2 });
			}
		}

		[Fact]
		public void EvolvingAllenWithTheCrystalMakesTheSwordmasterAndOpensTheMagicScene()
		{
			using (var world = new EngineWorld(true))
			{
				CardApplicationContext context = Cards(world);
				UILabel medal = Header(world);
				CardImages();
				new GameObject("CardBookApiBroker").AddComponent<CardBookApiBroker>();
				// Evolution mode is chosen and one frame lets its context start before the test
				// fills it.
				CardApplicationController.Instance.InitializeCardEvolution();
				Engine.RunFrame();
				// the chosen base card (Allen Lv1) and its row's material, the crystal held
				CardEvolutionContext evolution = context.GetComponent<CardEvolutionContext>();
				// The base card and its materials are set straight into the context: material 201
				// needs one card, and crystal 5005 is the one held.
				evolution.BaseCard = context.UserCardDictionary[5004];
				evolution.NecessaryMaterialCardDictionary[201] = 1;
				evolution.HavingMaterialCardDictionary[201] = new List<Sugoroku.Api.Db.User.UserCardTableEntity> { context.UserCardDictionary[5005] };
				// the evolution confirmation's widgets
				var medalPanel = new GameObject("Necessary Medal Panel");
				Child(medalPanel, "Caption Label");
				UILabel necessary = Child(medalPanel, "Value Label").AddComponent<UILabel>();
				necessary.gameObject.AddComponent<NecessaryMedalLabel>();
				UI2DSprite evolved = new GameObject("Evolution Card 2D Sprite").AddComponent<UI2DSprite>();
				evolved.gameObject.AddComponent<EvolutionCard2DSprite>();
				// Five material slots are built, but only the first gets a MaterialCard, matching
				// the single material this evolution needs.
				for (int i = 1; i <= 5; i++)
				{
					var slot = new GameObject("Material Card Panel" + i);
					Child(slot, "Having Panel").AddComponent<UIPanel>();
					Child(slot, "Card 2D Sprite").AddComponent<EvolutionMaterialCardPanel>();
				}
				MaterialCard first = GameObject.Find("Material Card Panel1").AddComponent<MaterialCard>();
				first.CardSprite = GameObject.Find("Material Card Panel1/Card 2D Sprite").AddComponent<UI2DSprite>();
				first.NecessaryLabel = Child(first.gameObject, "Necessary Label").AddComponent<UILabel>();
				first.CurrentLabel = Child(first.gameObject, "Current Label").AddComponent<UILabel>();
				new GameObject("Material Part Panel").AddComponent<MaterialPartPanel>();
				var positive = new GameObject("Positive Button", typeof(UIButton)).AddComponent<Sugoroku.Card.Evolution.Widget.PositiveButton>();
				// One frame lets the widgets start and draw from the context set above.
				Engine.RunFrame();
				// The evolution costs 50 medals, and the one crystal held meets the one needed, so
				// the positive button is enabled.
				Assert.Equal("50", necessary.text);
				Assert.Equal("1", first.CurrentLabel.text);
				Assert.True(positive.GetComponent<UIButton>().isEnabled);
				// the Swordmaster (111) is not in the album yet: a silhouette
				Assert.True(world.Pump(() => evolved.sprite2D != null));
				Assert.Equal(Color.black, evolved.color);

				positive.SendMessage("OnClick");
				Assert.True(world.Pump(() => Application.loadedLevelName == "card_magic"));
				// After the click, both the client's evolved card and the server's copy of 5004
				// carry card id 111.
				Assert.Equal(111, evolution.UserEvolutionCard.CardId);
				Assert.Equal(111, (long)ServerCard(world, 5004)["card_id"]);
				Assert.False(context.UserCardDictionary.ContainsKey(5005));
				// The crystal is consumed, and 20,000 minus the 50 shown leaves 19,950.
				Assert.Equal("19,950", medal.text);
			}
		}
		[Fact]
		public void TappingADeckThumbnailShowsTheCardsDetail()
		{
			using (var world = new EngineWorld(true))
			{
				CardApplicationContext context = Cards(world);
				// Only the panel is registered and given its three labels; no scene is loaded for
				// this test.
				var panel = DetailPanel(new GameObject("UI Root"));
				UILabel name = Child(panel.gameObject, "Name Label").AddComponent<UILabel>();
				name.gameObject.AddComponent<Sugoroku.Card.Detail.Widget.NameLabel>();
				UILabel level = Child(panel.gameObject, "Current Level Label").AddComponent<UILabel>();
				level.gameObject.AddComponent<Sugoroku.Card.Detail.Widget.CurrentLevelLabel>();
				UILabel max = Child(panel.gameObject, "Max Level Label").AddComponent<UILabel>();
				max.gameObject.AddComponent<Sugoroku.Card.Detail.Widget.MaxLevelLabel>();

				var thumb = new GameObject("Thumb").AddComponent<ThumbButton>();
				thumb.cardData = context.UserCardDictionary[5001];
				// OnClick is called directly on the thumbnail rather than through a message, and
				// it fills the detail from thumb.cardData.
				thumb.OnClick();
				Assert.Equal("騎士ガレス", name.text);
				Assert.Equal("20", level.text);
				Assert.Equal("40", max.text);
				// Opening the detail also sets the controller's view-button lock.
				Assert.True(CardApplicationController.Instance.isViewButtonLock);
			}
		}
		[Fact]
		public void GrowingPredictsOneAndAHalfTimesTheExpOfTheSameCardOrElementAndTheLevelFromTheSquareCurve()
		{
			using (var world = new EngineWorld(true))
			{
				CardApplicationContext context = Cards(world);
				// The service is built from the master card dictionary alone, so these figures
				// come from master data plus the user cards passed in.
				var service = new CardGrowingService(context.MasterCardDictionary);
				var allen = context.UserCardDictionary[5004];
				// Allen 100 (same card: 150), Gareth 400 (same element: 600), Rina 100 (other element)
				var materials = new List<Sugoroku.Api.Db.User.UserCardTableEntity> { context.UserCardDictionary[5002], context.UserCardDictionary[5001], context.UserCardDictionary[5007] };
				// 150 + 600 + 100 = 850.
				Assert.Equal(850, service.CalculateExpFromCards(allen, materials));
				// bronze: leaving level L takes 100 * L^2 in all, so 850 exp is level 3 (400 <= 850 < 900)
				Assert.Equal(3u, service.CalculateLevelFromCards(allen, materials));
				// Level 3 spans 900 − 400 = 500 exp, the relative amount this returns.
				Assert.Equal(500, service.CalculateRelativeNecessaryExp(allen, 3));
			}
		}

		[Fact]
		public void GrowingACardAtItsMaxLevelShowsTheServersLevelCapMessage()
		{
			using (var world = new EngineWorld(true))
			{
				CardApplicationContext context = Cards(world);
				// Only the server's record is raised; the client's cached card keeps its loaded
				// level, so the client sends the growth and the server refuses it.
				ServerCard(world, 5003)["level"] = 30; // Mio, silver: level 30 is the cap
				UILabel notice = Confirmation();
				var buttons = new GameObject("Button Panel");
				Child(buttons, "Negative Button").AddComponent<Sugoroku.Card.Growing.Widget.NegativeButton>();
				new GameObject("UI Root");
				// Grow sends the request without waiting, and the refusal arrives as the notice
				// text.
				CardGrowingContext growing = Grow(world, context, 5003, 5004);
				Assert.True(world.Pump(() => notice.text == "レベルの上限に達しています。"));
				// The confirmation's caption is set as well.
				Assert.Equal("強化合成確認", GameObject.Find("Confirmation Panel/Caption Label").GetComponent<UILabel>().text);
				// The material is kept because the growth was refused.
				Assert.True(context.UserCardDictionary.ContainsKey(5004));
			}
		}

		[Fact]
		public void AFormationWithTheHelpersSlotEmptyAndTheRestFilledIsSaved()
		{
			using (var world = new EngineWorld(true))
			{
				Cards(world);
				CardApplicationController.Instance.InitializeCardFormation();
				UIButton quest = Footer();
				var formation = Sugoroku.Card.Formation.CardFormationContext.Instance;
				// Position 1 is 0, meaning empty, and positions 2 to 6 are filled; the list is
				// 0-based while positions count from 1.
				uint[] members = { 0, 5002, 5003, 5004, 5005, 5006 };
				for (int i = 0; i < 6; i++) Sugoroku.Card.Formation.CardFormationService.SetUniqueCardId(formation.GetMainDeck(), i + 1, members[i]);
				// IsExistOutputPosition is false with these members, and the test checks that the
				// deck is saved anyway.
				Assert.False(formation.IsExistOutputPosition());
				Engine.RunFrame();
				quest.SendMessage("OnClick");
				Assert.True(world.Pump(() => Application.loadedLevelName == "main"));
				// The server stores the deck exactly as set, with position 1 still 0.
				Assert.Equal(new long[] { 0, 5002, 5003, 5004, 5005, 5006 }, world.Server.State.User(1001)["decks"]["1"].AsArray().Select(x => (long)x).ToArray());
			}
		}
		[Fact]
		public void TheGrowingEffectPlaysOnceTheWallIsInAndEndsOnTheLevelGain()
		{
			using (var world = new EngineWorld(true))
			{
				CardApplicationContext context = Cards(world);
				Header(world);
				CardImages();
				Grow(world, context, 5002, 5004);
				Assert.True(world.Pump(() => Application.loadedLevelName == "card_absorption"));
				// A kept-objects holder exists before the manager starts, and the next assertion
				// shows that it is already inactive at that point.
				var kept = new GameObject("UnDestroyObjects");
				new GameObject("Growing Manager").AddComponent<GrowingManager>();
				Assert.False(kept.activeSelf);
				// One frame lets the manager create the wall and the growing effect before both
				// are looked up by type.
				Engine.RunFrame();
				Growing3DEffect wall = Object.FindObjectOfType<Growing3DEffect>();
				GrowingEffect effect = Object.FindObjectOfType<GrowingEffect>();
				// The effect waits in its idle phase until the wall reports wall_in.
				Assert.Equal("idol", effect.GetPhase());
				Assert.True(world.Pump(() => wall.GetPhase() == "wall_in"));
				Engine.RunFrame();
				// One frame after wall_in, the effect has left its idle phase.
				Assert.NotEqual("idol", effect.GetPhase());
				// It then runs to its end phase, at which point the level label shows the gain
				// from 10 to 11.
				Assert.True(world.Pump(() => effect.GetPhase() == "end"));
				Assert.Equal("Lv10 → Lv11", effect.transform.Find("Level Label").GetComponent<UILabel>().text);
				// The effect was not skipped; it played through.
				Assert.False(effect.IsSkip);
				// the scene goes on with a touch, which the engine stand-in has no device for
				Assert.False(kept.activeSelf);
			}
		}
	}
}
