/*
 * Brings the result sprite up into view when a card gains a level; SetSlider calls Rise once,
 * before the level sweeps.
 */
using UnityEngine;
using Sugoroku.Card.Growing;

/// <summary>
/// ランク上げResultスプライト
/// </summary>
namespace Sugoroku.Card.Absorption.Widget
{
    public class Result2DSprite : MonoBehaviour
    {
        /**
         * <summary>コンストラクタ</summary>
         */
        public Result2DSprite()
        {
        }

        /**
         * <summary>スタートアップ</summary>
         */
        private void Start()
        {
        }

        /**
         * <summary>更新</summary>
         */
        private void Update()
        {
        }

        /**
         * 立ち上がる処理
         */
        public void Rise()
        {
            // The sprite is first snapped to y = -150, so every rise starts from the same place
            // even if an earlier tween left it higher.
            gameObject.transform.localPosition =
                new Vector3(gameObject.transform.localPosition.x,
                            -150.0f,
                            gameObject.transform.localPosition.z);
            // It then tweens from there to y = 50 over 0.5 seconds, a rise of 200 units, keeping x
            // and z.
            TweenPosition.Begin(gameObject, 0.5f,
                                new Vector3(gameObject.transform.localPosition.x,
                                            50.0f,
                                            gameObject.transform.localPosition.z));
        }
    }
}
