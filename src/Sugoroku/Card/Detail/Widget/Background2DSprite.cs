/*
 * Fills the card detail background with the rarity-based image from
 * CardUtility.LoadBackgroundImage, wrapped in a new Sprite on this object's UI2DSprite.
 */
using UnityEngine;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Detail.Widget
{
    public class Background2DSprite : MonoBehaviour
    {
        public Background2DSprite()
        {
        }

        void Start()
        {
        }
    
        void Update()
        {
        }

        public void SetBackground(UserCardTableEntity userCard)
        {
            CardApplicationContext cardContext = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
            CardApplicationService cardService = new CardApplicationService(cardContext.MasterCardDictionary);
            // For a user card, the rarity comes from CardApplicationService over the master card
            // table; the master overload reads Rare directly.
            int rarity = cardService.GetRarity(userCard);

			Texture2D tx = CardUtility.LoadBackgroundImage(rarity);
			// The sprite covers the whole texture, with its pivot at the bottom-left corner and
			// 100 pixels per unit.
			Sprite v_sprite = Sprite.Create(tx, new Rect(0, 0, tx.width, tx.height), new Vector2(0, 0), 100);
			UI2DSprite v_UI2DSprite = gameObject.GetComponent<UI2DSprite>();
			v_UI2DSprite.sprite2D = v_sprite;
			// Depth 0 keeps the background beneath widgets of higher depth in the same panel.
			v_UI2DSprite.depth = 0;
			tx = null;
        }

        public void SetBackground(MasterCardTableEntity masterCard)
        {
			int rarity = masterCard.Rare;
			
			Texture2D tx = CardUtility.LoadBackgroundImage(rarity);
			Sprite v_sprite = Sprite.Create(tx, new Rect(0, 0, tx.width, tx.height), new Vector2(0, 0), 100);
			UI2DSprite v_UI2DSprite = gameObject.GetComponent<UI2DSprite>();
			v_UI2DSprite.sprite2D = v_sprite;
			v_UI2DSprite.depth = 0;
			tx = null;
        }
    }
}
