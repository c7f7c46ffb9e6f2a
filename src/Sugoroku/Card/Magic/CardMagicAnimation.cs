/*
 * Starts the evolution effect when its object starts. It hides and disables the persistent UI
 * Root, shows the base card's character image on the Character 2D Sprite at one tenth scale, and
 * calls Character2DSprite.ZoomNormally to begin the tween chain. The base card is read from the
 * evolution context on Card Application Context, so that context must already hold it.
 */
using UnityEngine;

using Sugoroku.Card;
using Sugoroku.Card.Evolution;

namespace Sugoroku.Card.Magic
{
    //*
    //* Card magic animation
    //*
    public class CardMagicAnimation
        : MonoBehaviour
    {
        //*
        //* Constructor
        //*
        public
        CardMagicAnimation()
        {
            //*
            //* Nothing to do
            //*
        }

        //*
        //* Private member methods
        //*	Events
        //*
        void
        Start()
        {
            Debug.Log("Card magic animation !");

            // Drawing and colliders are turned off together here. Character2DSprite.OnClick turns
            // both back on.
            GameObject.Find("UI Root").GetComponent<UIRootUndestroy>().SetDraw(false);
            GameObject.Find("UI Root").GetComponent<UIRootUndestroy>().SetCollider(false);

            //*
            //* Get user evolution card
            //*
            CardEvolutionContext cardEvolutionContext =
                GameObject.Find("Card Application Context")
                    .GetComponent<CardEvolutionContext>();

            //*
            //* Load character image from user card id
            //*
            Texture2D texture2D =
                CardUtility.LoadCharacterImage(cardEvolutionContext.BaseCard.CardId);

            //*
            //* Change card image as base card
            //*
            Sprite sprite = Sprite.Create(
                texture2D,
                new Rect(0, 0, texture2D.width, texture2D.height),
                new Vector2(0, 0),
                100
            );
            UI2DSprite ui2dSprite =
                GameObject.Find("Character 2D Sprite")
                    .GetComponent<UI2DSprite>();
            // The sprite covers the whole texture, with its pivot at the bottom-left corner and
            // 100 pixels per unit.
            ui2dSprite.sprite2D = sprite;
            ui2dSprite.depth = 255;
            // Scale starts at 0.1 so that ZoomNormally can grow it to 0.9 over half a second.
            ui2dSprite.gameObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            texture2D = null;

            //*
            //* Zoom normally : 0.1f --> 0.9f
            //*
            Sugoroku.Card.Magic.Widget.Character2DSprite character2DSprite =
                GameObject.Find("Character 2D Sprite")
                    .GetComponent<Sugoroku.Card.Magic.Widget.Character2DSprite>();
            character2DSprite.ZoomNormally();
        }

        //*
        //* Update is called once per frame
        //*
        void
        Update()
        {
            //*
            //* Nothing to do
            //*
        }
    }
}
