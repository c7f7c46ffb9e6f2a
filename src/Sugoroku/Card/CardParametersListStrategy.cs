/*
 * Logs, then stores the card parameters on the Card Application Context object; CardCategory's
 * static setup reads their category config, so this must run first.
 */
using Sugoroku.Api.Card;

using UnityEngine;

namespace Sugoroku.Card
{
	/// <summary>
	/// Card parameters list strategy.
	/// </summary>
	public class CardParametersListStrategy : ICardParametersListStrategy
	{
		public CardParametersListStrategy ()
		{
		}

		public void Execute (CardParametersListJSONEntity cardParameters)
		{
			Debug.Log ("CardParametersListStrategy Execute !");
			var cardCtx = GameObject.Find ("Card Application Context").GetComponent<CardApplicationContext> ();
			cardCtx.CardParameters = cardParameters;
		}
	}
}
