using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using Sugoroku.Api;
using Sugoroku.Api.Card;
using Sugoroku.Api.Db.Master;

namespace Sugoroku.Friend.Broker
{
	/// <summary>
	/// Broker for the helpers offered before a quest ("friend/helper"): each helper's leader card
	/// with name, rank, friend points and whether they are a friend. FriendList stays null until
	/// the reply is read (FriendMenu polls it).
	/// </summary>
	public class MainFriendApiBroker : ApiBroker
	{
		private const string PATH_HELPER = "friend/helper";

		public List<FriendMasterTableEntity> FriendList { get; private set; }

		public void RequestRecoverGet()
		{
			FriendList = null;
			StartCoroutine(GetJSON(PATH_HELPER, RespondHelper));
		}

		private void RespondHelper(string json)
		{
			List<FriendMasterTableEntity> list = new List<FriendMasterTableEntity>();
			IList result = (apiException == null) ? (IList)Json.Deserialize(json) : null;
			if (result != null)
			{
				foreach (IDictionary helper in result)
				{
					DictionaryConverter conv = new DictionaryConverter(helper);
					FriendMasterTableEntity friend = new FriendMasterTableEntity();
					friend.Copy(CardApiBroker.GetUserCard(helper));
					friend.Name = conv.convertString("name", string.Empty);
					friend.Rank = conv.convertInt("rank", 1);
					friend.Point = conv.convertInt("point", 0);
					friend.isFriend = conv.convertInt("is_friend", 0) != 0;
					list.Add(friend);
				}
			}
			FriendList = list;
		}
	}
}
