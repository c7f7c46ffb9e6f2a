/*
 * Opens the friend-invite scene. Once the app version check answers, Update either hides the
 * button or moves it one step below the Search button. A tap locks input, makes sure a
 * FriendInviteContext sits on the Friend Application Context object, resets the friend scene stack
 * with friend_menu and fades to friend_invite.
 */
using Sugoroku.Friend.Invite;
using UnityEngine;

namespace Sugoroku.Friend.Menu.Widget {
    public class InvitationButton : MonoBehaviour {
        public InvitationButton() {
        }

        private int flagSetMenu = -1;

        private void Start() {
        }
        
        private void Update() {
            // While checkForVerUp returns -1, the button is left alone and the check repeats next
            // frame; any other result is handled once, after which flagSetMenu is 1.
            if(flagSetMenu == -1 && AppVersionChecker.checkForVerUp(Sugoroku.Api.ApiBroker.LatestVersion) != -1){
                if(AppVersionChecker.checkForVerUp(Sugoroku.Api.ApiBroker.LatestVersion) == 1){
                    // 友達を招待するメニューを非表示に
                    this.gameObject.SetActive(false);
                }else{
                    Vector3 pos_search = GameObject.Find("UI Root").transform.Find("Search Button").gameObject.transform.localPosition;
                    Vector3 pos_accep = GameObject.Find("UI Root").transform.Find("Acceptation Button").gameObject.transform.localPosition;
                    float dif = System.Math.Abs( pos_search.y - pos_accep.y );                    
                    // The step is the Search-to-Acceptation gap: Search y 100 and Acceptation y 40
                    // give a gap of 60 and a y of 40.
                    this.gameObject.transform.localPosition = new Vector3( pos_search.x, pos_search.y - dif*1.0f, pos_search.z );
                }
                flagSetMenu = 1;
            }
        }

        private void OnClick() {
            Debug.Log("Clicked --> " + gameObject.name);
            FooterConfig.IsEnableTouch = false;
            var root = GameObject.Find("UI Root");
            if (root != null) {
                SceneTransit.SetAllCollider(root, false);
            }
            SoundPlayer.playSoundSE(SoundDefine.SE.TOUCH, true);
            FriendApplicationContext friendApplicationContext = GameObject.Find("Friend Application Context").GetComponent<FriendApplicationContext>();
            
            FriendInviteContext  friendInviteContext = friendApplicationContext.GetComponent<FriendInviteContext>();
            // The context is added only when it is missing, so repeated taps do not stack
            // components on the shared object.
            if (friendInviteContext == null) {
                friendInviteContext = friendApplicationContext.gameObject.AddComponent<FriendInviteContext>();
            }
            
            FriendApplicationController friendApplicationController = GameObject.Find("Friend Application Controller").GetComponent<FriendApplicationController>();
            friendApplicationController.InitializeFriendSceneStack();
            friendApplicationController.PushFriendScene("friend_menu");
            friendApplicationController.CurrentFriendService = FriendServices.INVITATION;
			SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("friend_invite", ConstManager.FADE_INOUT_SPD);
        }
    }
}
