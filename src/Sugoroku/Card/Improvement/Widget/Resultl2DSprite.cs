/*
 * Picks the result banner for the growing screen. On Start it compares the grown card's level with
 * the base card's and puts one of two Resources images into this object's UI2DSprite.
 */
using UnityEngine;
using Sugoroku.Card;

namespace Sugoroku.Card.Improvement.Widget  {
	public class Resultl2DSprite : MonoBehaviour {
		private void Start() {
			CardApplicationController cardApplicationController = GameObject.Find("Card Application Controller").GetComponent<CardApplicationController>();
			CardApplicationContext cardApplicationContext = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
			Texture2D texture = null;
			Sprite sprite = null;
			Sugoroku.Card.Growing.CardGrowingContext cardGrowingContext = cardApplicationContext.GetComponent<Sugoroku.Card.Growing.CardGrowingContext>();
			// Only a strict level rise picks the Improvement image, and equal levels pick Success.
			if (cardGrowingContext.GrowingCard.Level > cardGrowingContext.BaseCard.Level) {
				// レベルが上がった場合
				texture = (Texture2D)Resources.Load("Image/Card/Improvement");
				// Takes a 460 by 110 pixel area from the texture's bottom-left corner, with its
				// pivot at bottom-left and 100 pixels per unit.
				sprite = Sprite.Create(texture, new Rect(0, 0, 460, 110), new Vector2(0 , 0), 100, 1, SpriteMeshType.FullRect);
			} else {
				// レベルが上がらなかった場合
				texture = (Texture2D)Resources.Load("Image/Card/Success");
			    sprite = Sprite.Create(texture, new Rect(0, 0, 420, 110), new Vector2(0 , 0), 100, 1, SpriteMeshType.FullRect);
			}
			// 結果を表示
			UI2DSprite ui2DSprite = gameObject.GetComponent<UI2DSprite>();
			ui2DSprite.sprite2D = sprite;
			// A very high depth draws the banner above widgets with lower depth.
			ui2DSprite.depth = 32767;
			texture = null;
		}
		
		private void Update () {
		}
	}
}
