using Sugoroku.Api;
using Sugoroku.Api.Auth;
using UnityEngine;
using Xunit;

namespace Sugoroku.Tests
{
	/// <summary>The title and sign-in, and the broker envelope they rest on: AuthApiBroker against
	/// the server stand-in in-process.</summary>
	public class TitleAuthTests
	{
		/// <summary>
		/// Each call makes a new GameObject carrying its own AuthApiBroker, so no broker state is
		/// shared between calls.
		/// </summary>
		static AuthApiBroker Broker()
		{
			return new GameObject("Auth").AddComponent<AuthApiBroker>();
		}

		[Fact]
		public void TheTitleShowsTheSignedInUserIdThenLetsTheLogoBeTapped()
		{
			using (var world = new EngineWorld(true))
			{
				// Binds account 1001 to this machine's device id, so the sign-in request finds
				// that user and the label can expect "1001".
				world.Server.State.User(1001)["device"] = ApiBroker.GetDeviceIdentifier();
				// the title scene's objects: its start component, the logo, the labels
				var title = new GameObject("TitleManager", typeof(AudioSource));
				var row = new GameObject("UserId");
				UILabel userIdLabel = new GameObject("UserIdLabel").AddComponent<UILabel>();
				userIdLabel.transform.parent = row.transform;
				BoxCollider logo = new GameObject("Logo 2D Sprite").AddComponent<BoxCollider>();
				new GameObject("StartLabel").AddComponent<UILabel>();
				TitleManager manager = title.AddComponent<TitleManager>();
				// userIdLabel is non-public, so it is set by reflection; this must happen before
				// the first frame, since the request is sent on that frame.
				typeof(TitleManager).GetField("userIdLabel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(manager, userIdLabel);

				// after the first frame Start has sent the request and shut the logo until the answer
				Engine.RunFrame();
				// Pump's result is asserted true, so each of these waits must see its condition
				// come true; the logo stays shut until the answer arrives.
				Assert.False(logo.enabled);
				Assert.True(world.Pump(() => userIdLabel.text == "1001"));
				Assert.True(row.activeSelf);
				Assert.True(logo.enabled);
			}
		}

		[Fact]
		public void AVersionLabelWithoutAModeDisplayStillLetsTheLogoBeTapped()
		{
			using (var world = new EngineWorld(true))
			{
				world.Server.State.User(1001)["device"] = ApiBroker.GetDeviceIdentifier();
				var title = new GameObject("TitleManager", typeof(AudioSource));
				BoxCollider logo = new GameObject("Logo 2D Sprite").AddComponent<BoxCollider>();
				new GameObject("StartLabel").AddComponent<UILabel>();
				// the version label of a release build: no mode display under it
				UILabel versionLabel = new GameObject("VersionLabel").AddComponent<UILabel>();
				TitleManager manager = title.AddComponent<TitleManager>();
				typeof(TitleManager).GetField("versionLabel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(manager, versionLabel);

				Engine.RunFrame();
				// The label text is already set after one frame, but the logo re-enables only
				// after the server answers, so that check is pumped.
				Assert.Equal("Ver.1.0.0", versionLabel.text);
				Assert.True(world.Pump(() => logo.enabled));
			}
		}

		[Fact]
		public void AnUnknownDeviceStartsTheFirstTutorialBeforeRegistration()
		{
			using (var world = new EngineWorld(true))
			{
				new GameObject("FadeManager").AddComponent<FadeManager>();
				var strategy = new GameObject("Title").AddComponent<SampleGetUidStrategy>();
				// Unlike the title tests, no account is seeded with this device's id, so the
				// sign-in lookup has no user to find.
				Broker().RequestAuthGetUid(strategy, new long[] { ApiException.ERROR_CODE_NO_USER_ID });
				Assert.True(world.Pump(() => Application.loadedLevelName == "inst"));
				// The InstSystem left after the level load carries the tutorial file to download
				// and the scene that follows it.
				InstSystem carrier = Object.FindObjectOfType<InstSystem>();
				Assert.Equal("tutorial_first.txt", carrier.DownLoadFiles);
				Assert.Equal("entry_sample", carrier.nextscene);
				Assert.True(GlobalTutorial.IsTutorial);
			}
		}

		[Fact]
		public void RegistrationGivesTheNewDeviceItsAccountAndStartsTheTutorial()
		{
			using (var world = new EngineWorld(true))
			{
				new GameObject("FadeManager").AddComponent<FadeManager>();
				// The trailing newline is typed in on purpose; the stored name is checked below as
				// "ユウ", so registration drops it.
				new GameObject("Name Label").AddComponent<UILabel>().text = "ユウ\n";
				var code = new GameObject("Code Input");
				code.transform.parent = new GameObject("Notice Panel").transform;
				new GameObject("Code Label").AddComponent<UILabel>().transform.parent = code.transform;
				// SendMessage("OnClick") stands for tapping the entry button.
				new GameObject("EntryButton").AddComponent<EntryButton>().SendMessage("OnClick");

				Assert.True(world.Pump(() => Application.loadedLevelName == "inst"));
				Assert.Equal("tutorial.txt", Object.FindObjectOfType<InstSystem>().DownLoadFiles);
				// a new account of its own, at the status of a new user
				System.Text.Json.Nodes.JsonObject user = world.Server.State.UserByDevice(ApiBroker.GetDeviceIdentifier());
				Assert.Equal(2001, GameServer.J.L(user, "user_id"));
				Assert.Equal("ユウ", (string)user["name"]);
				Assert.Equal(1, GameServer.J.L(user, "tutorial"));
				// The new account holds the device, and seeded user 1001 does not.
				Assert.Null(world.Server.State.User(1001)["device"]);
			}
		}

		[Fact]
		public void AnAppOlderThanTheServersRequiredVersionIsSentToUpdate()
		{
			// Set before EngineWorld is built, and cleared in finally so later tests see no
			// override; tests run one at a time, so no other test sees it meanwhile.
			System.Environment.SetEnvironmentVariable("SUGOROKU_APP_VERSION", "0.9.0");
			try
			{
				using (var world = new EngineWorld(true))
				{
					world.Server.State.User(1001)["device"] = ApiBroker.GetDeviceIdentifier();
					TutoApiBroker tuto = new GameObject("TutoApiBroker").AddComponent<TutoApiBroker>();
					tuto.RequestStatus();
					// The forced-error flag is read only once no broker is still connecting, so
					// the status answer has been handled.
					Assert.True(world.Pump(() => !ApiBroker.IsAnyConnecting));
					Assert.True(AppVersionChecker.isForcedError());
				}
			}
			finally
			{
				System.Environment.SetEnvironmentVariable("SUGOROKU_APP_VERSION", null);
			}
		}

		/// <summary>Takes any broker's answer; Done once one came.</summary>
		sealed class Answer : Sugoroku.Api.Registration.IRegistrationNewUserStrategy, Sugoroku.Api.PresentBox.IPresentListStrategy,
			Sugoroku.Api.Deck.IDeckUpdateStrategy, Sugoroku.Api.Card.ICardSyntheticStrategy
		{
			/// <summary>
			/// Set by whichever callback a broker invokes, success or failure alike.
			/// </summary>
			public bool Done;
			public void Execute(int userId) { Done = true; }
			public void Execute(System.Collections.IDictionary result, string dateFormat) { Done = true; }
			public string Fail(ApiException exception) { Done = true; return null; }
			public void Execute(Sugoroku.Api.Deck.DeckListJSONEntity deckList) { Done = true; }
			public void Execute(Sugoroku.Api.Card.CardSyntheticJSONEntity result) { Done = true; }
			/// <summary>
			/// The deck and card strategies declare a void Fail that clashes with the
			/// string-returning Fail above, so they are implemented explicitly.
			/// </summary>
			void Sugoroku.Api.Deck.IDeckUpdateStrategy.Fail(ApiException exception) { Done = true; }
			void Sugoroku.Api.Card.ICardSyntheticStrategy.Fail(ApiException exception) { Done = true; }
		}

		[Fact]
		public void ANewAccountsTutorialStatusMovesOnWithTheRequestThatEndsEachStep()
		{
			using (var world = new EngineWorld(true))
			{
				var brokers = new GameObject("Brokers");
				// Keeps the brokers alive if a request loads another level mid-test.
				Object.DontDestroyOnLoad(brokers);
				TutoApiBroker tuto = brokers.AddComponent<TutoApiBroker>();
				// send starts one request and returns true if it reports to the Answer, in which
				// case the step waits for Done. The step then waits until nothing is connecting,
				// asks for the tutorial status and returns GlobalTutorial.Progress. Registration,
				// for example, yields 1.
				System.Func<System.Func<Answer, bool>, int> step = send =>
				{
					var answer = new Answer();
					if (send(answer)) Assert.True(world.Pump(() => answer.Done));
					Assert.True(world.Pump(() => !ApiBroker.IsAnyConnecting));
					tuto.RequestStatus();
					Assert.True(world.Pump(() => tuto.IsStatusFinish));
					return GlobalTutorial.Progress;
				};
				Assert.Equal(1, step(a => { brokers.AddComponent<Sugoroku.Api.Registration.RegistrationApiBroker>().RequestRegistrationNewUser(a, "ユウ"); return true; }));
				System.Text.Json.Nodes.JsonObject user = world.Server.State.UserByDevice(ApiBroker.GetDeviceIdentifier());

				// the first tutorial stage (BtlManager's own request), recorded once
				StageResultApiBroker results = brokers.AddComponent<StageResultApiBroker>();
				// Sending the same stage request twice leaves progress at 10, and FirstClear drops
				// from 1 to 0, so the first clear is recorded only once.
				Assert.Equal(10, step(a => { results.RequestTutoRecoverGet(); return false; }));
				Assert.Equal(1, results.ResultTable.FirstClear);
				Assert.Equal(10, step(a => { results.RequestTutoRecoverGet(); return false; }));
				Assert.Equal(0, results.ResultTable.FirstClear);
				// the home's present, then its gacha
				Assert.Equal(20, step(a => { brokers.AddComponent<Sugoroku.Api.PresentBox.PresentBoxApiBroker>().RequestAllPresentReceive(a, true); return true; }));
				// The tutorial gacha result expects these named objects to be in the scene.
				new GameObject("Gacha").AddComponent<UIButton>();
				new GameObject("Card Application Context").AddComponent<Sugoroku.Card.CardApplicationContext>();
				new GameObject("GachaData").AddComponent<GachaData>();
				new GameObject("UI Root").AddComponent<UIRootUndestroy>();
				Assert.Equal(30, step(a => { brokers.AddComponent<GacApiBroker>().TutoRequestResultGet(); return false; }));
				// the formation, then the growing (the growing screen counts 41 and 42 itself)
				var cardApi = brokers.AddComponent<Sugoroku.Api.Card.CardApiBroker>();
				// The unique card ids of the new account's cards; the steps below index cards[0]
				// to cards[2], so the account needs at least three cards.
				uint[] cards = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(world.Server.State.Cards(user), c => (uint)GameServer.J.L(c, "unique_card_id")));
				Assert.Equal(40, step(a => { cardApi.RequestDeckUpdate(a, new Sugoroku.Api.Db.User.DeckTableEntity { DeckId = 1, Position2 = cards[0], Position5 = cards[1] }); return true; }));
				Assert.Equal(50, step(a => { cardApi.RequestCardSynthetic(a, cards[0], new[] { cards[2] }); return true; }));
				// the tutorial quest's clear ends the tutorial
				user["instance"] = new System.Text.Json.Nodes.JsonObject { ["code"] = "tutorial-quest", ["world_id"] = 9001, ["stage_id"] = 2, ["deck_id"] = 1 };
				Assert.Equal(100, step(a => { results.RequestRecoverGet(ApiBroker.encryptSendData("{\"status\":1,\"instance_code\":\"tutorial-quest\",\"exp\":0}")); return false; }));
			}
		}
	}
}
