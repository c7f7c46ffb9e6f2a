/*
 * Generic button menu item that forwards clicks to the menu panel while touch is allowed, and
 * keeps the button's enabled look in step with that flag.
 */
using UnityEngine;

//
// 汎用ボタンアイコン
//
public class MapMenuButton : MapMenuObject
{
	private UIImageButton button;

	protected override void Awake() {
		base.Awake();
		button = this.gameObject.GetComponent<UIImageButton>();
		// Unlike the base Awake, which turns touch off, generic buttons accept touch from the
		// start.
		fEnableTouch = true;
	}

	// targetイベントへ
	public void OnEvMenuButtonClick()
	{
		if ( !fEnableTouch ) return;

		// The button itself is passed so the panel's OnEvClick can tell which item was pressed;
		// DontRequireReceiver avoids an error if the panel has no handler.
		SingletonMonoBehaviour<MapUIMenuPanel>.Instance.SendMessage( "OnEvClick", this, SendMessageOptions.DontRequireReceiver );
	}

	public override void setEnableTouch(bool flag) {
		fEnableTouch = flag;
		if ( button != null ) this.button.isEnabled = flag;
	}
}
