/*
 * Stage-clear window built on FloatingMenu. Initialize finds the "WindowChild" container and the
 * "Yes" button, disables the button, collapses the child to zero scale and fills the world and
 * stage name labels from MainQuestMenu. Fadein and Fadeout move a shared scale by Fadespd per call
 * and return true once it clamps at 1 or 0, so callers repeat them until done. PushBtn disables
 * the button and raises PushFlg, which ResultWindowManager polls through GetPushFlg.
 */
using UnityEngine;

public class ResultWindow : FloatingMenu{
	// OKボタンのオブジェクト
	protected float scale;
	protected GameObject child;
	protected UIButton button;
	protected bool PushFlg;
	
	public void SetButtonEnable(bool val)
	{
		button.isEnabled = val;
	}

	// ボタン押したらエフェクトみたいになる
	public virtual void PushBtn()
	{
		// The button is reached through the object named "ResultWindowMaster", the name
		// ResultWindowManager gives the instance it creates.
		GameObject.Find ("ResultWindowMaster").GetComponent<ResultWindow>().SetButtonEnable(false);
		PushFlg = true;
	}
	
	public bool GetPushFlg()
	{
		return PushFlg;
	}
	
	protected override void Initialize()
	{
		child = gameObject.transform.FindChild("WindowChild").gameObject;
		panel.alpha = 1.0f;
		
		SetPriority(10);
		button = gameObject.transform.FindChild("WindowChild").FindChild("Yes").GetComponent<UIButton>();
		button.isEnabled = false;
		
		scale = 0.0f;
		child.transform.localScale = new Vector3(scale, scale, scale);

		UILabel label = gameObject.transform.Find("WindowChild/WorldName/Name").GetComponent<UILabel>();
		label.text = MainQuestMenu.WorldName;
		UILabel label2 = gameObject.transform.Find("WindowChild/StageName/Name").GetComponent<UILabel>();
		label2.text = MainQuestMenu.StageInfo.Name;
	}
	
	/// <summary>
	/// Frame sprites sit at the base depth, the name labels and button sprite at +2, and the button
	/// label at +3, so text draws above the button it sits on.
	/// </summary>
	public override void SetPriority(int val)
	{
		// ルートのパネル
		gameObject.GetComponent<UIPanel>().depth = val;
		
		// ウィンドウの子供
		Transform transform = gameObject.transform.FindChild("WindowChild").transform;
		
	   // 下側
	   transform.FindChild("Window").FindChild("Bottom").GetComponent<UISprite>().depth = val;
		
	   // 真ん中
	   transform.FindChild("Window").FindChild("Center").GetComponent<UISprite>().depth = val;
		
	   // 上側
	   transform.FindChild("Window").FindChild("Top").GetComponent<UISprite>().depth = val;

		// クエスト名
		transform.FindChild("StageName").FindChild("Name").GetComponent<UILabel>().depth = val+2;
		transform.FindChild("WorldName").FindChild("Name").GetComponent<UILabel>().depth = val+2;
		
		// OKボタン
		transform.FindChild("Yes").GetComponent<UISprite>().depth = val+2;
		transform.FindChild("Yes").FindChild("Label").GetComponent<UILabel>().depth = val+3;
	}
	
	private bool Up()
	{
		// If Fadespd were 0.1, ten Fadein calls would reach full size; the clamp keeps a final
		// oversized step at exactly 1.
		scale += Fadespd;
		
		if( scale >= 1.0f ) {
			scale = 1.0f;
			return true;
		}
		return false;
	}
	
	private bool Out()
	{
		scale -= Fadespd;
		
		if( scale <= 0.0f ) {
			scale = 0.0f;
			return true;
		}
		return false;
	}

	public override bool Fadein()
	{
		bool ret = Up();
		child.transform.localScale = new Vector3(scale, scale, scale);	
		return ret;
	}
	
	public override bool Fadeout()
	{
		bool ret = Out();
		child.transform.localScale = new Vector3(scale, scale, scale);
		return ret;
	}
	
	public override void Finish()
	{
		// Finish destroys the whole window, its children included.
		Object.Destroy(gameObject);
	}
}
