/*
 * Puts this object's particles on a named sorting layer when the object starts. ExecuteInEditMode
 * makes Start run in the editor too, so the layer is applied while editing.
 */
using UnityEngine;

/// <summary>
/// une parcticule sur le devant
/// </summary>
namespace Sugoroku.Card.Animation
{
    [ExecuteInEditMode]
    public class FrontParticleSystem : MonoBehaviour
    {
        /**
         * <summary>コンストラクタ</summary>
         */
        public FrontParticleSystem()
        {
        }

        /**
         * <summary>スタートアップ</summary>
         */
        private void Start()
        {
            gameObject.particleSystem.renderer.sortingLayerName = "Perticle";
        }

        /**
         * <summary>更新</summary>
         */
        private void Update()
        {
        }
    }
}
