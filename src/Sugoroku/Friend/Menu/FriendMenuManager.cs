/*
 * Sets up the friend menu scene on start: hides the sub-header back button, passing true and
 * false, and starts the friend menu background music.
 */
using UnityEngine;

namespace Sugoroku.Friend.Menu {
    public class FriendMenuManager : MonoBehaviour {
        public FriendMenuManager() {
        }

        private void Start() {
            SubHeader subHeader = GameObject.Find("SubHeader").GetComponent<SubHeader>();
            subHeader.HideBackButton(true, false);        
            SoundPlayer.playSoundBGM(SoundDefine.BGM.FRIEND_MENU, true);
        }
        
        private void Update() {
        }
    }
}
