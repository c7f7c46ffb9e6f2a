/*
 * Takes the user's card list, keyed by uint id, and hands it to the CardApplicationContext found
 * in the scene, replacing the dictionary the context held before.
 */
using System;
using System.Collections.Generic;
using Sugoroku.Api.Card;
using Sugoroku.Api.Db.User;
using UnityEngine;

namespace Sugoroku.Card
{
	public class CardUserListStrategy : ICardUserListStrategy
	{
		public CardUserListStrategy ()
		{
		}
		public void Execute (IDictionary<UInt32, UserCardTableEntity> userCardDictionary)
		{
			CardApplicationContext context = GameObject.Find ("Card Application Context").GetComponent<CardApplicationContext> ();
			context.UserCardDictionary = userCardDictionary;
		}
	}
}
