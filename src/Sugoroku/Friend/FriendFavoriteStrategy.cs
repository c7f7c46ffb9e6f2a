using Sugoroku.Api.Friend;
using Sugoroku.Friend.List;
using UnityEngine;

namespace Sugoroku.Friend
{
	/// <summary>
	/// Once the favourite changes are sent, they are no longer pending: the list context's
	/// FavoriteDictionary is emptied so the next footer tap doesn't send them again.
	/// </summary>
	public class FriendFavoriteStrategy : MonoBehaviour, IFriendFavoriteStrategy
	{
		public void Execute(int result)
		{
			GameObject contextObject = GameObject.Find("Friend Application Context");
			FriendListContext listContext = (contextObject == null) ? null : contextObject.GetComponent<FriendListContext>();
			if (listContext != null && listContext.FavoriteDictionary != null)
			{
				listContext.FavoriteDictionary.Clear();
			}
		}
	}
}
