/*
 * Builds mailList from a mail list API response, joining each mail with its sender's status and
 * card records, then sends OnMailListReceived to its GameObject. Execute first indexes every entry
 * of the user array by user id. It then walks the mail array and attaches the matching records by
 * sender id. A null response still yields an empty list and the same message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sugoroku;
using Sugoroku.Api.Mail;
using Sugoroku.Api.Db.User;
using Sugoroku.Api.Card;

public class MailListStrategy : MonoBehaviour, IMailListStrategy
{
	public Dictionary<uint, Sugoroku.Api.Mail.UserMailJSONEntity> mailList = null;
	/// <summary>
	/// Starts at -1 and is only read or written through CountMail; Execute never touches it.
	/// </summary>
	int countMail = -1;

	public int CountMail
	{
		get { return countMail; }
		set { countMail = value; }
	}

	#region IMailListStrategy implementation
	public void Execute(IDictionary param)
	{
		// 送られてきた際は、dictionaryで。送られて来ない時はnullで
		mailList = new Dictionary<uint, UserMailJSONEntity> ();
		if (param == null) {
			// ここで抜ける
			gameObject.SendMessage( "OnMailListReceived" );
			return;
		}

		// ユーザー情報を保管
		Dictionary<uint, UserStatusTableEntity> userStatusEntities = new Dictionary<uint, UserStatusTableEntity>();
		Dictionary<uint, UserCardTableEntity> userCardEntities = new Dictionary<uint, UserCardTableEntity>();
		IList resultUserList = (IList)param["user"];
		foreach ( IDictionary eachUser in resultUserList )
		{
			// ユーザーステータス
			UserStatusTableEntity userStatusTableEntity = UserApiBroker.GetUserStatus(eachUser);
			// A user id that appears twice makes Add throw.
			userStatusEntities.Add((uint)userStatusTableEntity.UserId, userStatusTableEntity);
			
			// ユーザーカード
			IDictionary cardInfo = (IDictionary)eachUser["card_info"];
			UserCardTableEntity userCardTableEntity = CardApiBroker.GetUserCard( cardInfo );
			userCardEntities.Add( (uint)userCardTableEntity.UserId, userCardTableEntity );
		}

		// メール情報を保管
		IList mailUserList = (IList)param["mail"];
		foreach ( IDictionary eachMail in mailUserList )
		{
			UserMailJSONEntity mailEntity = new UserMailJSONEntity();
			mailEntity.UserMail = MailApiBroker.GetUserMail( eachMail );
			
			// Senders missing from the user array leave UserStatus and UserCard unset on the
			// entry.
			if ( userStatusEntities.ContainsKey(mailEntity.UserMail.SenderId) )
			{
				mailEntity.UserStatus = userStatusEntities[mailEntity.UserMail.SenderId];
			}
			if ( userCardEntities.ContainsKey(mailEntity.UserMail.SenderId) )
			{
				mailEntity.UserCard = userCardEntities[mailEntity.UserMail.SenderId];
			}
			// Keyed by MailId, so a duplicate mail id throws.
			mailList.Add( mailEntity.UserMail.MailId, mailEntity );
		}

		gameObject.SendMessage( "OnMailListReceived" );
	}
	#endregion

	#region IApiStrategy implementation
	public void Fail(Sugoroku.Api.ApiException apiException)
	{
	}
	#endregion

	
	// Use this for initialization
	void Start()
	{
	
	}

	// Update is called once per frame
	void Update()
	{
	
	}

}
