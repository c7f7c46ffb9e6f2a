/*
 * Tap handler for one friend row: it records which friend was chosen and opens the friend_detail
 * scene.
 */
using Sugoroku.Friend.List;
using UnityEngine;

namespace Sugoroku.Friend.List.Widget {
    public class FriendButton : MonoBehaviour {
        public FriendButton() {
        }

        /// <summary>
        /// FriendGrid sets this when it builds the row; it is the key looked up in FriendDictionary
        /// on tap.
        /// </summary>
        public uint FriendId {
            get;
            set;
        }

        private void Start() {
        }
        
        private void Update() {
        }

        private void OnClick() {
            Log.i("Clicked --> " + gameObject.name);
            SoundPlayer.playSoundSE(SoundDefine.SE.TOUCH, true);

            FriendApplicationContext friendApplicationContext = GameObject.Find("Friend Application Context").GetComponent<FriendApplicationContext>();
            FriendListContext friendListContext = friendApplicationContext.GetComponent<FriendListContext>();
            // The indexer throws KeyNotFoundException if this ID is no longer in the dictionary.
            friendListContext.SelectedFriend = friendApplicationContext.FriendDictionary[FriendId];
            FriendApplicationController friendApplicationController = GameObject.Find("Friend Application Controller").GetComponent<FriendApplicationController>();
            // friend_list goes onto the controller's scene stack before the fade, so the
            // controller keeps the origin of this visit.
            friendApplicationController.PushFriendScene("friend_list");
            friendApplicationController.IsClickedDetail = false;
			SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("friend_detail", ConstManager.FADE_INOUT_SPD);
        }
    }
}
