/*
 * Shows the player's invite code. Start asks the broker for it through an InviteCodeStorategy
 * component. OnInviteCodeReceived reads the code and banner URL that this strategy stored, shows
 * the code and loads the banner image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sugoroku.Api.Friend;
using Debug = UnityEngine.Debug;

public class InviteWindow : MonoBehaviour {
    public InviteWindow() {
    }

	// Use this for initialization
	void Start () {
        InviteApiBroker apiBroker = gameObject.AddComponent<InviteApiBroker>();
        IInviteCodeStrategy codeStrategy = gameObject.AddComponent<InviteCodeStorategy>();
        apiBroker.RequestInviteCode(codeStrategy);
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void OnInviteCodeReceived() {
        InviteCodeStorategy storategy = gameObject.GetComponent<InviteCodeStorategy>();
        UILabel codeLabel = gameObject.transform.Find("Code/Caption").GetComponent<UILabel>();
        codeLabel.text = storategy.inviteCode;
        StartCoroutine( LoadBanner(storategy.bannerUrl) );
    }

    /// <summary>
    /// Yields until the WWW download is done, sets the Banner texture, then disposes the request
    /// when it leaves the using block.
    /// </summary>
    private IEnumerator LoadBanner(string url) {
        using(WWW www = new WWW(url)) {
            yield return www;
            UITexture tex = gameObject.transform.Find("Banner").GetComponent<UITexture>();
            tex.mainTexture = www.texture;
        }
    }
}
