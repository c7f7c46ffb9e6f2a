using Sugoroku.Api.Friend;
using UnityEngine;

namespace Sugoroku.Friend.Search
{
	/// <summary>
	/// The user found by a friend search (or the helper met in a stage), beside the shared friend
	/// context, so the detail scene can show them and send a request.
	/// </summary>
	public class FriendSearchContext : MonoBehaviour
	{
		public FriendListJSONEntity FoundFriend { get; set; }
	}
}
