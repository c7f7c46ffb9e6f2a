/*
 * Handles the item list screen's back action: the Android back key or the back button disables
 * colliders under UI Root, plays the cancel sound and fades to the etc_menu scene.
 */
using UnityEngine;
using Sugoroku.Api;
using Sugoroku.Api.Item;

namespace Sugoroku.Item	{
	/// <summary>
	/// アイテム一覧の各イベントを扱うクラス
	/// </summary>
	public class ItemListEvents : MonoBehaviour {
		private bool isBacked;
		
		// Use this for initialization
		void Start () {
			isBacked = false;
		}
		
		// Update is called once per frame
		void Update () {
			if (Application.platform == RuntimePlatform.Android) {
		        // Androidの場合はバックキーでメニューに戻る
				if (Input.GetKeyUp(KeyCode.Escape) && !isBacked) {
					OnBackButtonClicked();
				}
			} else {
				// Windowsやマックの場合は何もしない
			}
		}
		
		public void OnBackButtonClicked(){
			
			
			isBacked = true;
			
			
			GameObject parentObj = GameObject.Find("UI Root");
			if(parentObj != null){
				SceneTransit.SetAllCollider(parentObj, false);
			}
			
			SoundPlayer.playSoundSE((short)SoundDefine.SE.CANCEL, true);
			FadeManager.Instance.LoadLevel("etc_menu", ConstManager.FADE_INOUT_SPD);
		}
	}
}
