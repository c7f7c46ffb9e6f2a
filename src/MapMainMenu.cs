/*
 * Main menu icon whose showing and hiding are run by the MapBtlPopupMainMenu popup on the same
 * object, not by the base slide movement. slideIn and slideOut ask the popup to open or close and
 * put the status into Action with the target stored. The popup then calls back onOpendMenu or
 * onClosedMenu, which commits that target. Each status change enables the child buttons only while
 * the menu is neither off screen nor moving. The popup's close button pops the menu panel's mode.
 */
using UnityEngine;

//
// メインメニューアイコン
//
public class MapMainMenu : MapMenuObject
{
	private UIImageButton[] button = null;
	private MapBtlPopupMainMenu menuAction = null;

	protected override void Awake()
	{
		base.Awake();
		// Collected once here, so buttons added under this object later are never enabled or
		// disabled by setButtonActive.
		this.button = this.gameObject.GetComponentsInChildren<UIImageButton>();

		this.menuAction = this.gameObject.GetComponent<MapBtlPopupMainMenu>();
		if (this.menuAction != null)
		{
			this.menuAction.SetPriority( 5 );
			// The callback is registered by method name on this object, so OnClickClosed must keep
			// exactly that name.
			this.menuAction.callBackCloseButton.set( this.gameObject, "OnClickClosed" );
		}
	}
	private void Start()
	{
		// The base Awake leaves the status at Active, so this switch to UnActive is not skipped
		// and hides the menu at start.
		changeStatus(MapMenuObject.Status.UnActive);
	}


	// ステータス変更で呼ばれる
	protected override void changeStatus(MapMenuObject.Status status_1, MapMenuObject.Status status_2 = MapMenuObject.Status.None)
	{
		base.changeStatus(status_1, status_2);
		
		if (this.isScreenOut() || this.isMoving())
			this.setButtonActive(false);
		else
			this.setButtonActive(true);
	}

	private void onOpendMenu()
	{
		// nextStatus holds the target stored when slideIn or slideOut switched to Action; the
		// one-argument call also resets nextStatus to None.
		this.changeStatus(this.nextStatus);
	}

	private void onClosedMenu()
	{
		this.changeStatus(this.nextStatus);
	}

	private void setButtonActive(bool flag)
	{
		if (this.button == null) return;
		foreach (UIImageButton targetButton in this.button)
		{
			if (targetButton == null) continue;

			targetButton.isEnabled = flag;
		}
	}

	// スライドインにて表示
	public override void slideIn()
	{
		// Opens only from off screen, so a second call while the popup is still opening returns
		// here.
		if (this.nowStatus != MapMenuObject.Status.UnActive) return;

		if (this.menuAction == null) return;

		// The object is made active before the popup opens, because an inactive object would not
		// show the popup.
		this.setVisible(true);

		// 表示しているメニューアイテムを取得
		this.menuAction.open("onOpendMenu", this.gameObject);
		this.changeStatus(MapMenuObject.Status.Action, MapMenuObject.Status.Active);
	}

	// スライドアウトにて退場
	public override void slideOut()
	{
		if (this.nowStatus != MapMenuObject.Status.Active) return;

		if (this.menuAction == null) return;

		this.menuAction.close("onClosedMenu", this.gameObject);
		this.changeStatus(MapMenuObject.Status.Action, MapMenuObject.Status.UnActive);
	}
	private void OnClickClosed()
	{
		MapUIMenuPanel menuPanel = SingletonMonoBehaviour<MapUIMenuPanel>.Instance;
		if (menuPanel == null) return;

		menuPanel.popMode();
	}
}
