/*
 * Handles a click on the formation menu button. After the shared IsClickedMenu guard, it disables
 * footer touch and the colliders under UI Root, calls InitializeCardFormation and fades to
 * card_formation.
 */
using UnityEngine;

namespace Sugoroku.Card.Menu.Widget
{
	/// <summary>
	/// ドラゴンを配置して、ステージに挑戦する「カード編成」ですわ ☆（＾～＾）
	/// </summary>
	public class FormationButton : MonoBehaviour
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
			// The flag stays set after this handler, so later clicks on any guarded menu button
			// are ignored while it remains true.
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
			_userController.InitializeCardFormation();

			// カード編成画面へ遷移 ☆（＾～＾）
			FadeManager _fadeManager = SingletonMonoBehaviour<FadeManager>.Instance;
			_fadeManager.LoadLevel( "card_formation", ConstManager.FADE_INOUT_SPD );
		}
	}

}
