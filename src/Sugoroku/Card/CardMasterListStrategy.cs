/*
 * Stores the master card dictionary on the CardApplicationContext component of the scene object
 * named Card Application Context, replacing the previous dictionary, so the latest call wins.
 */
using System.Collections;
using System.Collections.Generic;

using Sugoroku.Api.Card;
using Sugoroku.Api.Db.Master;

using UnityEngine;

namespace Sugoroku.Card
{
	/// <summary>
	/// Card master list strategy.
	/// </summary>
	public class CardMasterListStrategy : ICardMasterListStrategy
	{
		public CardMasterListStrategy ()
		{
		}

		public void Execute (IDictionary<int, CardMasterListJSONEntity> masterCardDictionary)
		{
			var cardCtx = GameObject.Find ("Card Application Context").GetComponent<CardApplicationContext> ();
			cardCtx.MasterCardDictionary = masterCardDictionary;
		}

		public void Execute (IDictionary<int, MasterCardTableEntity> masterCardDictionary)
		{

		}
	}
}
