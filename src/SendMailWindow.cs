/*
 * Mail composition window for one friend: Start fills the card icon and caption from friendId,
 * friendName and cardId set by the creator, and the first Update records the input label's initial
 * text. Sending checks the text, then shows an error popup or opens SendMailConfirm, which calls
 * OnSendMailConfirm back to start the API request. The send button stays disabled until an error
 * popup is dismissed, the confirmation is cancelled or the send fails. A success popup closes the
 * window.
 */
using UnityEngine;
using Sugoroku.Api.Mail;
using System.Text.RegularExpressions;

public class SendMailWindow : MonoBehaviour
{
  public uint friendId;
  public string friendName;
  public int cardId;
  
  private MailApiBroker mailApiBroker;
  /// <summary>
  /// Holds the label's initial text; a message still equal to it counts as not entered.
  /// </summary>
  private string defaultMsg = "";
  private bool isInit = false;
  
  private UILabel messageLabel;
  // Use this for initialization
  void Start()
  {
    mailApiBroker = gameObject.AddComponent<MailApiBroker>();
    
    ItemIcon cCardIcon = gameObject.transform.Find("FriendIcon").GetComponent<ItemIcon>();
    cCardIcon.changeIcon(ItemIcon.Category.Card, cardId);
    
    UILabel cSendName = gameObject.transform.Find("CaptionLabel").GetComponent<UILabel>();
    cSendName.text = friendName + "さんへ\nメールを送信";
  }
  
  // Update is called once per frame
  void Update()
  {
    if (!isInit)
    {
      // Runs once, on the first frame, since isInit is set right after; later edits to the label
      // do not change defaultMsg.
      messageLabel = gameObject.transform.Find("InputScroll/Input/Label").GetComponent<UILabel>();
      
      // デフォルト値を取得しておく
      defaultMsg = messageLabel.text;
      Debug.Log(defaultMsg);
      
      isInit = true;
    }
  }
  
  public void OnSendMailClicked()
  {
    SoundPlayer.playSoundSE( SoundDefine.SE.SE_08_Button , true , false , false );
    
    // 半角英数対策
    string pattern = "[a-zA-Z0-9]"; // 半角英数字チェック
    //第1引数の文字列に第2引数パターンと一致する文字列があるか
    
    // 入力チェック
    if (messageLabel != null && messageLabel.text == defaultMsg)
    {
      PopupOkMenu popWin = PopupOkMenu.createInstance();
      popWin.gameObject.name = "PopupOkMenu";
      popWin.transform.parent = GameObject.Find("UI Root").transform;
      popWin.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
      popWin.SetPriority(200);
      popWin.setBodyText("メールの内容を入力してください。");
      popWin.setCallBack("OnContentsErrorClicked", gameObject);

      popWin.callBackClose.set(gameObject, "OnContentsErrorClicked");

      // 表示位置前に移動（iOS対策）
      messageLabel.depth += 1;
    }
    else if (Regex.IsMatch(messageLabel.text, pattern))
    {
      // 半角英数対策
      PopupOkMenu popWin = PopupOkMenu.createInstance();
      // This branch runs when IsMatch finds any single ASCII letter or digit anywhere in the text,
      // so even one digit among other characters blocks sending.
      popWin.gameObject.name = "PopupOkMenu";
      popWin.transform.parent = GameObject.Find("UI Root").transform;
      popWin.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
      popWin.SetPriority(200);
      popWin.setBodyText("半角英数は使用できません。");
      popWin.setCallBack("OnContentsErrorClicked", gameObject);

      popWin.callBackClose.set(gameObject, "OnContentsErrorClicked");

      // 表示位置前に移動（iOS対策）
      messageLabel.depth += 1;
    }
    else
    {
      SendMailConfirm confirm = SendMailConfirm.createInstance();
      confirm.message = messageLabel.text;
      confirm.callbackObject = gameObject;
    }

    // ボタン操作不能に
    UIButton sendBtn = gameObject.transform.Find("SendButton").GetComponent<UIButton>();
    // Disabled in all three branches: an error popup's OK or close re-enables it via
    // OnContentsErrorClicked, while the confirm path leaves that to SendMailConfirm or
    // OnMailSendFailed.
    sendBtn.isEnabled = false;
  }

  // メール入力エラー時の処理定義
  public void OnContentsErrorClicked()
  {
    // メッセージウィンドウを閉じる
    GameObject popWin = GameObject.Find("PopupOkMenu");
    if( popWin != null )
    {
      GameObject.Destroy(popWin);
    }

    // 送信ボタンのロック解除
    UIButton sendBtn = gameObject.transform.Find("SendButton").GetComponent<UIButton>();
    // The label depth below is set to the fixed value 5 rather than decremented, so the bumps from
    // repeated error popups do not accumulate.
    sendBtn.isEnabled = true;

    // もとに戻す
    messageLabel.depth = 5;
  }

  // 送信メッセージ小窓を閉じる
  public void OnCloseClicked()
  {
    // メッセージウィンドウを閉じる
    GameObject popWin = GameObject.Find("PopupOkMenu");
    if( popWin != null )
    {
      GameObject.Destroy(popWin);
    }

    GameObject.Destroy(gameObject);
  }
  
  public void OnSendMailConfirm()
  {
    // Reached through SendMessage from SendMailConfirm; a fresh MailSendStrategy component is
    // added on each send and passed to the broker with the label's current text.
    IMailSendStrategy mailSendStrategy = gameObject.AddComponent<MailSendStrategy>();
    
    string message = messageLabel.text;
    
    mailApiBroker.RequestMailSend(friendId, message, mailSendStrategy);
  }
  
  public static SendMailWindow createInstance()
  {
    GameObject prefab = MyUtils.loadResourcePrefab(("Mail/SendMailWindow"), ("Prefab"));
    
    if (prefab == null)
    {
      return null;
    }
    
    prefab.transform.parent = GameObject.Find("UI Root").transform;
    prefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    
    return prefab.GetComponent<SendMailWindow>();
  }
  
  public void OnMailSendReceived()
  {
    // フレンドの処理と統一
    PopupOkMenu popWin = PopupOkMenu.createInstance();
    popWin.gameObject.name = "PopupOkMenu";
    popWin.transform.parent = GameObject.Find("UI Root").transform;
    popWin.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    popWin.SetPriority(60);
    popWin.setBodyText("送信しました。");
    // Both OK and close route to OnCloseClicked, which removes this popup by its name and then the
    // window.
    popWin.setCallBack("OnCloseClicked", gameObject);
    popWin.callBackClose.set(gameObject, "OnCloseClicked");
  }
  
  public void OnMailSendFailed()
  {
    // ボタン操作可能に
    UIButton sendBtn = gameObject.transform.Find("SendButton").GetComponent<UIButton>();
    sendBtn.isEnabled = true;
  }
}
