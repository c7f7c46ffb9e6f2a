/*
 * At start, writes the player's friend limit into the label. The value is FriendMax from the user
 * status held by the User Api Broker object, so that status must already be loaded.
 */
using UnityEngine;

namespace Sugoroku.Friend.List.Widget {
    public class MaxFriendshipLabel : MonoBehaviour {
        public MaxFriendshipLabel() {
        }

        private void Start() {
            UserApiBroker userApiBroker = GameObject.Find("User Api Broker").GetComponent<UserApiBroker>();
            int maxFriend = userApiBroker.userStatusTableEntity.FriendMax; 
            UILabel maxFriendshipLabel = gameObject.GetComponent<UILabel>();
            maxFriendshipLabel.text = maxFriend.ToString();
            Log.i("Friend max --> " + maxFriendshipLabel.text);
        }
        
        private void Update() {
        }
    }
}
