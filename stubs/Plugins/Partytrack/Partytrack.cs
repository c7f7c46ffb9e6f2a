// Stand-in for the Partytrack tracking SDK. The tracking service is not reachable here: each call
// is recorded and nothing is sent. The event ids are the game's events registered with the
// service; their real numbers are not known here, so these are local ones.
using System.Collections.Generic;

public static class Partytrack
{
	public const int EVENT_ID_INPUT_NAME = 1;
	public const int EVENT_ID_TUTORIAL1_CLEAR = 2;
	public const int EVENT_ID_TUTORIAL2_CLEAR = 3;
	public const int EVENT_ID_GACHA_STONE = 4;
	public const int EVENT_ID_BUY_STONE = 5;
	/// <summary>The world-clear event of each world, indexed by the world number.</summary>
	public static readonly WorldEventIds EVENT_ID_CLEAR_WORLD = new WorldEventIds();

	public sealed class WorldEventIds
	{
		public int this[int world] { get { return 100 + world; } }
	}

	/// <summary>Every call made, in order, with its arguments.</summary>
	public static readonly List<string> Calls = new List<string>();

	public static void openDebugInfo() { Calls.Add("openDebugInfo"); }
	public static void start(int appId, string secretKey) { Calls.Add("start " + appId); }
	public static void sendEvent(int eventId) { Calls.Add("sendEvent " + eventId); }

	public static void sendPayment(string itemName, int itemNum, string currency, double price)
	{
		Calls.Add("sendPayment " + itemName + " " + itemNum + " " + currency + " " + price);
	}
}
