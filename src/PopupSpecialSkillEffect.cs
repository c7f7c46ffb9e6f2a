/*
 * Shows a button that opens an OK popup with a card's special effect skill text, and keeps the
 * first live copy reachable through Instance. Awake registers that copy, destroys any later one
 * and wires the child button and popup. setSkillInfo fills in the popup text, or hides the whole
 * object when the skill is null. Opening disables the view button and the back button, and the
 * close callback turns both on again.
 */
using UnityEngine;

/// <summary>
/// 進化素材紹介 特殊効果スキルポップアップ
/// </summary>
public class PopupSpecialSkillEffect : MonoBehaviour {
	private PopupButton	viewButton = null;
	private PopupOkMenu viewMenu = null;
	
	[SerializeField]
	private Sugoroku.Card.Detail.Widget.PositiveButton	backButton = null;
	
	private bool fInit = false;

	//---------------------------------
	private static PopupSpecialSkillEffect instance = null;
	public static PopupSpecialSkillEffect Instance {
		get { return instance; }
	}
	
	//---------------------------------
	private void Awake() {
		if( instance == null) instance = this;
		if( instance != this ) {
			Destroy( gameObject );
			return;
		}
		
		initialize();
	}
	
	//---------------------------------
	private void OnDestroy() {
		if( instance == this ) instance = null;
	}

	//---------------------------------
	private void initialize() {
		if( fInit ) return;
		
		Transform	parent = this.gameObject.transform;
		Transform obj = null;
	
		// Both callbacks are registered by method name, so OnPopupOpen and OnPopupClose must keep
		// exactly the names passed here.
		obj = parent.FindChild( "ButtonSpEffSkill" );
		if( obj != null ) {
			viewButton = obj.gameObject.GetComponent<PopupButton>();
			if( viewButton != null ) {
				viewButton.setButtonCallBackEvent( "OnPopupOpen", this.gameObject );
			}
		}
		
		obj = parent.FindChild( "PopupOkMenu" );
		if( obj != null ) {
			viewMenu = obj.GetComponent<PopupOkMenu>();
			viewMenu.callBackClose.set( this.gameObject, "OnPopupClose" );
		}
		
		fInit = true;
	}
	
	//---------------------------------
	public void setSkillInfo( Sugoroku.Api.Db.Master.SkillTableEntity skill ) {
		if( skill == null ) {
			this.gameObject.SetActive( false );
			return;
		}

		this.gameObject.SetActive( true );

		// Called again after activation; the fInit guard turns a repeat call into a no-op, so the
		// wiring never happens twice.
		initialize();
		if( viewMenu == null ) return;
		
		viewMenu.setBodyText( "効果：" + skill.Description );
	}
	
	//---------------------------------
	private void OnPopupOpen() {
		if( ! fInit ) return;
		if( viewMenu == null || viewButton == null ) return;
		
		viewButton.isEnabled = false;
		if( backButton != null ) backButton.ButtonEnabled = false;
		viewMenu.open( null, null );
	}
	
	//---------------------------------
	private void OnPopupClose() {
		if( ! fInit ) return;
		if( viewButton == null ) return;
		
		viewButton.isEnabled = true;
		if( backButton != null ) backButton.ButtonEnabled = true;
	}
}
