using System.Linq;
using System.Text.Json.Nodes;
using Sugoroku.Api.Skill;
using Sugoroku.Card;
using UnityEngine;
using Xunit;

namespace Sugoroku.Tests
{
	/// <summary>Jobs 8 (battle), 9 (leaving a quest and result) and 28 (debug tools), and the battle's
	/// damage, skill and result rules they rest on.</summary>
	public class BattleJobsTests
	{
		static GameObject Named<T>(string name) where T : Component
		{
			var go = new GameObject(name);
			go.AddComponent<T>();
			return go;
		}

		/// <summary>The objects of the btl scene that BtlManager, BtlInit and BtlPlayer look up by name,
		/// then the manager itself.</summary>
		static BtlManager BattleScene(bool warming)
		{
			SaveManager.Attach<SaveManager>("SaveManager");
			Named<BtlEnemy>("Enemy");
			Named<Util>("Util");
			GameObject roulette = Named<RouletteRatio>("BtlRoulette");
			roulette.AddComponent<UIAnchor>();
			var rotate = new GameObject("RotateParent");
			rotate.transform.parent = roulette.transform;
			Named<BoxCollider>("RouletteButton").transform.parent = rotate.transform;
			roulette.AddComponent<BtlRoulette>();
			Named<MapBtlFooter>("MapBtlFooter");
			Named<SpriteRenderer>("EnemyImg");
			Named<BtlBar>("PlayerBar");
			Named<BtlBar>("EnemyBar");
			foreach (string label in new[] { "EnemyHp", "HPNum", "EnemyRound", "EnemyName" }) Named<UILabel>(label);
			Named<UISprite>("BarElement");
			Named<UITexture>("BlackMask");
			foreach (string counter in new[] { "Box", "Card" }) Named<UILabel>("Value").transform.parent = new GameObject(counter).transform;
			var header = new GameObject("BtlHeader");
			for (int i = 1; i <= 6; i++) Named<BtlHeaderAttack>(i.ToString()).transform.parent = header.transform;
			header.AddComponent<BtlHeader>();
			var manager = new GameObject("BtlManager");
			manager.AddComponent<BtlInit>();
			manager.AddComponent<BtlSklManager>();
			Named<BtlPlayer>("Player");
			BtlManager btl = manager.AddComponent<BtlManager>();
			btl.IsWarming = warming;
			return btl;
		}

		// ---- battle ----

		// the start-up data the battle reads: the skill master in the card context, the enemy master
		static void BattleMasters(EngineWorld world)
		{
			world.Server.State.User(1001)["device"] = Sugoroku.Api.ApiBroker.GetDeviceIdentifier();
			GlobalTutorial.IsTutorial = false;
			new GameObject("Card Application Context").AddComponent<CardApplicationContext>();
			Named<SkillApiBroker>("Skill Api Broker").GetComponent<SkillApiBroker>().RequestSkillList(new SkillListStrategy());
			EnemyApiBroker enemies = Named<EnemyApiBroker>("EnemyApiBroker").GetComponent<EnemyApiBroker>();
			Assert.True(world.Pump(() => enemies.IsFinishEnemyList && CardApplicationContext.Instance.SkillDictionary != null));
		}

		[Fact]
		public void TheBattleSetsUpItsEnemiesFromTheServersMaster()
		{
			using (var world = new EngineWorld(true))
			{
				BattleMasters(world);

				// the board hands on a slime and the boss; the battle's first frame sets them up
				BtlInit.SetEnemyID(new[] { 1, 3 });
				BattleScene(true);
				UILabel round = GameObject.Find("EnemyRound").GetComponent<UILabel>();
				Assert.True(world.Pump(() => round.text != null && round.text.StartsWith("Round")));
				Assert.Equal("Round 1/2", round.text);
				SaveManager.BtlData.DataTbl data = SaveManager.Instance.btldata.data;
				Assert.Equal(120, data.EnemyNowHp);
				Assert.Equal("草原の主", data.EnemyParam[1].Name);
				Assert.Equal(2u, data.EnemyParam[1].skill.SkillId);
				// the slime's attack pattern (attack, attack, strong attack, ...) on its attack 30
				Assert.Equal(new[] { 30, 30, 45, 30, 45, 30 }, new[] { 0, 1, 2, 3, 4, 5 }.Select(BtlHeader.Instance.GetParam).ToArray());
			}
		}

		[Fact]
		public void ANewBattleStartsFromItsFirstEnemyAfterABossBattleEndedInALaterRound()
		{
			using (var world = new EngineWorld(true))
			{
				BattleMasters(world);

				// the last battle was won in its second round; the next one meets a slime and the boss
				BtlInit.SetEnemyID(new[] { 1, 3 });
				BattleScene(true);
				SaveManager.Instance.btldata.data.EnemyIndex = 1;
				UILabel round = GameObject.Find("EnemyRound").GetComponent<UILabel>();
				Assert.True(world.Pump(() => round.text != null && round.text.StartsWith("Round")));
				Assert.Equal("Round 1/2", round.text);
				Assert.Equal(120, SaveManager.Instance.btldata.data.EnemyNowHp);
				Assert.Equal(new[] { 30, 30, 45, 30, 45, 30 }, new[] { 0, 1, 2, 3, 4, 5 }.Select(BtlHeader.Instance.GetParam).ToArray());
			}
		}

		[Fact]
		public void AnEnemyWhoseDropLotHoldsNoPrizeDropsNothing()
		{
			using (var world = new EngineWorld())
			{
				BattleScene(false);
				Engine.RunFrame();
				SaveManager.BtlData.DataTbl btl = SaveManager.Instance.btldata.data;
				// the drop roll always passes, but the enemy's lot is empty
				btl.EnemyParam[0] = new SaveManager.BtlData.EnemyUnitParameter { MaxHitPoint = 500, HitPoint = 500, DropPercent = 10000 };
				BtlAttackParticle.CheckEnemyItemDrop(null, 100);
				Assert.Equal(0, btl.box.BoxRed + btl.box.BoxSilver + btl.box.BoxGold + btl.card.CardRed);
			}
		}

		/// <summary>A play of stage 1-1 open on the server, its code in the save data, and the
		/// result broker (kept across scenes, as the game keeps it) with the rank master beside it.</summary>
		static StageResultApiBroker OpenPlay(EngineWorld world)
		{
			JsonObject user = world.Server.State.User(1001);
			user["device"] = Sugoroku.Api.ApiBroker.GetDeviceIdentifier();
			user["instance"] = new JsonObject { ["code"] = "play1", ["world_id"] = 1001, ["stage_id"] = 1, ["deck_id"] = 1, ["helper_id"] = 0 };
			SaveManager.Attach<SaveManager>("SaveManager");
			SaveManager.Instance.sugorokudata.data.InstanceCode = "play1";
			GameObject results = Named<StageResultApiBroker>("StageResultApiBroker");
			results.AddComponent<UserRankApiBroker>();
			Object.DontDestroyOnLoad(results);
			return results.GetComponent<StageResultApiBroker>();
		}

		[Fact]
		public void AContinuePaysAStoneAndRestoresThePartysHp()
		{
			using (var world = new EngineWorld(true))
			{
				OpenPlay(world);
				world.Server.State.User(1001)["stone_free"] = 3;
				BtlManager btl = BattleScene(false);
				Engine.RunFrame();
				SaveManager.Instance.btldata.data.TotalMaxHp = 900;
				SaveManager.Instance.btldata.data.TotalHp = 0;
				btl.StartCoroutine(btl.ResultRequest(StageResultApiBroker.RESULT_STATE.CONTINUE));
				Assert.True(world.Pump(() => SaveManager.Instance.btldata.data.TotalHp == 900));
				Assert.Equal(2L, (long)world.Server.State.User(1001)["stone_free"]);
				Assert.True(SaveManager.Instance.sugorokudata.data.IsBtl);
			}
		}

		[Fact]
		public void TheBattleSimulatorLoadsTheMastersAndOffersTheFirstEnemy()
		{
			using (var world = new EngineWorld(true))
			{
				world.Server.State.User(1001)["device"] = Sugoroku.Api.ApiBroker.GetDeviceIdentifier();
				// the card objects kept from the title on, and the simulator's party and enemy slots
				var important = new GameObject("Card Important Object");
				Named<CardApplicationContext>("Card Application Context").transform.parent = important.transform;
				Named<Sugoroku.Api.Card.CardApiBroker>("Card Api Broker").transform.parent = important.transform;
				var simulator = new GameObject("BattleSimulator");
				foreach (string party in new[] { "PlayerParty", "EnemyParty" })
				{
					var window = new GameObject("SelectWindow");
					window.transform.parent = new GameObject(party).transform;
					window.transform.parent.parent = simulator.transform;
					for (int i = 0; i < (party == "PlayerParty" ? 6 : 2); i++)
					{
						var slot = new GameObject(i.ToString());
						slot.transform.parent = window.transform;
						Named<UIInput>("lblID").transform.parent = slot.transform;
						if (party == "PlayerParty") slot.AddComponent<PartyCardInfo>(); else slot.AddComponent<EnemyCardInfo>();
					}
				}
				simulator.AddComponent<BattleSimulator>();
				Assert.True(world.Pump(() => EnemyCardInfo.getEnemyIds() != null && EnemyCardInfo.getEnemyIds().Length == 2));
				Assert.Equal(new[] { 1, 1 }, EnemyCardInfo.getEnemyIds());
				Assert.NotNull(GameObject.Find("Card Important Object/EnemyApiBroker"));
				Assert.Equal(6, PartyCardInfo.getPartyCardList().Count);
			}
		}

		// ---- the battle's rules ----

		[Fact]
		public void PlayerDamageDependsOnTheSlotsRelation()
		{
			// facing slot: x5; any other relation: x0.2, truncated toward zero
			Assert.Equal(500, BtlCalc.PlayerDamage2Enemy(100, 2, 2));
			Assert.Equal(20, BtlCalc.PlayerDamage2Enemy(100, 0, 3));
			Assert.Equal(1, BtlCalc.PlayerDamage2Enemy(7, 0, 1));
			// slots past the table count as facing
			Assert.Equal(500, BtlCalc.PlayerDamage2Enemy(100, 6, 0));
			Assert.Equal(0, BtlCalc.GetPositionBonus(4));
		}

		[Fact]
		public void PoisonAndHealTakeAPercentOfMaxHpAndClamp()
		{
			var poisoned = new UnitConditionManager();
			poisoned.Add((int)BtlDefine.STATUS.POISON, 2, 0, 10f);
			int hp = 100;
			BtlCalc.ConditionPoisonRun(poisoned, ref hp, 250);
			Assert.Equal(75, hp);
			hp = 20;
			BtlCalc.ConditionPoisonRun(poisoned, ref hp, 250);
			Assert.Equal(0, hp);

			var healing = new UnitConditionManager();
			healing.Add((int)BtlDefine.STATUS.HEAL, 1, 0, 30f);
			hp = 90;
			BtlCalc.ConditionHealRun(healing, ref hp, 100);
			Assert.Equal(100, hp);
			Assert.Equal(0, BtlCalc.ConditionPoisonCalc(healing, 100));

			// a condition ends when its turns run out
			healing.Next();
			Assert.False(healing.IsCond((int)BtlDefine.STATUS.HEAL));
			Assert.Equal(0, BtlCalc.ConditionHealCalc(healing, 100));
		}

		[Fact]
		public void ASkillsDamageFollowsTheElementsThenTheEnemysDefence()
		{
			using (var world = new EngineWorld())
			{
				BattleScene(false);
				Engine.RunFrame();
				SaveManager.BtlData.DataTbl btl = SaveManager.Instance.btldata.data;
				btl.PlayerParam[0] = new SaveManager.BtlData.PlayerUnitParameter { Attack = 1000, skillLevel = 1 };
				var enemy = new SaveManager.BtlData.EnemyUnitParameter { Defence = 100, MaxHitPoint = 5000, HitPoint = 5000 };
				btl.EnemyParam[0] = enemy;
				// a fire attack skill of 100% with a 10% drain (type 12), used by the first member
				SaveManager.Instance.sugorokudata.data.Skill[0] = new SaveManager.SugorokuData.SkillInfo { Type = 12, EffectValue1 = 100, EffectValue2 = 1, EffectValue3 = 10, GraphicId = 1, CharaIdx = 0 };
				BtlPlayer player = GameObject.Find("Player").GetComponent<BtlPlayer>();
				System.Func<byte, int> use = kind =>
				{
					enemy.Kind = kind;
					player.UseSkl = 0;
					player.State.SetState(BtlPlayer.StateEnum.SKILL);
					return player.GetAttackValueRet;
				};
				Assert.Equal(1400, use(3));	// fire on earth: 150%, less 100 defence
				Assert.Equal(140, DamegeSkill.AbsorbDamage);
				Assert.Equal(900, use(5));	// on dark: 100%
				Assert.Equal(400, use(2));	// on water: 50%
				enemy.Defence = 600;
				Assert.Equal(1, use(2));	// never below 1
			}
		}

		[Fact]
		public void AContinueWithoutStonesTakesTheErrorBranch()
		{
			using (var world = new EngineWorld(true))
			{
				StageResultApiBroker results = OpenPlay(world);
				world.Server.State.User(1001)["stone_free"] = 0;
				world.Server.State.User(1001)["stone_paid"] = 0;
				BtlManager btl = BattleScene(false);
				Engine.RunFrame();
				SaveManager.Instance.btldata.data.TotalMaxHp = 900;
				btl.StartCoroutine(btl.ResultRequest(StageResultApiBroker.RESULT_STATE.CONTINUE));
				Assert.True(world.Pump(() => results.isFinish));
				// MapBtlGameOverManager offers the stone shop on this code; the battle goes back to the title
				Assert.Equal(20204L, results.getException().GetErrorCode());
				Assert.True(world.Pump(() => GameObject.Find("PopupRetryMenu") != null));
				Assert.NotEqual(900, SaveManager.Instance.btldata.data.TotalHp);
			}
		}

		// ---- leaving a quest and result ----

		[Fact]
		public void AClearIsBookedAndTheResultsRankBarRanksUpOnTheBoundary()
		{
			using (var world = new EngineWorld(true))
			{
				StageResultApiBroker results = OpenPlay(world);
				world.Server.State.User(1001)["exp"] = 7700;	// rank 12; rank 13 from 7800
				Named<FadeManager>("FadeManager");
				Object.DontDestroyOnLoad(Named<UIRootUndestroy>("UI Root"));
				// the home header, kept from the title on, with the player's status and the rank table
				UserApiBroker user = SceneParts.Header(null).GetComponentInChildren<UserApiBroker>();
				Assert.True(world.Pump(() => results.GetComponent<UserRankApiBroker>().isFinish && !Sugoroku.Api.ApiBroker.IsAnyConnecting));

				BtlManager btl = BattleScene(false);
				Engine.RunFrame();
				SaveManager.Instance.sugorokudata.data.Bonus.Exp = 100;
				btl.StartCoroutine(btl.ResultRequest(StageResultApiBroker.RESULT_STATE.CLEAR));
				Assert.True(world.Pump(() => Application.loadedLevelName == "result"));

				// the result scene: ResultManager.Start makes the result window with its rank bar (a
				// prefab, made here), then puts the clear's status in the header; the window's Start
				// then sets the bar
				var bar = new GameObject("ExpBar");
				UILabel rank = Named<UILabel>("Rank").GetComponent<UILabel>();
				rank.transform.parent = bar.transform;
				ResultExpBar expBar = bar.AddComponent<ResultExpBar>();
				ResultManager manager = Named<ResultManager>("ResultManager").GetComponent<ResultManager>();
				Engine.RunFrame();
				manager.enabled = false;	// its clear effects are prefabs too
				Assert.Equal(13, user.userStatusTableEntity.Rank);
				expBar.SetParam(user.userStatusTableEntity.Rank, SaveManager.Instance.sugorokudata.data.Bonus.Exp);
				Assert.Equal("12", rank.text);
				expBar.PlayCount();
				Assert.True(world.Pump(() => expBar.GetPhase() == ResultExpBar.PHASE_END));
				Assert.Equal("13", rank.text);
			}
		}

		[Fact]
		public void AFirstClearOfAWorldsLastStageOpensTheNextWorldOfItsTypeAndTheHelperBringsItsPoints()
		{
			using (var world = new EngineWorld(true))
			{
				StageResultApiBroker results = OpenPlay(world);
				JsonObject user = world.Server.State.User(1001);
				long points = GameServer.J.L(user, "gacha_point");
				System.Func<long, long, long, int> clear = (worldId, stageId, helperId) =>
				{
					user["instance"] = new JsonObject { ["code"] = "play1", ["world_id"] = worldId, ["stage_id"] = stageId, ["deck_id"] = 1, ["helper_id"] = helperId };
					results.RequestRecoverGet(Sugoroku.Api.ApiBroker.encryptSendData("{\"status\":1,\"instance_code\":\"play1\"}"));
					Assert.True(world.Pump(() => results.isFinish));
					return results.ResultTable.WorldOpen;
				};
				// a friend helps (10 points), then another user (5)
				Assert.Equal(1002, clear(1001, 3, 1002));
				Assert.Equal(0, clear(1001, 3, 1004));
				// the last normal world opens none: the tutorial world is of another type
				Assert.Equal(0, clear(1002, 1, 0));
				Assert.Equal(points + 15, GameServer.J.L(user, "gacha_point"));
			}
		}

		[Fact]
		public void LeavingARetiredQuestClearsThePlayAndGoesHome()
		{
			using (var world = new EngineWorld())
			{
				MainQuestMenu.CategoryId = 0;
				Named<FadeManager>("FadeManager");
				Object.DontDestroyOnLoad(Named<UIRootUndestroy>("UI Root"));
				SaveManager.Attach<SaveManager>("SaveManager");
				SaveManager.Instance.sugorokudata.data.RetireFlg = true;
				SaveManager.Instance.Write(SaveManager.saveFileName);
				Assert.True(SaveManager.IsExistData());
				Named<ExitProceedManager>("ExitProceedManager");
				Assert.True(world.Pump(() => Application.loadedLevelName == "main"));
				Assert.False(SaveManager.IsExistData());
				Assert.Null(GameObject.Find("SaveManager"));
				Assert.True(MainStageApiBroker.fForcedMasterUpdate);
			}
		}

		// ---- debug tools ----

		[Fact]
		public void TheDebugScreenPlaysATypedStoryScript()
		{
			using (var world = new EngineWorld())
			{
				System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/AdvScript");
				System.IO.File.WriteAllText(Application.persistentDataPath + "/AdvScript/C01_W01_S01_00.txt", "");
				Named<FadeManager>("FadeManager");
				// the adv scene holds the object AdvSystem hands the script to
				AdvTestManager player = null;
				System.Action<string> previous = Engine.SceneSetUp;
				Engine.SceneSetUp = name => { if (name == "adv") player = Named<AdvTestManager>("AdvObject").GetComponent<AdvTestManager>(); };
				try
				{
					foreach (string[] field in new[] { new[] { "Adv", "Input", "C01_W01_S01_00.txt" }, new[] { "Adv", "InputLabel", "START" } })
					{
						GameObject row = GameObject.Find(field[0]) ?? new GameObject(field[0]);
						var input = new GameObject(field[1]);
						input.transform.parent = row.transform;
						UILabel label = Named<UILabel>("Label").GetComponent<UILabel>();
						label.transform.parent = input.transform;
						label.text = field[2];
					}
					AdvDebug debug = Named<AdvDebug>("AdvDebug").GetComponent<AdvDebug>();
					UIButton button = Named<UIButton>("AdvButton").GetComponent<UIButton>();
					button.onClick.Add(new EventDelegate(debug, "AdvButtonClick"));
					button.SendMessage("OnClick");
					Assert.False(button.isEnabled);
					Assert.True(world.Pump(() => player != null && player.text != string.Empty));
					Assert.Equal("C01_W01_S01_00.txt", player.text);
					Assert.Equal("adv_wait", player.next);
					Assert.Equal("START", player.jump);
				}
				finally
				{
					Engine.SceneSetUp = previous;
				}
			}
		}
	}
}
