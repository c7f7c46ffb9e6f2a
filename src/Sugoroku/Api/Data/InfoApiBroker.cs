using System.Collections;
using MiniJSON;
using UnityEngine;

namespace Sugoroku.Api.Data
{
	/// <summary>
	/// お知らせ: "info/list" holds the notices running now. The home screen fetches them once per
	/// run (not during the first tutorial, right after install) and shows them in the web view popup.
	/// </summary>
	public class InfoApiBroker : ApiBroker
	{
		private const string PATH_LIST = "info/list";
		public const string URL_VIEW = "webview/info/list";

		private static InfoApiBroker instance;
		private static IList infoList;
		private bool connecting;

		public static InfoApiBroker Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GameObject("InfoApiBroker").AddComponent<InfoApiBroker>();
				}
				return instance;
			}
		}

		// まだお知らせを取得していないか (インストール直後のチュートリアル中は取得しない)
		public static bool isNoInfo()
		{
			return infoList == null && !GlobalTutorial.IsTutorial;
		}

		public static void deleteInstance()
		{
			if (instance != null)
			{
				Destroy(instance.gameObject);
				instance = null;
			}
		}

		public void connection()
		{
			connecting = true;
			StartCoroutine(GetJSON(PATH_LIST, RespondList));
		}

		public bool isConnect()
		{
			return connecting;
		}

		private void RespondList(string json)
		{
			infoList = (apiException == null) ? (IList)Json.Deserialize(json) : null;
			if (infoList == null) infoList = new ArrayList();
			connecting = false;
		}

		/// <summary>
		/// Opens the notices once: false when there is none to show (then the caller goes on at
		/// once); else cbMethod on cbTarget is called when the popup closes.
		/// </summary>
		public static bool openInfoWindow(Transform parent, int prio, GameObject cbTarget, string cbMethod)
		{
			if (infoList == null || infoList.Count == 0) return false;
			PopupWebView popup = PopupWebView.createInstance(parent, "お知らせ", prio);
			if (popup == null) return false;
			infoList.Clear();
			popup.callBackClose.set(cbTarget, cbMethod);
			popup.open(getAccessURL(URL_VIEW));
			popup.Fadein();
			return true;
		}
	}
}
