/*
 * Shows the current friend count once the friend data has arrived.
 */
using System.Collections;
using UnityEngine;

namespace Sugoroku.Friend.List.Widget {
    public class CurrentFriendshipLabel : MonoBehaviour {
        public CurrentFriendshipLabel() {
        }

        /// <summary>
        /// Start runs as a coroutine. It yields one frame at a time while FriendDictionary is null,
        /// then writes GetFriendCount into the label, so the wait does not block the scene.
        /// </summary>
        private IEnumerator Start() {
            FriendApplicationContext friendApplicationContext = GameObject.Find("Friend Application Context").GetComponent<FriendApplicationContext>();
            UILabel currentFriendshipLabel = gameObject.GetComponent<UILabel>();
            while (friendApplicationContext.FriendDictionary == null) {
                yield return null;
            }
            currentFriendshipLabel.text = friendApplicationContext.GetFriendCount().ToString();
            Log.i("Current friendship label --> " + currentFriendshipLabel.text);
        }

        private void Update() {
        }
    }
}
