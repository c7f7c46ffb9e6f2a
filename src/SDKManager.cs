using UnityEngine;

/// <summary>
/// Singleton to manage our SDK
/// </summary>
public class SDKManager : SingletonMonoBehaviour<SDKManager>
{
	// Partytrack
	private const int PARTYTRACK_APP_ID = 0;
	private const string PARTYTRACK_SECRET_KEY = "YOUR_PARTYTRACK_SECRET_KEY";
	
    public void Awake()
    {
		// Only the instance the base singleton resolves survives; copies from reloaded scenes
		// destroy themselves before re-running init or re-starting tracking.
		if (this != SDKManager.Instance) {
			Destroy(gameObject);
			return;
		}
		
        // Init code goes down here:
		DontDestroyOnLoad(gameObject);

		Debug.Log("SDK Manager startup...");

		Partytrack.openDebugInfo();
		// Debug info is opened before start so startup output is shown.
		Partytrack.start(PARTYTRACK_APP_ID, PARTYTRACK_SECRET_KEY);
    }
}
