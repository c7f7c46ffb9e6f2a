/*
 * Handles the battle menu button. TapViewMenu opens the main-menu popup under "UI Root", turns
 * this button off and blocks roulette taps. The popup's close and retire buttons call back into
 * this object by method name. Closing turns the button and roulette taps back on, and retiring
 * passes control to BtlManager. The popup's finish callback destroys it. During the tutorial the
 * button stays disabled from Start.
 */
using UnityEngine;

public class BtlViewMenu : MonoBehaviour {

	/// <summary>
	/// Holds the open popup; it is null until TapViewMenu runs.
	/// </summary>
	GameObject obj;

	void Start()
	{
		//チュートリアルは、メニューボタンを使用できない
		if(GlobalTutorial.IsTutorial)
		{
			GetComponent<UIButton>().isEnabled = false;
		}
	}

	public void OnClickClosed()
	{
		// Tells the popup to finish before this button and the roulette are enabled again.
		obj.GetComponent<MapBtlPopupMainMenu>().WaitFinish();
	
		//ボタンを有効にする
		GetComponent<UIButton>().isEnabled = true;

		//ルーレットタップ許可
		GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().SetCllider(true);
		// Undoes the blocking done in TapViewMenu.
		GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().setEnableWaitingAction(true, 0f);
	}
	
	//メニューコールバック
	private void FinishEvent()
	{
		//オブジェクト破壊
		Destroy( obj );
	}

	public void OnClickRetire()//リタイア
	{
		// The button is not re-enabled here; the retire path is left to BtlManager.
		obj.GetComponent<MapBtlPopupMainMenu>().WaitFinish();
	
		//リタイア処理を受け付ける
		GameObject.Find("BtlManager").GetComponent<BtlManager>().OnRetire();
	}

	public void TapViewMenu()
	{
		//ボタンを無効にする
		GetComponent<UIButton>().isEnabled = false;

		obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/MapBtlCommon/MapBtlPopupMainMenu"));
		obj.transform.parent = GameObject.Find("UI Root").transform;
		obj.transform.localScale = new Vector3(1,1,1);
		obj.transform.localPosition = new Vector3(0,0,0);
		// When the popup finishes, FinishEvent destroys it.
		obj.GetComponent<MapBtlPopupMainMenu>().finishevent = FinishEvent;

		//ルーレットタップ禁止
		GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().SetCllider(false);
		GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().setEnableWaitingAction(false, 0f);

		MapBtlPopupMainMenu pop = obj.GetComponent<MapBtlPopupMainMenu>();
		if( pop != null )
		{
			pop.SetPriority( 100 );// ボタン背景用にセット
			// Callbacks are bound by method name, so renaming OnClickClosed or OnClickRetire
			// breaks them.
			pop.callBackCloseButton.set( gameObject, "OnClickClosed" );
			pop.setRetireCallBackEvent( gameObject, "OnClickRetire" );
		}

	}
}
