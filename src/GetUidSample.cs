using UnityEngine;
using Sugoroku.Api;
using Sugoroku.Api.Auth;




public class GetUidSample : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	/// <summary>
	/// Adds a new broker and strategy component on every click, so repeated clicks stack components
	/// on this object.
	/// </summary>
	void OnClick () {

		Debug.Log("Clicked --> " + this.gameObject.name);

		AuthApiBroker broker = this.gameObject.AddComponent<AuthApiBroker>();
		IAuthGetUidStrategy authStrategy = this.gameObject.AddComponent<SampleGetUidStrategy>();
		broker.RequestAuthGetUid(authStrategy, new long[]{20106});
	}

}
