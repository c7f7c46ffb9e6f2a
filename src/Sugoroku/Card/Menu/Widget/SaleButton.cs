/*
 * Handles a click on the sale menu button. After the shared IsClickedMenu guard, it blocks footer
 * and UI Root input, calls InitializeCardChara on CardApplicationController and fades to
 * card_list.
 */
using UnityEngine;
using Sugoroku.Card.List;
using Sugoroku.Api.Card;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Menu.Widget
{
    /// <summary>
    /// カードメニュー画面の「カード売却」ボタンを押した時のイベントですわ ☆（＾～＾）
    /// </summary>
    public class SaleButton : MonoBehaviour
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
			// Set before any scene work, so a fast second click, even on another menu button,
			// returns at the check above.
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
			// Loads the same card_list scene as the list button, and only this Initialize call
			// differs.
			_userController.InitializeCardChara();

            // カード一覧画面へ遷移 ☆（＾～＾）
            FadeManager _fadeManager = SingletonMonoBehaviour<FadeManager>.Instance;
            _fadeManager.LoadLevel( "card_list", ConstManager.FADE_INOUT_SPD );
        }
    }
}
