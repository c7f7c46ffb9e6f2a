using System;
using UnityEngine;
using Sugoroku.Api;
using Sugoroku.Api.Friend;
using Debug = UnityEngine.Debug;

/// <summary>
/// Keeps the invite code and banner URL from the server for InviteWindow to read.
/// </summary>
public class InviteCodeStorategy : MonoBehaviour, IInviteCodeStrategy {
    public String inviteCode;
    public String bannerUrl;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Only stores the values. It does not notify the window itself.
    /// </summary>
    public void Execute(String code, String url) {
        inviteCode = code;
        bannerUrl = url;
    }

    /// <summary>
    /// On failure the fields keep their earlier values, which are null at first.
    /// </summary>
    public void Fail(ApiException apiException) {
    }
}
