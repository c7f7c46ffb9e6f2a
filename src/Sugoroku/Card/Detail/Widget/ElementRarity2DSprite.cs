/*
 * Chooses the emblem sprite for a card from its rarity and element and shows it on the attached
 * UISprite at depth 255. Owned cards get both values from the card service. Master cards use their
 * Rare and Attribute fields directly.
 */
using System;
using UnityEngine;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
namespace Sugoroku.Card.Detail.Widget
{
	public class ElementRarity2DSprite : MonoBehaviour
	{
		// Use this for initialization
		void Start () {}
		// Update is called once per frame
		void Update () {}

		public void SetElementRarity(UserCardTableEntity userCard)
		{
			GameObject gameObject = GameObject.Find("Card Application Context");
			var context = gameObject.GetComponent<CardApplicationContext>();

			var service = new CardApplicationService(context.MasterCardDictionary);
			var rarity = service.GetRarity(userCard);
			var element = service.GetElement(userCard);
			UISprite label = this.gameObject.GetComponent<UISprite>();
			// The sprite name comes from CardUtility.GetEmblemImageName for this rarity and
			// element pair.
			label.spriteName = CardUtility.GetEmblemImageName(rarity, element);
			label.depth=255;
		}
		public void SetElementRarity(MasterCardTableEntity masterCard)
		{
			var rarity = masterCard.Rare;
			var element = masterCard.Attribute;
			UISprite label = this.gameObject.GetComponent<UISprite>();
			label.spriteName = CardUtility.GetEmblemImageName(rarity, element);
			label.depth=255;
		}
	}
}
