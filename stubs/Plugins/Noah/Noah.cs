// Stand-in for the Noah ad SDK (namespace NoahUnity: Noah, NoahHandlerInterface). The ad service
// is not reachable here: every call is recorded, and the requests that the SDK answers through
// the handler (connect, commit, GUID) are answered "unconnected" to each live handler component.
// No banner, offer wall or Noah ID is ever available.
using System.Collections.Generic;
using UnityEngine;

namespace NoahUnity
{
	/// <summary>The callbacks the SDK sends to the game's handler component; arg is a JSON object.</summary>
	public interface NoahHandlerInterface
	{
		void OnConnect(string arg);
		void OnCommit(string arg);
		void OnGUID(string arg);
	}

	public class Noah
	{
		public enum ResultState { None, Success, Failure, Unconnected, Ok, Cancel, Other }
		public enum BannerSize { BannerFit480x60 }
		public enum BannerEffect { EaseFade }
		public enum Orientation { Horizontal }

		static readonly Noah instance = new Noah();
		public static Noah Instance { get { return instance; } }

		/// <summary>Every call made on the SDK, in order, with its arguments.</summary>
		public readonly List<string> Calls = new List<string>();

		public static ResultState ConvertResultState(int result)
		{
			return System.Enum.IsDefined(typeof(ResultState), result) ? (ResultState)result : ResultState.None;
		}

		void Record(string call) { Calls.Add(call); }

		static void Answer(System.Action<NoahHandlerInterface> callback)
		{
			foreach (Object o in Object.FindObjectsOfType(typeof(NoahHandlerInterface))) callback((NoahHandlerInterface)o);
		}

		static string Unconnected(string extra)
		{
			return "{\"result\":" + (int)ResultState.Unconnected + extra + "}";
		}

		public void SetDebugMode(bool debug) { Record("SetDebugMode " + debug); }
		public string GetVersion() { return "stand-in"; }
		public void Suspend() { Record("Suspend"); }
		public void Resume() { Record("Resume"); }
		public void Close() { Record("Close"); }

		public void Connect(string consumerKey, string secretKey)
		{
			Record("Connect " + consumerKey);
			Answer(h => h.OnConnect(Unconnected("")));
		}

		/// <summary>Connects and commits the ad action; both are answered.</summary>
		public void Connect(string consumerKey, string secretKey, string actionId)
		{
			Record("Connect " + consumerKey + " " + actionId);
			Answer(h => h.OnConnect(Unconnected("")));
			Answer(h => h.OnCommit(Unconnected(",\"action_id\":\"" + actionId + "\"")));
		}

		public void Commit(string actionId)
		{
			Record("Commit " + actionId);
			Answer(h => h.OnCommit(Unconnected(",\"action_id\":\"" + actionId + "\"")));
		}

		public void SetGUID(string guid)
		{
			Record("SetGUID " + guid);
			Answer(h => h.OnGUID(Unconnected("")));
		}

		public string GetNoahID() { return ""; }
		public bool GetOfferFlag() { return false; }
		public void Offer(string userId, Orientation orientation) { Record("Offer " + userId); }
		public void ShowBannerView(BannerSize size, int x, int y) { Record("ShowBannerView " + size); }
		public void SetBannerEffect(BannerEffect effect) { Record("SetBannerEffect " + effect); }
		public void CloseBanner() { Record("CloseBanner"); }
	}
}
