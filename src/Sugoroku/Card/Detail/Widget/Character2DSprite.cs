/*
 * Loads a card's character image by card id and shows it as a sprite on the attached UI2DSprite at
 * depth 255. The user-card overload also resizes the widget to the image; the master-card overload
 * keeps the widget's current size.
 */
using UnityEngine;
namespace Sugoroku.Card.Detail.Widget {
	public class Character2DSprite : MonoBehaviour {
		// Use this for initialization
		void Start () {}
		// Update is called once per frame
		void Update () {}
        public void SetCharacter(Sugoroku.Api.Db.User.UserCardTableEntity userCard) {
            Texture2D   texture2D = CardUtility.LoadCharacterImage(userCard.CardId);
            // The rect covers the whole texture. The pivot is the bottom-left corner (0,0), with
            // 100 pixels per unit and a full-rect mesh.
            Sprite      sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.0f, 0.0f), 100, 1, SpriteMeshType.FullRect);
            UI2DSprite  ui2DSprite = gameObject.GetComponent<UI2DSprite>();

            ui2DSprite.sprite2D = sprite;
            // Widget width and height are set to the texture's pixel size, for example 512 by 512.
            ui2DSprite.width = texture2D.width;
            ui2DSprite.height = texture2D.height;
            ui2DSprite.depth = 255;
            texture2D = null;
		}
        public void SetCharacter(Sugoroku.Api.Db.Master.MasterCardTableEntity masterCard) {
            // Same sprite setup as the user-card overload, but width and height are left
            // unchanged.
            Texture2D   texture2D = CardUtility.LoadCharacterImage(masterCard.CardId);
            Sprite      sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.0f, 0.0f), 100, 1, SpriteMeshType.FullRect);
            UI2DSprite  ui2DSprite = gameObject.GetComponent<UI2DSprite>();

            ui2DSprite.sprite2D = sprite;
            ui2DSprite.depth = 255;
            texture2D = null;
        }
	}
}
