using System.Collections.Generic;
using Sugoroku.Api.Friend;
using UnityEngine;

namespace Sugoroku.Friend
{
	/// <summary>
	/// The friend data the friend screens share, on the object "Friend Application Context" that
	/// lasts across their scenes (the screens' own contexts sit beside it): the friend list and the
	/// pending requests as the broker last answered them (null until then).
	/// </summary>
	public class FriendApplicationContext : MonoBehaviour
	{
		public IDictionary<uint, FriendListJSONEntity> FriendDictionary { get; set; }
		public IDictionary<uint, FriendListJSONEntity> AcceptDictionary { get; set; }

		void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}

		public int GetFriendCount()
		{
			return (FriendDictionary == null) ? 0 : FriendDictionary.Count;
		}
	}
}
