/*
 * Runs the character part of the evolution effect as a chain of NGUI tweens, and ends the effect
 * when tapped. ZoomNormally scales the sprite to 0.9 over half a second; when it finishes, the
 * magic square's FadeIn and then ZoomSlowly start. ZoomSlowly scales to 1.0 and hands off to the
 * magic square's AbsorbMaterial. FadeIn swaps in the evolved card's image and fades to opaque
 * after a one second delay, while FadeOut fades to transparent and then chains FadeIn. OnClick
 * restores the UI Root, stops the particles and opens the evolved card's detail.
 */
using UnityEngine;

using Sugoroku.Card;
using Sugoroku.Card.Evolution;

namespace Sugoroku.Card.Magic.Widget
{
    //*
    //* Character 2D Sprite
    //*
    public class Character2DSprite
        : MonoBehaviour
    {
        //*
        //* Constructor
        //*
        public
        Character2DSprite()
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
            //*
            //* Nothing to do
            //*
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

        //*
        //* On click
        //*
        void
        OnClick()
        {
            Debug.Log("Clicked --> " + gameObject.name);

            //*
            //* 進化エフェクトメッセージの背景をハイライト＆センタリング（ボタンイベントタップ範囲）
            //*
            GameObject.Find("UI Root").GetComponent<UIRootUndestroy>().SetDraw(true);
            // Re-enables what CardMagicAnimation.Start turned off, so the detail screen can be
            // seen and tapped.
            GameObject.Find("UI Root").GetComponent<UIRootUndestroy>().SetCollider(true);

            ParticleSystem ps =
                GameObject.Find("Evolution Particle System")
                    .GetComponent<ParticleSystem>();
            // Stop with no arguments halts new emission but lets existing particles finish their
            // lifetime.
            ps.Stop();

            CardApplicationController cardApplicationController =
                GameObject.Find("Card Application Controller")
                    .GetComponent<CardApplicationController>();

            CardEvolutionContext cardEvolutionContext =
                GameObject.Find("Card Application Context")
                    .GetComponent<CardEvolutionContext>();

            // The detail shown is the evolved card, not the base card displayed at the start.
            cardApplicationController.LoadCardDetail(
                cardEvolutionContext.UserEvolutionCard
            );
        }

        //*
        //* Zoom normally : 0.1f --> 0.9f
        //*
        public void
        ZoomNormally()
        {
            Debug.Log("Zoom normally !");

            GameObject targetObject =
                GameObject.Find("Character 2D Sprite");
            // Begin tweens from the object's current scale, 0.1 after CardMagicAnimation, to 0.9
            // in 0.5 seconds.
            TweenScale normalZoom =
                TweenScale.Begin(targetObject, 0.5f, new Vector3(0.9f, 0.9f, 0.9f));
            if (normalZoom != null) {
                Magic.Widget.MagicSquare2DSprite magicSquare2DSprite =
                    GameObject.Find("Magic Square 2D Sprite")
                        .GetComponent<Magic.Widget.MagicSquare2DSprite>();
                // Both handlers run when this zoom finishes, in the order added: the magic square
                // fades in first, then ZoomSlowly starts.
                EventDelegate.Add(normalZoom.onFinished,
                    magicSquare2DSprite.FadeIn);
                EventDelegate.Add(normalZoom.onFinished, ZoomSlowly);
            }
        }

        //*
        //* Zoom slowly : 0.9f --> 1.0f
        //*
        void
        ZoomSlowly()
        {
            Debug.Log("Zoom slowly !");

            GameObject targetObject =
                GameObject.Find("Character 2D Sprite");
            // This tween continues from 0.9 to 1.0 over another 0.5 seconds on the same target.
            TweenScale slowlyZoom =
                TweenScale.Begin(targetObject, 0.5f, new Vector3(1.0f, 1.0f, 1.0f));
            if (slowlyZoom != null) {
                Magic.Widget.MagicSquare2DSprite magicSquare2DSprite =
                    GameObject.Find("Magic Square 2D Sprite")
                        .GetComponent<Magic.Widget.MagicSquare2DSprite>();
                // Set replaces the whole onFinished list, so the FadeIn and ZoomSlowly handlers
                // added by ZoomNormally do not fire again when this tween ends.
                EventDelegate.Set(slowlyZoom.onFinished,
                    magicSquare2DSprite.AbsorbMaterial);
            }
        }

        //*
        //* Fade in
        //*
        public void
        FadeIn()
        {
            Debug.Log("Fade in !");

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
                CardUtility.LoadCharacterImage(cardEvolutionContext.UserEvolutionCard.CardId);

            //*
            //* Change card image as evolution card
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
            // The evolved card's image replaces the base card's on the same sprite, which keeps
            // its current scale and depth.
            ui2dSprite.sprite2D = sprite;
            texture2D = null;

            //*
            //* Fade in at 1.0f seconds since changed card image
            //*
            TweenColor tweenColor =
                TweenColor.Begin(gameObject, 1.0f, new Color(1.0f, 1.0f, 1.0f, 1.0f));
            // With this delay the color reaches full opacity two seconds after FadeIn starts: one
            // second of waiting, then one second of tweening.
            tweenColor.delay = 1.0f;
            // Removes FadeIn from this tween's onFinished, undoing the link FadeOut sets, so the
            // fade-in does not call itself again when it ends.
            EventDelegate.Remove(tweenColor.onFinished, FadeIn);
        }

        //*
        //* Fade out
        //*
        public void
        FadeOut()
        {
            Debug.Log("Fade out !");

            TweenColor tweenColor =
                TweenColor.Begin(gameObject, 1.0f, new Color(1.0f, 1.0f, 1.0f, 0.0f));
            if (tweenColor != null) {
                // Set makes FadeIn the only finish handler, so after the fade to transparent the
                // image is swapped and faded back in.
                EventDelegate.Set(tweenColor.onFinished, FadeIn);
            }
        }
    }
}
