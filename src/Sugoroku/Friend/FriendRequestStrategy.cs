using System.Collections;
using Sugoroku.Api;
using Sugoroku.Api.Friend;
using UnityEngine;

namespace Sugoroku.Friend
{
	/// <summary>
	/// Friend request result: a popup "PopupOkMenu" saying it was sent, or the server's error
	/// message; closing it sends "OnPopupClicked" to this object.
	/// </summary>
	public class FriendRequestStrategy : MonoBehaviour, IFriendRequestStrategy
	{
		public const string MESSAGE_SENT = "フレンド申請を送りました。";

		public void Execute(IDictionary friendDictionary)
		{
			OpenPopup(MESSAGE_SENT);
		}

		public void Fail(ApiException exception)
		{
			OpenPopup(exception.Message);
		}

		protected void OpenPopup(string message)
		{
			PopupOkMenu popup = PopupOkMenu.createInstance();
			if (popup == null) return;
			popup.name = "PopupOkMenu";
			popup.transform.parent = GameObject.Find("UI Root").transform;
			popup.transform.localScale = Vector3.one;
			popup.setBodyText(message);
			popup.setCallBack("OnPopupClicked", gameObject);
			popup.SetPriority(70);
		}
	}
}
