/*
 * Handles the outcome of an invite-code accept request. On success it sends an
 * OnInviteAcceptReceived message to any component on the same GameObject. On failure it opens an
 * error popup, and that popup's close callback destroys the popup again by its name.
 */
using UnityEngine;
using Sugoroku.Api;
using Sugoroku.Api.Friend;
using Debug = UnityEngine.Debug;

public class InviteAcceptStorategy : MonoBehaviour, IInviteAcceptStrategy {
    
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void Execute(int result) {
        Debug.Log("InviteAcceptStorategy:Execute");
        // DontRequireReceiver keeps the call silent when no component here handles the message.
        gameObject.SendMessage("OnInviteAcceptReceived", SendMessageOptions.DontRequireReceiver);
    }

    public void Fail(ApiException apiException) {
        Debug.Log("InviteAcceptStorategy:fail");
        PopupOkMenu instance = PopupOkMenu.createInstance();
		instance.name = "ErrorNotice";
		instance.transform.parent = GameObject.Find("UI Root").transform;
		instance.transform.localScale = new Vector3(1, 1, 1);
		instance.setBodyText("招待コードが無効です。");
		instance.setCallBack("OnErrorNoticeClose", gameObject);
		instance.callBackClose.set(gameObject, "OnErrorNoticeClose");
        instance.SetPriority(30);
    }

    /// <summary>
    /// Destroys the first object named ErrorNotice, which is the name Fail gives its popup.
    /// </summary>
    public void OnErrorNoticeClose() {
		Destroy( GameObject.Find("ErrorNotice") );
    }
}
