/*
 * Keeps this sprite upright: every frame, Update sets its world rotation back to identity. This
 * undoes any rotation inherited from a parent or applied elsewhere since the last frame.
 */
using UnityEngine;

/// <summary>
/// 吸収される2Dスプライト
/// </summary>
namespace Sugoroku.Card.Animation.Widget
{
    public class AbsorptionCard2DSprite : MonoBehaviour
    {
        /**
         * <summary>コンストラクタ</summary>
         */
        public AbsorptionCard2DSprite()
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
            gameObject.transform.rotation = Quaternion.Euler(0, 0, 0);
        }
    }
}
