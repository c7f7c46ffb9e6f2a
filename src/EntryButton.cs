/*
 * Registers a new user from the entry screen when the button is clicked. It reads the typed name
 * and an optional invite code from scene labels. A non-empty code that is not exactly 10
 * characters raises an error popup. Otherwise it attaches a registration broker and a new-user
 * strategy to this object and starts the request. The popup's close callback finds the popup by
 * its "ErrorNotice" name and destroys it.
 */
using UnityEngine;
using Sugoroku.Api.Registration;

public class EntryButton : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnClick()
    {
        Debug.Log("Clicked --> " + this.gameObject.name);

        UILabel NameLabel = GameObject.Find("Name Label").GetComponent <UILabel>();

        string userName = NameLabel.text;
        // An empty name ends the click with no message; any newlines are then stripped from the
        // name.
        if (userName == string.Empty)
        {
            return;
        }
        userName = userName.Replace("\n", string.Empty);

        GameObject noticePanel = GameObject.Find("Notice Panel");

        GameObject codeInput = noticePanel.transform.Find("Code Input").gameObject;

        UILabel InviteNameLabel = codeInput.transform.Find("Code Label").GetComponent<UILabel>();

        string InviteName = InviteNameLabel.text;

        // An empty code is allowed and skips the popup; for example, a 9-character code shows it
        // and a 10-character code is sent.
        if (InviteName.Length > 0 && InviteName.Length != 10)
        {
            PopupOkMenu popupOkMenu = PopupOkMenu.createInstance();
            popupOkMenu.name = "ErrorNotice";
            popupOkMenu.transform.parent = GameObject.Find("UI Root").transform;
            popupOkMenu.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            popupOkMenu.setBodyText("招待コードは10桁で入力してください。");
            popupOkMenu.setCallBack("OnErrorNoticeClose", this.gameObject);
            popupOkMenu.callBackClose.set(this.gameObject, "OnErrorNoticeClose");
            popupOkMenu.SetPriority(30);

            return;
        }

        // Each valid click adds a new broker and strategy component to this object, and the
        // strategy receives the registration result.
        RegistrationApiBroker broker = this.gameObject.AddComponent<RegistrationApiBroker>();
        IRegistrationNewUserStrategy strategy = this.gameObject.AddComponent<SampleRegistrationNewUser>();
        broker.RequestRegistrationNewUser(strategy, userName, InviteName);
    }

    public void OnErrorNoticeClose()
    {
        Destroy(GameObject.Find("ErrorNotice"));
    }
}
