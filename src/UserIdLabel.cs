using UnityEngine;
using Sugoroku.Api.Auth;

public class UserIdLabel : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Asks for the user ID when the label starts; DebugAuthGetUidStrategy writes the result
		// back to the label.
		AuthApiBroker _broker = gameObject.AddComponent<AuthApiBroker>();
		IAuthGetUidStrategy _strategy = new DebugAuthGetUidStrategy();
		_broker.RequestAuthGetUid( _strategy, null );
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
