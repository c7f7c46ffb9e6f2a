/*
 * Sets this object's particle renderer to the Default sorting layer at startup, a different layer
 * from the one FrontParticleSystem uses. Without ExecuteInEditMode, this happens only in play
 * mode.
 */
using UnityEngine;

/// <summary>
/// une parcticule à l'arrière
/// </summary>
namespace Sugoroku.Card.Animation
{
    public class RearParticleSystem : MonoBehaviour
    {
        /**
         * <summary>コンストラクタ</summary>
         */
        public RearParticleSystem()
        {
        }

        /**
         * <summary>スタートアップ</summary>
         */
        private void Start()
        {
            gameObject.particleSystem.renderer.sortingLayerName = "Default";
        }

        /**
         * <summary>更新</summary>
         */
        private void Update()
        {
        }
    }
}
