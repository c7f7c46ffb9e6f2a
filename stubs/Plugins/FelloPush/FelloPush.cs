// Stand-in for the FelloPush push-notification component. No push service is reachable here, so
// the device never receives a token.
using UnityEngine;

public class FelloPush : MonoBehaviour
{
	public string GetDeviceToken() { return null; }
}
