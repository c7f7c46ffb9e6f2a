using System.Collections.Generic;
using UnityEngine;

namespace Sugoroku.Friend
{
	/// <summary>
	/// Moves between the friend screens, on the object "Friend Application Controller" that lasts
	/// across them: the screen being served, and the stack of scenes the screens came from.
	/// </summary>
	public class FriendApplicationController : MonoBehaviour
	{
		private Stack<string> friendSceneStack = new Stack<string>();

		public FriendServices CurrentFriendService { get; set; }
		// 詳細画面をボタンから開いたか
		public bool IsClickedDetail { get; set; }

		void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}

		public void InitializeFriendSceneStack()
		{
			friendSceneStack.Clear();
		}

		public void PushFriendScene(string sceneName)
		{
			friendSceneStack.Push(sceneName);
		}
	}
}
