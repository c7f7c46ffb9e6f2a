/*
 * Handles a click on this menu button. After the CardMenuManager.IsClickedMenu guard, it turns off
 * footer touch and every collider under UI Root, puts CardApplicationController into evolution
 * mode and fades to the card_list scene.
 */
using UnityEngine;
using Sugoroku.Card.List;
using Sugoroku.Api.Card;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Menu.Widget
{
	/// <summary>
	/// カードメニュー画面の「キャラクター成長」ボタンを押した時のイベントですわ ☆（＾～＾）
	/// </summary>
	public class EvolutionButton : MonoBehaviour
	{
	
		// Use this for initialization
		void Start()
		{
	
		}
	
		// Update is called once per frame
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
				SceneTransit.SetAllCollider( _sceneTransit, false );
			}
	
			CardApplicationController _userController = GameObject.Find( "Card Application Controller" ).GetComponent<CardApplicationController>();
			// The list, sale and growing buttons load the same card_list scene, each after a
			// different Initialize call on this controller.
			_userController.InitializeCardEvolution();
	
			// カード一覧画面へ遷移 ☆（＾～＾）
			FadeManager _fadeManager = SingletonMonoBehaviour<FadeManager>.Instance;
			_fadeManager.LoadLevel( "card_list", ConstManager.FADE_INOUT_SPD );
		}
	}

}
