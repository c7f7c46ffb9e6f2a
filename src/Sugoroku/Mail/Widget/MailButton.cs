/*
 * One row of the received-mail list: Start fills the labels and icon from fields set by MailGrid
 * and counts unread rows into the list strategy's CountMail, and each Update hides or shows the
 * row's children depending on whether it lies near the scroll view's visible band. Clicking opens
 * the detail window and, for an unread mail, marks it read and updates the footer badge; reply
 * opens SendMailWindow for the sender, and delete asks for confirmation, requests deletion and
 * lets the parent grid rebuild. Scroll bounds are static and shared by every row, set by
 * initializeCheckScreenOut before rows are created.
 */
using UnityEngine;
using Sugoroku.Api.Mail;
using Sugoroku.Friend;

namespace Sugoroku.Mail.Widget
{
  public class MailButton : MonoBehaviour
  {
    public uint mailId;
    public int senderId;
    public string senderName;
    public int senderCardId;
    public string message;
    public string recvDate;
    public bool isNew;
    
    private IMailListStrategy imailListStrategy;
    private MailApiBroker mailApiBroker;
    public static void initializeCheckScreenOut(UIScrollView scroll)
    {
      scrollViewTrans = null;
      scrollDefaultTopY = 0f;
      scrollDefaultBottomY = 0f;

      if (scroll == null)
        return;

      scrollViewTrans = scroll.gameObject.transform;

      scrollDefaultTopY = scrollViewTrans.localPosition.y;
      scrollDefaultBottomY = (scrollDefaultTopY - scrollViewTrans.gameObject.GetComponent<UIPanel>().height);
    }

    private static bool isScreenOut(MailButton window)
    {
      if (window == null)
        return true;

      if (scrollViewTrans == null)
        return true;

      // The row's position plus the scroll view's current offset gives its Y in the starting
      // frame; with a 120 margin, equal to MailGrid's row pitch, a row at -840 is out while the
      // view sits at 0 (-720 < -600) but in once it scrolls to 300 (-540 + 120 = -420).
      float posY = window.gameObject.transform.localPosition.y;
      float size = 120;
      posY += scrollViewTrans.localPosition.y;

      if (((posY - size) > scrollDefaultTopY) || ((posY + size) < scrollDefaultBottomY))
        return true;

      return false;
    }

    private static float scrollDefaultTopY = 0f;
    private static float scrollDefaultBottomY = 0f;

    private static Transform scrollViewTrans = null;

    private BoxCollider cCollider;
    private UISprite cBackGround;
    private UILabel cSenderName;
    private ItemIcon cCardIcon;
    private UILabel cSubject;
    private UILabel cRecvDate;
    private GameObject goNewIcon;

    private bool fUpdate = false;
    /// <summary>
    /// 0 means not applied yet, 1 hidden, 2 shown; the setter returns early when the state is
    /// unchanged, so children are toggled only on transitions.
    /// </summary>
    private byte stActive = 0;
    private bool IsActive
    {
      set
      {
        byte state = (byte)((value)? 2 : 1);
        if (stActive == state)
          return;

        if(cSenderName != null) {
          cSenderName.gameObject.SetActive(value);
        }
        if (cCardIcon != null)
        {
          cCardIcon.gameObject.SetActive(value);
        }
        if(cSubject != null) {
          cSubject.gameObject.SetActive(value);
        }
        if(cRecvDate != null) {
          cRecvDate.gameObject.SetActive(value);
        }
        if (goNewIcon != null)
        {
          // The new icon is shown only for visible rows whose mail is still unread.
          goNewIcon.gameObject.SetActive((value && isNew));
        }

        stActive = state;
      }
    }

    private void Start()
    {
      mailApiBroker = gameObject.AddComponent<MailApiBroker>();

      cCollider = gameObject.GetComponent<BoxCollider>();
      cBackGround = gameObject.transform.Find("Background Sprite").GetComponent<UISprite>();
      cSenderName = gameObject.transform.Find("SenderLabel").GetComponent<UILabel>();
      cSenderName.text = senderName + "さんからのメール";
      cCardIcon = gameObject.transform.Find("ItemIcon").GetComponent<ItemIcon>();
      cCardIcon.changeIcon(ItemIcon.Category.Card, senderCardId);
      cSubject = gameObject.transform.Find("SubjectLabel").GetComponent<UILabel>();
      // The subject drops line breaks and keeps the first 10 characters plus an ellipsis, so a
      // 14-character message shows 10 characters; 10 or fewer show whole.
      string lineFilter = message.Replace("\n", string.Empty);
      if (10 < lineFilter.Length) {
        cSubject.text = lineFilter.Substring(0, 10) + "・・・";
      } else {
        cSubject.text = lineFilter;
      }
      cRecvDate = gameObject.transform.Find("DateLabel").GetComponent<UILabel>();
      cRecvDate.text = recvDate + "受信";
       goNewIcon = gameObject.transform.Find("NewIcon").transform.gameObject;
       goNewIcon.SetActive(isNew);

      imailListStrategy = GameObject.Find("UI Root").transform.Find("Mail Scroll View/Mail Grid").GetComponent<MailListStrategy>();
      if (isNew) {
        // -1 marks the count as not yet started, so the first unread row sets it to 0 before
        // incrementing.
        if (imailListStrategy.CountMail == -1) {
          imailListStrategy.CountMail = 0;
        }
        imailListStrategy.CountMail ++;
      }
      
      // Forces the first Update to apply visibility regardless of the current child states.
      stActive = 0;
    }
    
    private void Update()
    {
      IsActive = !isScreenOut(this);
    }
    
    public void OnClick()
    {
      SoundPlayer.playSoundSE( SoundDefine.SE.SE_08_Button , true , false , false );

      MailDetailWindow msgWindow = MailDetailWindow.createInstance();
      msgWindow.senderName = senderName;
      msgWindow.message = message;
      msgWindow.callbackObject = gameObject;
      
      //既読にする
      if (isNew)
      {
        isNew = false;
        GameObject newIcon = gameObject.transform.Find("NewIcon").transform.gameObject;
        newIcon.SetActive(false);
        IMailReadStrategy mailReadStrategy = gameObject.AddComponent<MailReadStrategy>();
        mailApiBroker.RequestMailRead(mailId, mailReadStrategy);


        GameObject badge = GameObject.Find("UI Root").transform.Find ("UnDestroyObjects/MainFooter/Base/Option/Badge").gameObject;
        UILabel lb = badge.transform.Find ("Value").GetComponent<UILabel> ();
        Log.i ("*** MailButton OnClick --- num not approved friend [footer badge] : " + lb.text);

        IMailListStrategy iMailListStrategy = GameObject.Find ("UI Root").transform.Find ("Mail Scroll View/Mail Grid").GetComponent<MailListStrategy> ();
        Log.i ("*** MailButton OnClick --- imailListStrategy.CountMail : " + iMailListStrategy.CountMail);
        // The badge shows the remaining unread count: above 50 it reads 50+, 1 to 50 shows the
        // number, and 0 or below hides the badge.
        iMailListStrategy.CountMail--;
        Log.i ("*** MailButton OnClick --- imailListStrategy.CountMail change : " + iMailListStrategy.CountMail);

        int num = iMailListStrategy.CountMail;

        if (num > 0) {
          if (num > 50) {
            lb.text = "50+";
          } else {
            lb.text = num.ToString ();
          }
        } else {
          badge.SetActive (false);
        }
      }
    }
    
    public void OnDetailReturnMailClicked()
    {
      SoundPlayer.playSoundSE( SoundDefine.SE.SE_08_Button , true , false , false );

      SendMailWindow msgWindow = SendMailWindow.createInstance();
      msgWindow.friendId = (uint)senderId;
      msgWindow.friendName = senderName;
      msgWindow.cardId = senderCardId;
    }
    
    public void OnDetailDeleteClicked()
    {
      SoundPlayer.playSoundSE( SoundDefine.SE.SE_08_Button , true , false , false );

      PopupYNMenu popWin = PopupYNMenu.createInstance();
      popWin.gameObject.name = "DeleteConfirm";
      popWin.transform.parent = GameObject.Find("UI Root").transform;
      popWin.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
      popWin.SetPriority(60);
      popWin.setBodyText("このメールを削除します。\nよろしいですか？");
      popWin.setCallBack("OnDeleteConfirmYesClicked", "OnDeleteConfirmNoClicked", gameObject);
      popWin.callBackClose.set(gameObject, "OnDeleteConfirmNoClicked");
    }
    
    public void OnDeleteConfirmYesClicked()
    {
      IMailDeleteStrategy mailDeleteStrategy = gameObject.AddComponent<MailDeleteStrategy>();
      mailApiBroker.RequestMailDelete(mailId, mailDeleteStrategy);
      // Found again by the name set in OnDetailDeleteClicked, since no reference to the popup is
      // kept.
      GameObject.Destroy(GameObject.Find("DeleteConfirm"));
    }
    
    public void OnDeleteConfirmNoClicked()
    {
      GameObject.Destroy(GameObject.Find("DeleteConfirm"));
    }
    
    public void OnMailDeleteReceived()
    {
      // SendMessage runs the parent's OnListItemDelete, MailGrid's handler, synchronously,
      // dropping this mail from the strategy's list and rebuilding the rows before this one is
      // destroyed.
      gameObject.transform.parent.SendMessage("OnListItemDelete", gameObject, SendMessageOptions.DontRequireReceiver);
      GameObject.Destroy(gameObject);
    }

    public static MailButton createInstance(GameObject parent)
    {
      GameObject prefab = MyUtils.loadResourcePrefab("Mail/MailButton", "Prefab");

      if (prefab == null)
      {
        return null;
      }

      prefab.transform.parent = parent.transform;
      prefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

      return prefab.GetComponent<MailButton>();
    }
  }
}
