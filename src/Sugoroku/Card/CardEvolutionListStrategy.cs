/*
 * Execute stores the evolution card dictionary on the CardApplicationContext component of the
 * scene object named Card Application Context, replacing any earlier one.
 */
using System.Collections;
using System.Collections.Generic;

using Sugoroku.Api.Card;
using Sugoroku.Api.Db.Master;

using UnityEngine;

namespace Sugoroku.Card
{
	public class CardEvolutionListStrategy : ICardEvolutionListStrategy
	{
		public CardEvolutionListStrategy ()
		{
		}

		public void Execute (IDictionary<int, CardEvolutionTableEntity> evolutionCardDictionary)
		{
			var cardCtx = GameObject.Find ("Card Application Context").GetComponent<CardApplicationContext> ();
			cardCtx.EvolutionCardDictionary = evolutionCardDictionary;
		}
	}
}
