/*
 * Fills a grid with one send-mail button per friend: Start asks FriendApiBroker for the list, and
 * OnFriendListReceived reads the friends from the Friend Application Context's dictionary once it
 * arrives.
 */
using UnityEngine;
using System.Collections;
using Sugoroku.Api.Friend;
using Sugoroku.Friend.List;
using Sugoroku.Friend;
using System.Collections.Generic;

namespace Sugoroku.Mail.SendMail.Widget
{
  public class FriendGrid : MonoBehaviour
  {
		private void Start()
		{
      FriendApiBroker.RequestFriendList(gameObject);
		}
		
		private void Update()
		{
		}
		
		public void OnFriendListReceived()
		{

      UIGrid grid = gameObject.GetComponent<UIGrid>();
      grid.Reposition();
      
      FriendApplicationContext friendContext = GameObject.Find("Friend Application Context").GetComponent<FriendApplicationContext>();

      IDictionary<uint, FriendListJSONEntity> friendLists = friendContext.FriendDictionary;
      
			// With no friends only a popup is shown, and the collider and anchor below stay as
			// they are.
			if (friendLists.Count == 0)
			{
                PopupOkMenu popOk = PopupOkMenu.createInstance();
                popOk.transform.parent = GameObject.Find("UI Root").transform;
                popOk.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                popOk.SetPriority(70);
                popOk.setBodyText("フレンドが一人もいません。\nフレンド検索を開いて\n申請してみましょう！");
      }
			else
      {

        foreach (FriendListJSONEntity friend in friendLists.Values)
				{
				  GameObject button = FriendUtility.InstantiateSendMailButton(gameObject.GetComponent<UIGrid>().gameObject, friend);
          Sugoroku.Api.Db.User.FriendTableEntity friendTableEntity = friend.Friend;

          SendMailButton detailButton = button.GetComponent<SendMailButton>();

          // The button prefab may already carry SendMailButton; it is added only when missing, so
          // each button ends up with one that holds the friend's id.
          if (detailButton == null)
          {
            detailButton = button.AddComponent<SendMailButton>();
          }

          detailButton.FriendId = friendTableEntity.FriendId;
				}

        // Repositions again after adding the buttons so the grid lays them out; the first call ran
        // before any were created.
        grid.Reposition();

        BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
        boxCollider.enabled = false;

        UIAnchor anchor = gameObject.GetComponent<UIAnchor>();

        anchor.runOnlyOnce = true;
			}
		}
  }
}
