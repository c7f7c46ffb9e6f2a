/*
 * Persistent holder for the friend picked from the list and a dictionary of bool flags keyed by
 * uint. It is kept as a single instance across scene loads, and a later duplicate destroys its
 * GameObject in Start.
 */
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Friend;

namespace Sugoroku.Friend.List {
    public class FriendListContext : SingletonMonoBehaviour<FriendListContext> {
        
        public FriendListJSONEntity SelectedFriend {
            get;
            set;
        }

        /// <summary>
        /// This class never creates the dictionary, so it stays null until some caller assigns one.
        /// </summary>
        public IDictionary<uint, bool> FavoriteDictionary {
            get;
            set;
        }

        private void Start() {
            if (this != SingletonMonoBehaviour<FriendListContext>.Instance) {
                Destroy(gameObject);
                return;
            }
            DontDestroyOnLoad(gameObject);
        }
        
        private void Update() {
        }
    }
}
