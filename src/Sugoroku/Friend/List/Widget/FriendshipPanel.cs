/*
 * Anchors this panel to the Friend button in the persistent main footer, so its position follows
 * that button.
 */
using UnityEngine;

namespace Sugoroku.Friend.List.Widget {
    public class FriendshipPanel : MonoBehaviour {
        public FriendshipPanel() {
        }

        private void Start() {

            GameObject footer = GameObject.Find("UnDestroyObjects/MainFooter/Base/Friend");
            UIAnchor uiAnchor = gameObject.GetComponent<UIAnchor>();
            uiAnchor.container = footer;
        }
        
        private void Update() {
        }
    }
}
