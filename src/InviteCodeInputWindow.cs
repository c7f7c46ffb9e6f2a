/*
 * Drives the invite-code entry screen. Start attaches the API broker and the accept strategy to
 * this GameObject. The send button checks the typed code and passes it to the broker with that
 * strategy. OnInviteAcceptReceived shows a completion popup that leads on to the etc_menu scene,
 * and popups are found again by name when closed.
 */
using UnityEngine;
using Sugoroku.Api.Friend;
using Debug = UnityEngine.Debug;

public class InviteCodeInputWindow : MonoBehaviour {
    private InviteApiBroker inviteApiBroker;
    private IInviteAcceptStrategy inviteAcceptStrategy;

	// Use this for initialization
	void Start () {
        inviteApiBroker = gameObject.AddComponent<InviteApiBroker>();
        inviteAcceptStrategy = gameObject.AddComponent<InviteAcceptStrategy>();
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void OnBackButtonClicked() {
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("friend_menu", ConstManager.FADE_INOUT_SPD);
    }

    public void OnSendButtonClicked() {
        UILabel codeLabel = gameObject.transform.Find("Code/Caption").GetComponent<UILabel>();
        string code = codeLabel.text;
        // Only lengths 10 and 0 get through: a 9-character code shows the error popup and returns,
        // while an empty code still goes to the broker.
        if( code.Length != 10 && code.Length != 0 ) {
            PopupOkMenu instance = PopupOkMenu.createInstance();
            instance.name = "ErrorNotice";
            instance.transform.parent = GameObject.Find("UI Root").transform;
            instance.transform.localScale = new Vector3(1, 1, 1);
            instance.setBodyText("招待コードは10桁で入力してください。");
            // Both callback slots point at OnErrorNoticeClose on this object, so the OK path and
            // the close path both remove the popup.
            instance.setCallBack("OnErrorNoticeClose", gameObject);
            instance.callBackClose.set(gameObject, "OnErrorNoticeClose");
            instance.SetPriority(30);

            return;
        }

        inviteApiBroker.RequestInviteAccept(code, inviteAcceptStrategy);
    }

    public void OnInviteAcceptReceived() {
        PopupOkMenu instance = PopupOkMenu.createInstance();
        instance.name = "CompleteNotice";
        instance.transform.parent = GameObject.Find("UI Root").transform;
        instance.transform.localScale = new Vector3(1, 1, 1);
        instance.setBodyText("招待コードを受け付けました。");
        instance.setCallBack("OnCompleteNoticeClose", gameObject);
        instance.callBackClose.set(gameObject, "OnCompleteNoticeClose");
        instance.SetPriority(30);
    }

    /// <summary>
    /// Close callback of the completion popup; it ends by fading to the etc_menu scene.
    /// </summary>
    public void OnCompleteNoticeClose() {
        Destroy( GameObject.Find("ErrorNotice") );
        SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("etc_menu", ConstManager.FADE_INOUT_SPD);
    }

    public void OnErrorNoticeClose() {
        Destroy( GameObject.Find("ErrorNotice") );
    }
}
