// The scene-set-up hook of the start (scenes are not written): for each scene name the game loads,
// only the object holding that scene's own start component(s), plus the few named objects that
// its start path looks up by name. A scene that needs more stops where the engine would.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Player
{
	public static class Scenes
	{
		public const string Title = "title_sample";

		/// <summary>The scenes in build order (the first is the title, loaded by LoadLevel(0)).</summary>
		public static readonly string[] Names =
		{
			Title, "entry_sample", "AppInit", "inst", "adv", "main", "main_nml_stage", "main_nml_member",
			"main_nml_deck", "EnterProceed", "Map", "btl", "ExitProceed", "result", "gacha", "GacAnim",
			"card_list", "card_growing", "card_formation", "card_improvement", "card_absorption",
			"friend_menu", "friend_list", "friend_detail", "friend_invite", "friend_acceptation",
			"invite_code_input", "mail_send", "mail_receive", "PresentBox", "etc_menu", "shop_menu",
			"shop_stone", "event_menu", "event_ranking", "adv_debug",
		};

		/// <summary>Each scene's start object: its name (the one the game looks it up by) and its start
		/// components (by class name).</summary>
		static readonly Dictionary<string, string[]> starts = new Dictionary<string, string[]>
		{
			{ Title, new[] { "TitleManager", "TitleManager", "AudioSource" } },
			{ "entry_sample", new[] { "EntryButton", "EntryButton", "BoxCollider" } },
			{ "AppInit", new[] { "DataLoad", "DataLoad" } },
			{ "inst", new[] { "InstManager", "InstManager", "InstTile" } },
			{ "adv", new[] { "AdvObject", "UIWidget", "AdvEngine", "AdvTestManager" } },
			{ "main", new[] { "MainManager", "MainManager" } },
			{ "main_nml_stage", new[] { "StageManager", "StageManager" } },
			{ "main_nml_member", new[] { "MemberManager", "MemberManager" } },
			{ "main_nml_deck", new[] { "MainDeckManager", "MainDeckManager" } },
			{ "EnterProceed", new[] { "EnterProceedManager", "EnterProceedManager" } },
			{ "Map", new[] { "MapGameControll", "MapGameControll" } },
			{ "btl", new[] { "BtlManager", "BtlManager", "BtlInit" } },
			{ "ExitProceed", new[] { "ExitProceedManager", "ExitProceedManager" } },
			{ "result", new[] { "ResultManager", "ResultManager" } },
			{ "gacha", new[] { "TabList", "GacMenuManager" } },
			{ "GacAnim", new[] { "GacResultManager", "GacResultManager" } },
			{ "card_list", new[] { "Card List Controller", "CardListController" } },
			{ "card_growing", new[] { "Card Application Controller", "CardApplicationController", "CardGrowingController" } },
			{ "card_absorption", new[] { "Card Absorption Animation", "CardAbsorptionAnimation", "GrowingManager" } },
			{ "card_formation", new[] { "Roulett Container", "RouletteContainer" } },
			{ "card_improvement", new[] { "CardImprovementManager", "CardImprovementManager" } },
			{ "friend_menu", new[] { "FriendMenuManager", "FriendMenuManager" } },
			{ "mail_receive", new[] { "MailListManager", "MailListManager" } },
			{ "PresentBox", new[] { "PresentBoxManager", "PresentBoxManager" } },
			{ "shop_menu", new[] { "Menu", "ShopMainMenu" } },
			{ "shop_stone", new[] { "Stone Grid", "UIGrid", "StoneGrid" } },
			{ "event_menu", new[] { "EventMenuManager", "EventMenuManager" } },
			{ "event_ranking", new[] { "EventRankingManager", "EventRankingManager" } },
			{ "adv_debug", new[] { "AdvDebug", "AdvDebug" } },
		};

		public static void SetUp(string scene)
		{
			if (scene == Title) Persistent();

			string[] start;
			if (!starts.TryGetValue(scene, out start))
			{
				Console.WriteLine("[player] scene " + scene + " has no start object here");
				return;
			}
			var go = new GameObject(start[0]);
			if (scene == "adv") AdvObjects(go);
			foreach (string component in Components(start))
			{
				Component c = Add(go, component);
				if (c != null && scene == Title && component == "TitleManager") Link(c, "userIdLabel", TitleUserIdLabel());
			}
			if (scene == Title) TitleObjects(go);
			if (scene == "inst") InstObjects();
			if (scene == "entry_sample") EntryObjects();
			// the menus their starts look up: StageManager's stage list, StoneGrid's controller
			if (scene == "main_nml_stage") Add(new GameObject("StageMenu"), "StageQuestMenu");
			if (scene == "shop_stone") Add(new GameObject("Shop Stone Controller"), "ShopStoneController");
		}

		/// <summary>The loading tile's named parts that InstTile looks up.</summary>
		static void InstObjects()
		{
			new GameObject("InstTile").AddComponent<UISprite>();
			new GameObject("InstWorld").AddComponent<UILabel>();
			new GameObject("InstStage").AddComponent<UILabel>();
		}

		/// <summary>The story window's widgets that AdvEngine looks up by name, made before it starts.</summary>
		static void AdvObjects(GameObject adv)
		{
			foreach (string name in new[] { "AdvWindow", "NameWindow", "AdvSkipBtn" }) Child(adv, name).AddComponent<UI2DSprite>();
			foreach (string name in new[] { "AdvText", "Name", "AdvNext" }) Child(adv, name).AddComponent<UILabel>();
			Add(GameObject.Find("AdvNext"), "AdvVisible");
			Child(adv, "FadeEffect").AddComponent<UITexture>();
			Child(adv, "AdvGrid").AddComponent<UIGrid>();
		}

		static GameObject Child(GameObject parent, string name)
		{
			var go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go;
		}

		/// <summary>The registration's name field and the invite code label that EntryButton reads.</summary>
		static void EntryObjects()
		{
			var name = new GameObject("Name Label");
			name.AddComponent<UILabel>();
			name.AddComponent<UIInput>();
			Child(Child(new GameObject("Notice Panel"), "Code Input"), "Code Label").AddComponent<UILabel>();
		}

		static IEnumerable<string> Components(string[] start)
		{
			for (int i = 1; i < start.Length; i++) yield return start[i];
		}

		static Component Add(GameObject go, string className)
		{
			Component c = go.AddComponent(className);
			if (c == null) Console.WriteLine("[player] " + className + " is not in the build: " + go.name + " goes without it");
			return c;
		}

		/// <summary>The objects the game keeps across scenes, made once at the first title.</summary>
		static void Persistent()
		{
			if (GameObject.Find("FadeManager") != null) return;
			Add(new GameObject("FadeManager"), "FadeManager");
			Add(new GameObject("Util"), "Util");
		}

		/// <summary>The title's named objects: the logo the player taps, the start label, the tutorial broker.</summary>
		static void TitleObjects(GameObject titleManager)
		{
			var logo = new GameObject("Logo 2D Sprite");
			logo.AddComponent<BoxCollider>();
			var message = logo.AddComponent<UIButtonMessage>();
			message.target = titleManager;
			message.functionName = "OnTouchScreen";
			new GameObject("StartLabel").AddComponent<UILabel>();
			// looked up by name when the tap starts the sign-in (SampleGetUidStrategy)
			Add(new GameObject("TutoApiBroker"), "TutoApiBroker");
		}

		static UILabel TitleUserIdLabel()
		{
			return Child(new GameObject("UserId"), "UserIdLabel").AddComponent<UILabel>();
		}

		/// <summary>Sets a serialized field, as the scene file would.</summary>
		static void Link(Component c, string field, object value)
		{
			FieldInfo f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null) f.SetValue(c, value);
		}
	}
}
