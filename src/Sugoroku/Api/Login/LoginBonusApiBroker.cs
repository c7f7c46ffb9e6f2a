using System.Collections;
using MiniJSON;

namespace Sugoroku.Api.Login
{
	/// <summary>
	/// Broker for the login bonus: "login/check" (today's login and the bonus days due) and
	/// "login/list" (the bonus table). IsFinish is set by the screen once the check is handled
	/// (MainManager.OnLoginBonusCheckReceived), or here when the check fails.
	/// </summary>
	public class LoginBonusApiBroker : ApiBroker
	{
		private const string PATH_CHECK = "login/check";
		private const string PATH_LIST = "login/list";

		private ILoginBonusCheckStrategy checkStrategy;
		private ILoginBonusListStrategy listStrategy;

		public bool IsFinish { get; set; }

		public void RequestLoginBonusCheck(ILoginBonusCheckStrategy strategy)
		{
			checkStrategy = strategy;
			IsFinish = false;
			StartCoroutine(GetJSON(PATH_CHECK, RespondLoginBonusCheck));
		}

		private void RespondLoginBonusCheck(string json)
		{
			if (apiException != null)
			{
				checkStrategy.Fail(apiException);
				IsFinish = true;
				return;
			}
			checkStrategy.Execute((IDictionary)Json.Deserialize(json));
		}

		public void RequestLoginBonusList(ILoginBonusListStrategy strategy)
		{
			listStrategy = strategy;
			StartCoroutine(GetJSON(PATH_LIST, RespondLoginBonusList));
		}

		private void RespondLoginBonusList(string json)
		{
			if (apiException != null)
			{
				listStrategy.Fail(apiException);
				return;
			}
			listStrategy.Execute((IList)Json.Deserialize(json));
		}
	}
}
