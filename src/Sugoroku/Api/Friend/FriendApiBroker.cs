/*
 * Wraps the friend and invitation endpoints. FriendApiBroker sends each friend request through the
 * base class's GetJSON and hands the parsed reply to the strategy object given with that request,
 * kept in one field per request kind, so a newer request of the same kind replaces the strategy
 * that receives the reply. Friend list replies become FriendListJSONEntity values keyed by friend
 * id, built with GetFriend, UserApiBroker.GetUserStatus and CardApiBroker.GetUserCard.
 * InviteApiBroker fetches an invitation code and accepts one, reporting success to its own
 * GameObject with SendMessage and showing an error popup when acceptance fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api;
using Sugoroku.Api.Card;
using Sugoroku.Api.Db.User;
using Sugoroku.Friend;
using MiniJSON;
using UnityEngine;

namespace Sugoroku.Api.Friend
{
	public class FriendApiBroker : ApiBroker
	{
		private const string PATH_LIST = "friend/list";
		private const string PATH_STATUS = "friend/status";
		private const string PATH_REQUEST = "friend/request";
		private const string PATH_ACCEPT = "friend/accept";
		private const string PATH_DELETE = "friend/delete";
		private const string PATH_FAVORITE = "friend/favorite";

		/// <summary>
		/// Each strategy field is set by its Request method before the coroutine starts and read by
		/// the matching Respond method when the reply arrives.
		/// </summary>
		private IFriendListStrategy friendListStrategy;
		private IFriendStatusStrategy friendStatusStrategy;
		private IFriendRequestStrategy friendRequestStrategy;
		private IAcceptFriendListStrategy acceptFriendListStrategy;
		private IFriendAcceptStrategy friendAcceptStrategy;
		private IFriendDeleteStrategy friendDeleteStrategy;
		private IFriendFavoriteStrategy friendFavoriteStrategy;
		private bool fFriendListConnect;

		public FriendApiBroker()
		{
		}

		// Use this for initialization
		void Start()
		{
		}

		// Update is called once per frame
		void Update()
		{
		}

		/// <summary>
		/// Builds a friend row from one list entry whose ids, status and favorite arrive as
		/// strings; user_id, friend_id, status, date_insert and date_update are required, favorite
		/// is optional.
		/// </summary>
		public static FriendTableEntity GetFriend(IDictionary friendDictionary)
		{
			FriendTableEntity friend = new FriendTableEntity();

			// id
			string userId = (string)friendDictionary["user_id"];
			friend.UserId = uint.Parse(userId);
			UnityEngine.Debug.Log("Friend user id = " + friend.UserId);

			// friend_id
			string friendId = (string)friendDictionary["friend_id"];
			friend.FriendId = uint.Parse(friendId);
			UnityEngine.Debug.Log("Friend friend id = " + friend.FriendId);

			// status
			string status = (string)friendDictionary["status"];
			friend.Status = byte.Parse(status);
			UnityEngine.Debug.Log("Friend status = " + friend.Status);
			
			// favorite
			if( friendDictionary.Contains("favorite") ){
				string favorite = (string)friendDictionary["favorite"];
				// Any non-zero number counts as favorite, e.g. "0" gives false and "2" gives true;
				// without the key Favorite keeps its default.
				friend.Favorite = (int.Parse(favorite) == 0 ? false : true);
				UnityEngine.Debug.Log("Friend Favorite = " + friend.Favorite);
			}
			
			// date time insert
			string dateInsert = (string)friendDictionary["date_insert"];
			// Both dates must match DATE_FORMAT exactly or ParseExact throws.
			friend.DateInsert = DateTime.ParseExact(dateInsert, DATE_FORMAT, null);
			UnityEngine.Debug.Log("Friend date insert = " + friend.DateInsert);
			
			// date time update
			string dateUpdate = (string)friendDictionary["date_update"];
			friend.DateUpdate = DateTime.ParseExact(dateUpdate, DATE_FORMAT, null);
			UnityEngine.Debug.Log("Friend date update = " + friend.DateUpdate);

			return friend;
		}

		/// <summary>
		/// Entry point taking only a GameObject: reuses or adds the broker and FriendListStrategy
		/// components on it, clears the cached FriendDictionary of the context object found by
		/// name, then starts the list request.
		/// </summary>
		public static void RequestFriendList(GameObject cbTarget)
		{
			if (cbTarget == null)
			{
				return;
			}
			FriendApiBroker broker = cbTarget.GetComponent<FriendApiBroker>();
			if (broker == null) {
				broker = cbTarget.AddComponent<FriendApiBroker>();
			}
			
			IFriendListStrategy friendListStrategy = cbTarget.GetComponent<FriendListStrategy>();
			if (friendListStrategy == null) {
				friendListStrategy = cbTarget.AddComponent<FriendListStrategy>();
			}
			
			GameObject obj = GameObject.Find("Friend Application Context");
			if (obj != null) {
				FriendApplicationContext context = obj.GetComponent<FriendApplicationContext>();
				context.FriendDictionary = null;
			}

			broker.RequestFriendList(friendListStrategy);
		}

		public void RequestFriendList( IFriendListStrategy friendListStrategy ) 
		{
			this.friendListStrategy = friendListStrategy;
			fFriendListConnect = true;
			StartCoroutine(GetJSON(PATH_LIST, RespondFriendList));
		}

		public void RespondFriendList( string json ) 
		{
			UnityEngine.Debug.Log("RespondFriendList JSON = " + json);

			// A body that is not a JSON array yields an empty dictionary, which is still passed to
			// the strategy.
			IList result = (IList)Json.Deserialize(json);

			IDictionary<uint, FriendListJSONEntity> friendDictionary = new Dictionary<uint, FriendListJSONEntity>();

			if (result != null) {
				foreach (IDictionary friendListDictionary in result) {
					FriendListJSONEntity friendListJSONEntity = new FriendListJSONEntity();

					FriendTableEntity friend = GetFriend( friendListDictionary );
					friendListJSONEntity.Friend = friend;
					
					IDictionary detaiDictionary = (IDictionary)friendListDictionary["detail"];
					UserStatusTableEntity userStatus = UserApiBroker.GetUserStatus( detaiDictionary );
					friendListJSONEntity.UserStatus = userStatus;

					// card_info is read from inside detail, not from the top-level entry.
					IDictionary userCardDictionary = (IDictionary)detaiDictionary["card_info"];
					UserCardTableEntity userCard = CardApiBroker.GetUserCard( userCardDictionary );
					friendListJSONEntity.UserCard = userCard;

					// Indexer assignment keyed by FriendId, so a repeated friend id keeps the last
					// entry instead of throwing.
					friendDictionary[friend.FriendId] = friendListJSONEntity;
				}
			}

			friendListStrategy.Execute( friendDictionary );
		}



		public void RequestAcceptFriendList( IAcceptFriendListStrategy acceptFriendListStrategy )
		{
			RequestAcceptFriendList( acceptFriendListStrategy, -1 );
		}
		/// <summary>
		/// Lists only entries with status 2; a type of -1 delivers the parsed list to the strategy,
		/// while any other value only stores the count for GetCountAcceptFriend and never calls the
		/// strategy.
		/// </summary>
		public void RequestAcceptFriendList( IAcceptFriendListStrategy acceptFriendListStrategy, int type )
		{
			this.acceptFriendListStrategy = acceptFriendListStrategy;

			IDictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("status", "2");
			if(type == -1) {
				StartCoroutine(GetJSON(PATH_LIST, RespondAcceptFriendList, parameters));
			}
			else {
				StartCoroutine(GetJSON(PATH_LIST, RespondAcceptFriendCount, parameters));
			}
		}

		/// <summary>
		/// -1 until a reply sets it, then the number of distinct friend ids in the last reply.
		/// </summary>
		protected int countAcceptFriend = -1;
		public void RespondAcceptFriendCount(string json)
		{
			UnityEngine.Debug.Log("*** RespondAcceptFriendList JSON = " + json);
			IList result = (IList)Json.Deserialize(json);
			IDictionary<uint, FriendListJSONEntity> friendDictionary = new Dictionary<uint, FriendListJSONEntity>();
			if (result != null) {
				foreach (IDictionary friendListDictionary in result) {
					FriendListJSONEntity friendListJSONEntity = new FriendListJSONEntity();
					
					FriendTableEntity friend = GetFriend( friendListDictionary );
					friendListJSONEntity.Friend = friend;
					
					IDictionary detaiDictionary = (IDictionary)friendListDictionary["detail"];
					UserStatusTableEntity userStatus = UserApiBroker.GetUserStatus( detaiDictionary );
					friendListJSONEntity.UserStatus = userStatus;
					
					IDictionary userCardDictionary = (IDictionary)detaiDictionary["card_info"];
					UserCardTableEntity userCard = CardApiBroker.GetUserCard( userCardDictionary );
					friendListJSONEntity.UserCard = userCard;
					
					friendDictionary[friend.FriendId] = friendListJSONEntity;
				}

				UnityEngine.Debug.Log("*** friendDictionary.Count : " + friendDictionary.Count);

				// Counts dictionary keys, so entries repeating a friend id count once; a reply
				// that is not an array sets 0.
				countAcceptFriend = friendDictionary.Count;

			} else {
				UnityEngine.Debug.Log("*** result null, count 0");
				countAcceptFriend = 0;
			}
		}
		
		/// <summary>
		/// Returns -1 while no reply has set the count, which lets a polling caller tell pending
		/// from zero.
		/// </summary>
		public int GetCountAcceptFriend
		{
			get {
				return countAcceptFriend;
			}
		}

		public void RespondAcceptFriendList(string json)
		{
			UnityEngine.Debug.Log("RespondAcceptFriendList JSON = " + json);
			IList result = (IList)Json.Deserialize(json);
			IDictionary<uint, FriendListJSONEntity> friendDictionary = new Dictionary<uint, FriendListJSONEntity>();
			if (result != null) {
				foreach (IDictionary friendListDictionary in result) {
					FriendListJSONEntity friendListJSONEntity = new FriendListJSONEntity();

					FriendTableEntity friend = GetFriend( friendListDictionary );
					friendListJSONEntity.Friend = friend;
					
					IDictionary detaiDictionary = (IDictionary)friendListDictionary["detail"];
					UserStatusTableEntity userStatus = UserApiBroker.GetUserStatus( detaiDictionary );
					friendListJSONEntity.UserStatus = userStatus;

					IDictionary userCardDictionary = (IDictionary)detaiDictionary["card_info"];
					UserCardTableEntity userCard = CardApiBroker.GetUserCard( userCardDictionary );
					friendListJSONEntity.UserCard = userCard;

					friendDictionary[friend.FriendId] = friendListJSONEntity;
				}

				UnityEngine.Debug.Log("*** friendDictionary.Count : " + friendDictionary.Count);
				// Also refreshes the count, but unlike RespondAcceptFriendCount leaves it
				// unchanged when the body is not an array.
				countAcceptFriend = friendDictionary.Count;
			}
			acceptFriendListStrategy.Execute( friendDictionary );
		}

		// ////////////////////////////////////////////////////////////////////////
		// ////////////////////////////////////////////////////////////////////////

		public void RequestFriendStatus( string userId, IFriendStatusStrategy friendStatusStrategy )
		{
			this.friendStatusStrategy = friendStatusStrategy;

			IDictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("friend_id", userId);

			StartCoroutine(GetJSON(PATH_STATUS, RespondFriendStatus, parameters));
		}
		
		public void RespondFriendStatus( string json )
		{
			UnityEngine.Debug.Log("RespondFriendStatus JSON = " + json);
			
			IDictionary result = (IDictionary)Json.Deserialize(json);

			// The deserialized object, possibly null, goes straight to the strategy.
			friendStatusStrategy.Execute( result );
		}

		// ////////////////////////////////////////////////////////////////////////
		// ////////////////////////////////////////////////////////////////////////

		public void RequestFriendRequest( uint userId, IFriendRequestStrategy friendRequestStrategy )
		{
			this.friendRequestStrategy = friendRequestStrategy;

			IDictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("friend_id", userId.ToString());

			StartCoroutine(GetJSON(PATH_REQUEST, RespondFriendRequest, parameters));
		}
		
		public void RespondFriendRequest( string json )
		{
			UnityEngine.Debug.Log("RespondFriendRequest JSON = " + json);
			// When an ApiException was recorded for the call, the strategy gets Fail instead of
			// Execute and the body is not parsed.
			if (null != this.apiException)
			{
				this.friendRequestStrategy.Fail(this.apiException);
				return;
			}
			
			IDictionary result = (IDictionary)Json.Deserialize(json);
			
			friendRequestStrategy.Execute( result );
		}

		// ////////////////////////////////////////////////////////////////////////
		// ////////////////////////////////////////////////////////////////////////

		public void RequestFriendAccept( uint userId, int status, IFriendAcceptStrategy friendAcceptStrategy )
		{
			this.friendAcceptStrategy = friendAcceptStrategy;

			IDictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("friend_id", userId.ToString());
			// status is sent as its decimal text, e.g. 1 becomes "1".
			parameters.Add("status", status.ToString());

			StartCoroutine(GetJSON(PATH_ACCEPT, RespondFriendAccept, parameters));
		}
		
		public void RespondFriendAccept( string json )
		{
			UnityEngine.Debug.Log("RespondFriendAccept JSON = " + json);
			if (null != this.apiException)
			{
				this.friendAcceptStrategy.Fail(this.apiException);
				return;
			}
			
			IDictionary result = (IDictionary)Json.Deserialize(json);
			
			friendAcceptStrategy.Execute( result );
		}
		
		// ////////////////////////////////////////////////////////////////////////
		// ////////////////////////////////////////////////////////////////////////

		public void RequestFriendDelete( uint userId, IFriendDeleteStrategy friendDeleteStrategy )
		{
			this.friendDeleteStrategy = friendDeleteStrategy;
			
			IDictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("friend_id", userId.ToString());

			StartCoroutine(GetJSON(PATH_DELETE, RespondFriendDelete, parameters));
		}
		
		public void RespondFriendDelete( string json )
		{
			UnityEngine.Debug.Log("RespondFriendDelete JSON = " + json);
			
			// Execute always receives 0; the body is only logged.
			friendDeleteStrategy.Execute( 0 );
		}
		
		// ////////////////////////////////////////////////////////////////////////
		// ////////////////////////////////////////////////////////////////////////
		
		public void RequestFriendFavorite( string favorite, string dissolve, IFriendFavoriteStrategy friendFavoriteStrategy )
		{
			this.friendFavoriteStrategy = friendFavoriteStrategy;
			
			IDictionary<string, string> parameters = new Dictionary<string, string>();
			// An empty string leaves its parameter out, so passing "" for dissolve sends only
			// favorite_ids.
			if( favorite != string.Empty ){
				parameters.Add("favorite_ids", favorite);
			}
			if( dissolve != string.Empty ){
				parameters.Add("dissolve_ids", dissolve);
			}

			StartCoroutine(GetJSON(PATH_FAVORITE, RespondFriendFavorite, parameters));
		}
		
		public void RespondFriendFavorite( string json )
		{
			UnityEngine.Debug.Log("RespondFriendFavorite JSON = " + json);
			
			// As with delete, completion is signalled with 0 and the reply is only logged.
			friendFavoriteStrategy.Execute( 0 );
		}
		
	}
	
	/// <summary>
	/// Holds the three parts parsed from one friend list entry: the friend row, the friend's user
	/// status and their card.
	/// </summary>
	public class FriendListJSONEntity
	{
		public FriendListJSONEntity()
		{
		}

		public FriendTableEntity Friend
		{
		get; set;
		}

		public UserStatusTableEntity UserStatus
		{
		get;set;
		}

		public UserCardTableEntity UserCard
		{
		get;set;
		}
	}

	/// <summary>
	/// Handles invitation codes; results go to a strategy and, via SendMessage, to components on
	/// the same GameObject.
	/// </summary>
	public class InviteApiBroker : ApiBroker 
	{

		private const string PATH_INVITE_CODE = "invitation/code";
		private const string PATH_INVITE_ACCEPT = "invitation/accept";

		private IInviteCodeStrategy inviteCodeStrategy;
		private IInviteAcceptStrategy inviteAcceptStrategy;

		public InviteApiBroker()
		{
		}
		
		void Start()
		{
		}

		void Update()
		{
		}
		
		public void RequestInviteCode( IInviteCodeStrategy inviteCodeStrategy ) 
		{
			this.inviteCodeStrategy = inviteCodeStrategy;
			StartCoroutine(GetJSON(PATH_INVITE_CODE, RespondInviteCode));
		}
		
		public void RespondInviteCode( string json ) 
		{
			// On an ApiException the strategy gets Fail and no message is sent.
			if (null != this.apiException)
			{
				this.inviteCodeStrategy.Fail(this.apiException);
				return;
			}

			UnityEngine.Debug.Log("RespondInviteCode JSON = " + json);
			
			//招待コードStringの処理
			IDictionary result = (IDictionary)Json.Deserialize(json);

			//招待コードの取得
			string inviteCodeStr = result["friend_code"].ToString();

			// Both friend_code and banner_url must be present, since ToString is called on each
			// value.
			string bannerURLStr = result["banner_url"].ToString();

			// The strategy runs first, then OnInviteCodeReceived is sent with no argument;
			// SendMessage's default option logs an error when no component handles it.
			this.inviteCodeStrategy.Execute(inviteCodeStr, bannerURLStr);
			
			//インビテーションActivityに招待コードを送ります
			gameObject.SendMessage("OnInviteCodeReceived");
		}
		
		public void RequestInviteAccept( string code, IInviteAcceptStrategy inviteAcceptStrategy ) 
		{

			this.inviteAcceptStrategy = inviteAcceptStrategy;

			IDictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("friend_code", code);

			StartCoroutine(GetJSON(PATH_INVITE_ACCEPT, RespondInviteAccept, parameters));
		}

		public void RespondInviteAccept( string json ) 
		{
			//友だちになる処理が成功したので、OnInviteAcceptReceivedを送る
			//失敗時はエラーのPopUpを出す
			if (null != this.apiException)
			{
				// Named ErrorNotice so OnErrorNoticeClose can find and destroy it by that name; it
				// is parented under the object named "UI Root" with unit scale.
				PopupOkMenu okmenu = PopupOkMenu.createInstance();
				okmenu.name = "ErrorNotice";
				okmenu.transform.parent = GameObject.Find("UI Root").transform;
				okmenu.transform.localScale = new Vector3(1,1,1);
				// The text says the invitation code is invalid and is shown for any ApiException.
				okmenu.setBodyText("招待コードが無効です。");
				okmenu.setCallBack("OnErrorNoticeClose", gameObject);
				// Both the generic callback and the close callback point to OnErrorNoticeClose on
				// this GameObject.
				okmenu.callBackClose.set( gameObject, "OnErrorNoticeClose" );
				okmenu.SetPriority(30);

				return;
			}

			UnityEngine.Debug.Log("RespondInviteAccept JSON = " + json);
			// Success is reported only through OnInviteAcceptReceived to this GameObject's
			// components.
			gameObject.SendMessage("OnInviteAcceptReceived");
		}

		public void OnErrorNoticeClose()
		{
			// Looks the popup up by name, so it destroys an object named ErrorNotice found in the
			// scene.
			UnityEngine.Object.Destroy(GameObject.Find("ErrorNotice"));
		}
	}
}
