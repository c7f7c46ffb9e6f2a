/*
 * Owns the received-mail list: Start adds a MailApiBroker and a MailListStrategy and requests the
 * mails, and when they arrive or one is deleted CreateList rebuilds every MailButton from the
 * strategy's mailList. Row positions step down by ITEM_HEIGHT from ITEM_TOP.
 */
using UnityEngine;
using System.Collections.Generic;
using Sugoroku.Api.Mail;
using Sugoroku.Friend;

namespace Sugoroku.Mail.Widget
{
  public class MailGrid : MonoBehaviour
  {
    private const int ITEM_TOP = 0;
    private const int ITEM_HEIGHT = 120;

    private MailApiBroker mailApiBroker;

    private void Start()
    {
      mailApiBroker = gameObject.AddComponent<MailApiBroker>();
      IMailListStrategy mailListStrategy = gameObject.AddComponent<MailListStrategy>();
      mailApiBroker.RequestMailList(mailListStrategy);
    }

    private void Update()
    {
    }

    public void OnMailListReceived()
    {
      CreateList();
    }

    public void OnListItemDelete(GameObject item)
    {
      MailButton mailButton = item.GetComponent<MailButton>();
      MailListStrategy mailListStrategy = gameObject.GetComponent<MailListStrategy>();
      // Removal is by the deleted button's mailId, after which the whole list is rebuilt from what
      // remains.
      mailListStrategy.mailList.Remove(mailButton.mailId);
      CreateList();
    }

    private void CreateList()
    {
      UIScrollView scrollView = gameObject.GetComponentInParent<UIScrollView>();

      // Bounds are recorded before any rows are created so each new row's visibility check uses
      // the current scroll position.
      MailButton.initializeCheckScreenOut(scrollView);

      MailListStrategy mailListStrategy = gameObject.GetComponent<MailListStrategy>();

      foreach (Transform child in gameObject.transform)
      {
        // Destroy is deferred to the end of the frame, so old rows still exist while new ones are
        // added below.
        GameObject.Destroy(child.gameObject);
      }

      int itemPos = ITEM_TOP;
      
      if (mailListStrategy.mailList.Count == 0)
      {
        PopupOkMenu popOk = PopupOkMenu.createInstance();
        popOk.transform.parent = GameObject.Find("UI Root").transform;
        popOk.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        popOk.SetPriority(70);
        popOk.setBodyText("メールは届いていませんでした。");
      }
      else
      {
        foreach (UserMailJSONEntity item in mailListStrategy.mailList.Values)
        {
          MailButton mailBtn = MailButton.createInstance(gameObject);
          // Each row sits 120 below the previous one, so the third mail is at Y -240; fields are
          // set before the row's Start runs and reads them.
          mailBtn.transform.localPosition = new Vector3(0, itemPos, 0);
          mailBtn.mailId = item.UserMail.MailId;
          mailBtn.senderId = item.UserStatus.UserId;
          mailBtn.senderName = item.UserStatus.Name;
          mailBtn.senderCardId = item.UserCard.CardId;
          mailBtn.message = item.UserMail.Message;
          mailBtn.recvDate = FriendApplicationService.CalculateLastLogin(item.UserMail.DateInsert);
          mailBtn.isNew = false;
          // Only status 1 counts as unread.
          if (item.UserMail.Status == 1)
          {
            mailBtn.isNew = true;
          }
          
          itemPos -= ITEM_HEIGHT;
        }

        BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
        boxCollider.enabled = false;

        UIAnchor anchor = gameObject.GetComponent<UIAnchor>();

        anchor.runOnlyOnce = true;
      }
    }
  }
}
