/*
 * On start, points this panel's UIAnchor at the persistent main header base, so the panel anchors
 * to that header instead of its own container.
 */
using UnityEngine;

namespace Sugoroku.Card.Widget
{
    public class ServiceHeaderPanel : MonoBehaviour
    {
        void Start()
        {
            /* Anchorのコンテナを動的に付け替え */
            // Anchorコンテナ取得
            var anchorContainer = GameObject.Find("UnDestroyObjects/MainHeader/Base");

            // 動的に付け替え
            var uiAnchor = this.gameObject.GetComponent<UIAnchor>();
            uiAnchor.container = anchorContainer;
        }

        void Update()
        {

        }
    }
}
