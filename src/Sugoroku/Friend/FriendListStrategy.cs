using System.Collections.Generic;
using Sugoroku.Api.Friend;
using UnityEngine;

namespace Sugoroku.Friend
{
	/// <summary>
	/// Keeps the friend list the broker answered in the shared context, then tells this object's
	/// screen ("OnFriendListReceived").
	/// </summary>
	public class FriendListStrategy : MonoBehaviour, IFriendListStrategy
	{
		public void Execute(IDictionary<uint, FriendListJSONEntity> friendDictionary)
		{
			GameObject contextObject = GameObject.Find("Friend Application Context");
			if (contextObject != null)
			{
				contextObject.GetComponent<FriendApplicationContext>().FriendDictionary = friendDictionary;
			}
			gameObject.SendMessage("OnFriendListReceived", SendMessageOptions.DontRequireReceiver);
		}
	}
}
