/*
 * Holds each card category's name and two growth coefficients, built once from the card
 * parameters' category config and looked up by category number. The static constructor finds the
 * Card Application Context object and reads its CardParameters, so those must be loaded before the
 * type is first used. An exception there leaves the type unusable for the rest of the run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Sugoroku.Api.Data;
using Sugoroku.Api.Db.Master;

namespace Sugoroku.Card
{
	public class CardCategory
	{
		private static readonly IDictionary<uint, CardCategory> cardCategoryDictionary;

		/// <summary>
		/// Cardcategoryをココで作るよ
		/// </summary>
		/// <param name="configCardCategory">Config card category.</param>
		private CardCategory (ConfigCardCategoryTableEntity configCardCategory)
		{
			this.Category = configCardCategory.Category;
			this.Name = configCardCategory.Name;
			this.GrowingCoefficient1 = configCardCategory.Growth1;
			this.GrowingCoefficient2 = configCardCategory.Growth2;
		}

		static CardCategory ()
		{
			cardCategoryDictionary = new Dictionary<uint, CardCategory> ();
			//本当は持たないで下さいね
			var cardCtx = UnityEngine.GameObject.Find ("Card Application Context").GetComponent<CardApplicationContext> ();
			var configCardCategoryDictionary = cardCtx.CardParameters.ConfigCardCategoryDictionary;
			foreach (var configCardCateogry in configCardCategoryDictionary.Values) {
				// A repeated Category value keeps the last config entry.
				cardCategoryDictionary [configCardCateogry.Category] = new CardCategory (configCardCateogry);
			}
		}

		public uint Category  {
			get;
			private set;
		}

		public string Name {
			get;
			private set;
		}

		public double GrowingCoefficient1 {
			get;
			private set;
		}

		public double GrowingCoefficient2 {
			get;
			private set;
		}

		public static CardCategory getInstance (uint category)
		{
			// An unknown category throws KeyNotFoundException.
			return cardCategoryDictionary [category];
		}

	}
}
