using Sugoroku.Api;
using Sugoroku.Api.Auth;
using UnityEngine;
using Xunit;

namespace Sugoroku.Tests
{
	/// <summary>Job 1 (title and sign-in) and the broker envelope it rests on: AuthApiBroker against
	/// the server stand-in in-process.</summary>
	public class TitleAuthTests
	{
		static AuthApiBroker Broker()
		{
			return new GameObject("Auth").AddComponent<AuthApiBroker>();
		}

		[Fact]
		public void TheTitleShowsTheSignedInUserIdThenLetsTheLogoBeTapped()
		{
			using (var world = new EngineWorld(true))
			{
				world.Server.State.User(1001)["device"] = ApiBroker.GetDeviceIdentifier();
				// the title scene's objects: its start component, the logo, the labels
				var title = new GameObject("TitleManager", typeof(AudioSource));
				var row = new GameObject("UserId");
				UILabel userIdLabel = new GameObject("UserIdLabel").AddComponent<UILabel>();
				userIdLabel.transform.parent = row.transform;
				BoxCollider logo = new GameObject("Logo 2D Sprite").AddComponent<BoxCollider>();
				new GameObject("StartLabel").AddComponent<UILabel>();
				TitleManager manager = title.AddComponent<TitleManager>();
				typeof(TitleManager).GetField("userIdLabel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(manager, userIdLabel);

				// after the first frame Start has sent the request and shut the logo until the answer
				Engine.RunFrame();
				Assert.False(logo.enabled);
				Assert.True(world.Pump(() => userIdLabel.text == "1001"));
				Assert.True(row.activeSelf);
				Assert.True(logo.enabled);
			}
		}

		[Fact]
		public void AuthGetsTheUserIdOfThisDevice()
		{
			using (var world = new EngineWorld(true))
			{
				world.Server.State.User(1001)["device"] = ApiBroker.GetDeviceIdentifier();
				CheckAuth.Instance.SimpleRequest(Broker());
				Assert.True(world.Pump(() => CheckAuth.Instance.IsFinish));
				Assert.Equal(1001, CheckAuth.Instance.UserId);
			}
		}

		[Fact]
		public void AnUnknownDeviceStartsTheFirstTutorialBeforeRegistration()
		{
			using (var world = new EngineWorld(true))
			{
				new GameObject("FadeManager").AddComponent<FadeManager>();
				var strategy = new GameObject("Title").AddComponent<SampleGetUidStrategy>();
				Broker().RequestAuthGetUid(strategy, new long[] { ApiException.ERROR_CODE_NO_USER_ID });
				Assert.True(world.Pump(() => Application.loadedLevelName == "inst"));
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
				new GameObject("Name Label").AddComponent<UILabel>().text = "ユウ\n";
				var code = new GameObject("Code Input");
				code.transform.parent = new GameObject("Notice Panel").transform;
				new GameObject("Code Label").AddComponent<UILabel>().transform.parent = code.transform;
				new GameObject("EntryButton").AddComponent<EntryButton>().SendMessage("OnClick");

				Assert.True(world.Pump(() => Application.loadedLevelName == "inst"));
				Assert.Equal("tutorial.txt", Object.FindObjectOfType<InstSystem>().DownLoadFiles);
				Assert.Equal("ユウ", (string)world.Server.State.User(1001)["name"]);
				Assert.Equal(ApiBroker.GetDeviceIdentifier(), (string)world.Server.State.User(1001)["device"]);
			}
		}
	}
}
