/*
 * Takes the received accepted-friend dictionary, stores it on the FriendApplicationContext found
 * by object name, and then sends OnAcceptationListReceived to this object's components.
 */
namespace Sugoroku.Friend {
    using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;
    using Sugoroku.Api.Friend;
    using System;

    public class AcceptFriendListStrategy : MonoBehaviour, IAcceptFriendListStrategy {
        /// <summary>
        /// Starts at -1 and changes only through CountFriendUnapproved.
        /// </summary>
        private int countFriendUnapproved = -1;

        public void Execute(IDictionary<uint, FriendListJSONEntity> friendDictionary) {
            Debug.Log("Purchase list strategy execute = " + friendDictionary.Count);

            FriendApplicationContext fc = GameObject.Find("Friend Application Context").
                GetComponent<FriendApplicationContext>();
            //ここで、Friend Application Contextに受信したデータを格納
            fc.AcceptDictionary = friendDictionary;            

            gameObject.SendMessage("OnAcceptationListReceived");
        }

        public int CountFriendUnapproved {
            get { return countFriendUnapproved; }
            set { countFriendUnapproved = value; }
        }
    }
}
