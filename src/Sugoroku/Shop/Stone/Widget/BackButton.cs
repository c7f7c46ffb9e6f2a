/*
 * Goes back from the stone shop on Android's Escape key: colliders under UI Root are disabled and
 * the scene fades to SceneTransit's next target, or to "shop_menu" when that is empty.
 */
using UnityEngine;

namespace Sugoroku.Shop.Stone.Widget
{
	public class BackButton : MonoBehaviour
	{		
		/// <summary>
		/// Set once a back transition starts, so later Escape presses don't begin a second scene
		/// load.
		/// </summary>
		private bool isBacked;

		private void Start()
		{
			this.isBacked = false;
		}

		private void Update ()
		{
			if (Application.platform == RuntimePlatform.Android) {
				if (Input.GetKeyUp (KeyCode.Escape)) {
					if (!this.isBacked) {
						this.OnClick ();
					}
				}
			}
		}

		private void OnClick ()
		{
			Debug.Log ("Clicked --> " + base.gameObject.name);

			this.isBacked = true;

			GameObject uiroot = GameObject.Find ("UI Root");
			if (uiroot != null)
			{
				SceneTransit.SetAllCollider (uiroot, false);
			}

			if (SceneTransit.GetNextTransit () != string.Empty) {
				FadeManager.Instance.LoadLevel (SceneTransit.GetNextTransit (), ConstManager.FADE_INOUT_SPD);
			} else {
				FadeManager.Instance.LoadLevel ("shop_menu", ConstManager.FADE_INOUT_SPD);
			}
		}			
	}
}
