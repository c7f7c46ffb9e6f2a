/*
 * Fills the friend list grid. Start asks FriendApiBroker for the list and passes this GameObject.
 * OnFriendListReceived builds one row per entry in FriendApplicationContext.FriendDictionary, lays
 * the rows out, turns off the grid's collider and limits its anchor to a single run.
 */
using System.Collections.Generic;
using Sugoroku.Api;
using Sugoroku.Api.Friend;
using UnityEngine;

namespace Sugoroku.Friend.List.Widget {
    public class FriendGrid : MonoBehaviour {
        public FriendGrid() {
        }

        private void Start() {
            FriendApiBroker.RequestFriendList(gameObject);
        }
        
        private void Update() {
        }

        public void OnFriendListReceived() {
            UIGrid grid = gameObject.GetComponent<UIGrid>();
            grid.Reposition();
            FriendApplicationContext friendApplicationContext = GameObject.Find("Friend Application Context").GetComponent<FriendApplicationContext>();
            IDictionary<uint, FriendListJSONEntity> friendDictionary = friendApplicationContext.FriendDictionary;
            // Rows are created in the dictionary's enumeration order; an empty dictionary leaves
            // the grid with no rows.
            foreach (FriendListJSONEntity friendListJSONEntity in friendDictionary.Values) {
                GameObject friendButtonPrefab = FriendUtility.InstantiateFriendButton(grid.gameObject, friendListJSONEntity);
                Sugoroku.Api.Db.User.FriendTableEntity friend = friendListJSONEntity.Friend;
                FriendButton friendButton = friendButtonPrefab.GetComponent<FriendButton>();
                // The prefab may already carry a FriendButton; one is added only when missing, so
                // every row has one to receive its ID.
                if (friendButton == null) {
                    friendButton = friendButtonPrefab.AddComponent<FriendButton>();
                }
                friendButton.FriendId = friend.FriendId;
            }
            // The second Reposition lays out the rows just added.
            grid.Reposition();
            BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
            boxCollider.enabled = false;
            UIAnchor uiAnchor = gameObject.GetComponent<UIAnchor>();
            uiAnchor.runOnlyOnce = true;
        }
    }
}
