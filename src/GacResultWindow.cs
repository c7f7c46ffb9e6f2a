/*
 * A floating result window whose WindowChild zooms in and out. Initialize starts it at scale 0.
 * Each Fadein or Fadeout call moves the scale by Fadespd and returns true once the scale is
 * clamped at 1 or 0. Finish destroys the whole object.
 */
using UnityEngine;
using System.Collections.Generic;

public class GacResultWindow : FloatingMenu {

	protected float scale;

	protected GameObject child;
	protected UIButton button;

	protected bool PushFlg;

	public void SetButtonEvent(List<EventDelegate> eventlist) {
		gameObject.transform.FindChild("WindowChild").FindChild("Yes").GetComponent<UIButton>().onClick = eventlist;
	}

	public void SetButtonEnable(bool val) {
		button.isEnabled = val;
	}

	/// <summary>
	/// Disables the button of the ResultWindow on the ResultWindowMaster object, not this window's
	/// button, and raises PushFlg for GetPushFlg.
	/// </summary>
	public virtual void PushBtn() {
		GameObject.Find("ResultWindowMaster").GetComponent<ResultWindow>().SetButtonEnable(false);
		PushFlg = true;
	}

	public bool GetPushFlg() {
		return PushFlg;
	}
	
	protected override void Initialize() {
		//-----メッセージ枠の拡縮変更のため-----
		child = gameObject.transform.FindChild("WindowChild").gameObject;
		panel.alpha = 1.0f;
		SetPriority(10);

		button = gameObject.transform.FindChild("WindowChild").FindChild("Yes").GetComponent<UIButton>();

		scale = 0.0f;
		child.transform.localScale = new Vector3(scale, scale, scale);
	}

	/// <summary>
	/// Center sits one below the frame edges, and the Yes sprite and label sit two and three above,
	/// so the label draws over the button and the button over the frame.
	/// </summary>
	public override void SetPriority(int val) {
		gameObject.GetComponent<UIPanel>().depth = val;

		Transform window = gameObject.transform.FindChild("WindowChild").transform;
		window.FindChild("Window").FindChild("Bottom").GetComponent<UISprite>().depth = val;
		window.FindChild("Window").FindChild("Center").GetComponent<UISprite>().depth = val - 1;
		window.FindChild("Window").FindChild("Top").GetComponent<UISprite>().depth = val;

		window.FindChild("Yes").GetComponent<UISprite>().depth = val + 2;
		window.FindChild("Yes").FindChild("Label").GetComponent<UILabel>().depth = val + 3;
	}

	//-----メッセージ枠の拡縮用-----
	bool Up() {
		// For example, with Fadespd 0.3 the scale goes 0.3, 0.6, 0.9 and is then clamped to 1 on
		// the fourth call.
		scale += Fadespd;
		if(scale >= 1.0f) {
			scale = 1.0f;
			return true;
		}
		return false;
	}
	bool Out() {
		scale -= Fadespd;
		if(scale <= 0.0f) {
			scale = 0.0f;
			return true;
		}
		return false;
	}
	public override bool Fadein() {
		bool flg = Up();
		child.transform.localScale = new Vector3(scale, scale, scale);
		return flg;
	}
	public override bool Fadeout() {
		bool flg = Out();
		child.transform.localScale = new Vector3(scale, scale, scale);
		return flg;
	}
	
	public override void Finish() {
		Destroy(gameObject);
	}
}
