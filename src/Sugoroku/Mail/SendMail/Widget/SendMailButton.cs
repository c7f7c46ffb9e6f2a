/*
 * Per-friend button in the send-mail list, holding the friend's id as its key into the Friend
 * Application Context's dictionary. The detail action stores the selected friend and moves to the
 * friend_detail scene with a fresh scene stack; the send action opens SendMailWindow for that
 * friend.
 */
using Sugoroku.Api.Db.User;
using Sugoroku.Friend;
using Sugoroku.Friend.List;
using UnityEngine;

namespace Sugoroku.Mail.SendMail.Widget
{
	public class SendMailButton : MonoBehaviour
	{
    public uint FriendId { get; set; }

    void Start()
    {
    
    }
    
    void Update()
    {
    
    }
    
		public void OnDetailClicked()
		{
			Debug.Log("Clicked --> " + gameObject.name);
			SoundPlayer.playSoundSE( SoundDefine.SE.SE_08_Button , true , false , false );
			
			FriendApplicationContext friendContext = GameObject.Find("Friend Application Context").GetComponent<FriendApplicationContext>();
			FriendListContext friendListContext = friendContext.GetComponent<FriendListContext>();
			
			if (friendListContext == null)
			{
        // The list context is created on demand on the same object as the application context, so
        // later lookups there find it.
        friendListContext = friendContext.gameObject.AddComponent<FriendListContext>();
			}
			
			friendListContext.SelectedFriend = friendContext.FriendDictionary[FriendId];
			
			FriendApplicationController friendController = GameObject.Find("Friend Application Controller").GetComponent<FriendApplicationController>();
            friendController.InitializeFriendSceneStack();
            friendController.PushFriendScene("mail_send");
            friendController.CurrentFriendService = FriendServices.SENDMAIL;
            SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("friend_detail", ConstManager.FADE_INOUT_SPD);
		}
		
    public void OnSendMailClicked()
    {
      Debug.Log("Clicked --> " + gameObject.name);
      SoundPlayer.playSoundSE( SoundDefine.SE.SE_08_Button , true , false , false );
      
      FriendApplicationContext friendContext = GameObject.Find("Friend Application Context").GetComponent<FriendApplicationContext>();
      
      SendMailWindow msgWindow = SendMailWindow.createInstance();
      UserStatusTableEntity userStatus = friendContext.FriendDictionary[FriendId].UserStatus;
      UserCardTableEntity userCard = friendContext.FriendDictionary[FriendId].UserCard;
      // The window's Start runs later, before its first Update, so fields set here right after
      // createInstance are in place when it fills its icon and caption.
      msgWindow.friendId = FriendId;
      msgWindow.friendName = userStatus.Name;
      msgWindow.cardId = userCard.CardId;
		}
		
	}
}
