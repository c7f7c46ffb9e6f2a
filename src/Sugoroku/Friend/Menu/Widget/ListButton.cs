/*
 * On click, this blocks further input, plays the menu sound, clears the friend list selection,
 * resets the friend scene stack, then fades into the friend list scene.
 */
using UnityEngine;

namespace Sugoroku.Friend.Menu.Widget
{
	public class ListButton : MonoBehaviour
	{

		// Use this for initialization
		void Start ()
		{
				
		}
		
		// Update is called once per frame
		void Update ()
		{
				
		}

		private void OnClick ()
		{
				Debug.Log ("Clicked --> " + gameObject.name);

				FooterConfig.IsEnableTouch = false;

				// Colliders under the UI Root are turned off to keep further taps out during the
				// fade; if no root is found, this step is skipped.
				GameObject root = GameObject.Find("UI Root");
				if (root != null)
					SceneTransit.SetAllCollider(root, false);
				
				SoundPlayer.playSoundSE (SoundDefine.SE.SE_Menu, true);
				
				FriendApplicationContext context = GameObject.Find ("Friend Application Context").GetComponent<FriendApplicationContext> ();
				Sugoroku.Friend.List.FriendListContext friendListContext = context.GetComponent<Sugoroku.Friend.List.FriendListContext> ();
				// The list context is added on demand when the application context object does not
				// have one yet.
				if (friendListContext == null) {
						friendListContext = context.gameObject.AddComponent<Sugoroku.Friend.List.FriendListContext>();
				}
				friendListContext.SelectedFriend = null;
				FriendApplicationController controller = GameObject.Find ("Friend Application Controller").GetComponent<FriendApplicationController> ();
				// The stack is reset before the push, so "friend_menu" goes onto a freshly
				// initialized stack.
				controller.InitializeFriendSceneStack ();
				controller.PushFriendScene ("friend_menu");
				controller.CurrentFriendService = FriendServices.LIST;

				SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel ("friend_list", ConstManager.FADE_INOUT_SPD);
		}
	}
}
