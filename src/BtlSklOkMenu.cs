/*
 * Yes/no prompt drawn at depths 14 to 16, above the skill menu's 10 to 12. Back just closes it,
 * while PushOk also closes the BtlSklMenuObj menu and puts the player into the SKILL state.
 */
using UnityEngine;

public class BtlSklOkMenu : FloatingMenu {
	// 優先度設定関数
	public override void SetPriority(int val)
	{
		Priotity = val;	// 0で一番下
		gameObject.GetComponent<UIPanel>().depth = Priotity;
		transform.FindChild("BackSprite").GetComponent<UI2DSprite>().depth = Priotity;
		transform.FindChild("BackLabel").GetComponent<UILabel>().depth = Priotity + 1;
		transform.FindChild("No").GetComponent<UI2DSprite>().depth = Priotity + 1;
		transform.FindChild("No").transform.FindChild("NoLabel").GetComponent<UILabel>().depth = Priotity + 2;
		transform.FindChild("Yes").GetComponent<UI2DSprite>().depth = Priotity + 1;
		transform.FindChild("Yes").transform.FindChild("YesLabel").GetComponent<UILabel>().depth = Priotity + 2;
	}

	/*---------------------------------
     初期化
	 ---------------------------------*/
	// Use this for initialization
	void Awake () {
		SetPriority(14);
	}

	/*---------------------------------
        持続処理系
	 ---------------------------------*/
	// オブジェクトを削除し、メニュー削除
	public override void Finish()
	{
		Destroy(gameObject);
	}
	// 戻るパネル表示
	public void Back()
	{
		WaitFinish();
	}
	// 開くへ
	public void PushOk()
	{
		GameObject.Find("BtlSklMenuObj").GetComponent<BtlSklMenu>().WaitFinish();
		WaitFinish();
		// PushOk sets no UseSkl and spends no skill stones itself. It needs an object named
		// BtlSklMenuObj that has a BtlSklMenu, or the Find chain throws.
		GameObject.Find("Player").GetComponent<BtlPlayer>().State.SetState(BtlPlayer.StateEnum.SKILL);
	}
}
