/*
 * Handles a click on the growing menu button with the same guard and input shutdown as the other
 * menu buttons, then calls InitializeCardGrowing and fades to card_list.
 */
using UnityEngine;

namespace Sugoroku.Card.Menu.Widget
{
	/// <summary>
	/// カードメニュー画面の「キャラクター成長」ボタンを押した時のイベントですわ ☆（＾～＾）
	/// </summary>
	public class GrowingButton : MonoBehaviour
	{
		void Start()
		{
		}
	
		void Update()
		{
		}
	
		void OnClick()
		{
			Debug.Log( "Clicked --> " + gameObject.name );
	
			// ボタンを高速クリックされて、遷移処理が走ってしまわない様に ☆（＾～＾）
			CardMenuManager _menuManager = GameObject.Find( "CardMenuManager" ).GetComponent<CardMenuManager>();
			if( _menuManager.IsClickedMenu )
			{
				return;
			}
			_menuManager.IsClickedMenu = true;

			// タッチしない ☆（＾～＾）
			FooterConfig.IsEnableTouch = false;
	
			// 遷移方法によらず、実行するもの ☆（＾～＾）
			GameObject _sceneTransit = GameObject.Find( "UI Root" );
			if( _sceneTransit != null )
			{
				// Disabling the colliders under UI Root stops further taps during the fade, and if
				// UI Root is absent this step is skipped while the transition still runs.
				SceneTransit.SetAllCollider( _sceneTransit, false );
			}
	
			CardApplicationController _userController = GameObject.Find( "Card Application Controller" ).GetComponent<CardApplicationController>();
			_userController.InitializeCardGrowing();

			// カード一覧画面へ遷移 ☆（＾～＾）
			FadeManager _fadeManager = SingletonMonoBehaviour<FadeManager>.Instance;
			_fadeManager.LoadLevel( "card_list", ConstManager.FADE_INOUT_SPD );
		}
	}

}
