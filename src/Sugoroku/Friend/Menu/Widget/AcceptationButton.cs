/*
 * Opens the friend-request acceptance scene and shows how many requests are waiting. Start hides
 * the badge and asks a FriendApiBroker, placed on a new GameObject, for the accept list through an
 * AcceptFriendListStrategy on this button. Update polls the broker's count until it is above zero,
 * then shows it on both this badge and the footer's Friend badge.
 */
using Sugoroku.Api.Friend;
using UnityEngine;

namespace Sugoroku.Friend.Menu.Widget {
    public class AcceptationButton : MonoBehaviour {
        public AcceptationButton() {
        }

        /// <summary>
        /// Badge under the button, hidden until a count arrives.
        /// </summary>
        private GameObject BadgeFriendCount;
        private UILabel cFriendCount;
        private FriendApiBroker friendApiBroker;
        /// <summary>
        /// The strategy handed to the broker; it is the AcceptFriendListStrategy component added to
        /// this button.
        /// </summary>
        private IAcceptFriendListStrategy friendRequest;

        /// <summary>
        /// Stays -1 until the badges are filled, then becomes 1 so Update stops touching them.
        /// </summary>
        private int flagSetBadge = -1;
        private void Start() {
            BadgeFriendCount = GameObject.Find("UI Root").transform.Find("Acceptation Button/Badge").gameObject;
            cFriendCount = BadgeFriendCount.transform.Find("Value").GetComponent<UILabel>();
            // Alpha 0 plus an inactive state keep the badge out of sight until Update has a count.
            BadgeFriendCount.gameObject.GetComponent<UI2DSprite>().alpha = 0.0f;
            BadgeFriendCount.SetActive(false);

            GameObject objAPI = new GameObject();
            friendApiBroker = objAPI.AddComponent<FriendApiBroker>();
            friendRequest = gameObject.AddComponent<AcceptFriendListStrategy>();

            friendApiBroker.RequestAcceptFriendList(friendRequest,0);
        }
        
        private void Update() {
            // Checked every frame while the count is zero or below; if no requests ever arrive,
            // both badges stay hidden.
            if(flagSetBadge == -1 && 0 < friendApiBroker.GetCountAcceptFriend){

                GameObject BadgeFriendCountInFooter = GameObject.Find("UI Root").transform.Find("UnDestroyObjects/MainFooter/Base/Friend/Badge").gameObject;
                UILabel cFriendCountInFooter = BadgeFriendCountInFooter.transform.Find("Value").GetComponent<UILabel>();
                BadgeFriendCountInFooter.SetActive(true);

                BadgeFriendCount.SetActive(true);

                // Counts above 50 show as "50+": 51 reads "50+", while 50 reads "50".
                if( 50 < friendApiBroker.GetCountAcceptFriend ){
                    cFriendCount.text = "50+";
                    cFriendCountInFooter.text = "50+";
                }else{
                    cFriendCount.text = friendApiBroker.GetCountAcceptFriend.ToString();
                    cFriendCountInFooter.text = friendApiBroker.GetCountAcceptFriend.ToString();    
                }
                BadgeFriendCount.gameObject.GetComponent<UI2DSprite>().alpha = 255.0f;
                BadgeFriendCountInFooter.gameObject.GetComponent<UI2DSprite>().alpha = 255.0f;

                flagSetBadge = 1;
            }
        }

        private void OnClick() {
            Debug.Log("Clicked --> " + gameObject.name);
            // Footer touch and every collider under UI Root go off before the fade, so the screen
            // ignores further taps.
            FooterConfig.IsEnableTouch = false;
            var root = GameObject.Find("UI Root");
            if (root != null) {
                SceneTransit.SetAllCollider(root, false);
            }
            SoundPlayer.playSoundSE(SoundDefine.SE.TOUCH, true);
            FriendApplicationController friendApplicationController = GameObject.Find("Friend Application Controller").GetComponent<FriendApplicationController>();
            friendApplicationController.InitializeFriendSceneStack();
            friendApplicationController.PushFriendScene("friend_menu");
            friendApplicationController.CurrentFriendService = FriendServices.ACCEPTATION;
            friendApplicationController.IsClickedDetail = false;
            SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("friend_acceptation", ConstManager.FADE_INOUT_SPD);
        }
    }
}
