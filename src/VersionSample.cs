using UnityEngine;
using Sugoroku.Api.Auth;

public class VersionSample : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Clickされた
    /// </summary>
    private void OnClick()
    {
        Debug.Log("Clicked --> " + gameObject.name);

        //SampleVersionStrategyのインスタンスを作成
        AuthApiBroker authApiBroker = gameObject.AddComponent<AuthApiBroker>();
        IAuthVersionStrategy versionStrategy = gameObject.AddComponent<SampleVersionStrategy>();

        authApiBroker.RequestAuthVersion(versionStrategy);

    }
}
