/*
 * Confirmation dialog for sending a mail: it shows the message text set by its creator, sends
 * OnSendMailConfirm to callbackObject on confirm and then destroys itself, and on cancel just
 * closes.
 */
using UnityEngine;

public class SendMailConfirm : MonoBehaviour
{
  public GameObject callbackObject = null;
  public string message;
  
  // Use this for initialization
  void Start()
  {
    UILabel cMessage = gameObject.transform.Find("MessageScroll/MessageLabel").GetComponent<UILabel>();
    cMessage.text = message;
  }
  
  // Update is called once per frame
  void Update()
  {
  
  }
  
  public void OnSendMailClicked()
  {
    SoundPlayer.playSoundSE( SoundDefine.SE.SE_08_Button , true , false , false );
    
    // iOS対策 ボタン２回押し対策
    UIButton sendBtn = callbackObject.transform.Find("SendButton").GetComponent<UIButton>();
    // The SendButton looked up here lives under callbackObject, the window that opened this
    // dialog, not under the dialog itself.
    sendBtn.isEnabled = false;
    
    if (callbackObject != null)
    {
      callbackObject.SendMessage("OnSendMailConfirm");
    }
    
    GameObject.Destroy(gameObject);
  }
  
  public void OnCloseClicked()
  {
    SoundPlayer.playSoundSE( SoundDefine.SE.SE_09_Button_cancel , true , false , false );
    
    // Destroy takes effect at the end of the frame, so the lines below still run and re-enable the
    // caller's send button.
    GameObject.Destroy(gameObject);
    
    // iOS対策 ボタン２回押し対策
    UIButton sendBtn = callbackObject.transform.Find("SendButton").GetComponent<UIButton>();
    sendBtn.isEnabled = true;
  }
  
  public static SendMailConfirm createInstance()
  {
    GameObject prefab = MyUtils.loadResourcePrefab(("Mail/SendMailConfirm"),("Prefab"));
    
    if (prefab == null)
    {
      return null;
    }
    
    prefab.transform.parent = GameObject.Find("UI Root").transform;
    prefab.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
    
    return prefab.GetComponent<SendMailConfirm>();
  }
  
}
