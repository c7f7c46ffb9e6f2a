/*
 * Confirmation dialog for the skill at SklIndex. Init shows its name, effect and candy cost, and
 * disables Yes when the skill cannot be used. YesBtn spends the cost and puts the player into the
 * SKILL state, while NoBtn only closes. Both buttons disable themselves and call WaitFinish, and
 * Finish destroys the dialog.
 */
using UnityEngine;

public class BtlSklConf : FloatingMenu {
	// パブリック変数
	public GameObject YesBtnObj;

	// プロパティ
	public int SklIndex {get;set;}

	// 優先度設定関数
	public override void SetPriority(int val)
	{
		// Labels sit above backgrounds and button labels above buttons. With val 10: panel and
		// center 10, top and bottom 11, texts 12, buttons and candy 13, button labels 14.
		Priotity = val;	// 0で一番下
		gameObject.GetComponent<UIPanel>().depth = Priotity;
		transform.FindChild("BackTop").GetComponent<UISprite>().depth 		= Priotity + 1;
		transform.FindChild("BackCenter").GetComponent<UISprite>().depth 	= Priotity;
		transform.FindChild("BackBottom").GetComponent<UISprite>().depth 	= Priotity + 1;
		transform.FindChild("SklDsc").GetComponent<UILabel>().depth  		= Priotity + 2;
		transform.FindChild("SklConf").GetComponent<UILabel>().depth 		= Priotity + 2;
		transform.FindChild("SklName").GetComponent<UILabel>().depth		= Priotity + 2;
		transform.FindChild("Yes").GetComponent<UISprite>().depth			= Priotity + 3;
		transform.FindChild("Yes").transform.FindChild("YesLabel").GetComponent<UILabel>().depth = Priotity + 4;
		transform.FindChild("No").GetComponent<UISprite>().depth			= Priotity + 3;
		transform.FindChild("No").transform.FindChild("NoLabel").GetComponent<UILabel>().depth = Priotity + 4;

		// お菓子
		transform.FindChild("SkillCandy").GetComponent<UISprite>().depth = Priotity + 3;
		transform.FindChild("SkillCandy").FindChild("CandyVal").GetComponent<UILabel>().depth = Priotity + 3;
		// Overwrites any inspector value. YesBtn and NoBtn read this reference, so SetPriority
		// (normally via Init) should run before either button is pressed.
		YesBtnObj = transform.FindChild("Yes").gameObject;
	}

	// スキル詳細
	public void Init()
	{
		SetPriority(10);
		GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().SetCllider(false);

		SaveManager.SugorokuData.SkillInfo select = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[SklIndex];

		{	// テキスト設定
			transform.FindChild("SklName").GetComponent<UILabel>().text = select.Name;
			transform.FindChild("SklDsc").GetComponent<UILabel>().text = select.Effect;
			// The cost is padded to two digits, so 5 shows as ×05.
			transform.FindChild("SkillCandy").FindChild("CandyVal").GetComponent<UILabel>().text = "×"+select.Cost.ToString("00");

			// YESオブジェクト
			GameObject yesobj = transform.FindChild("Yes").gameObject;
			// The Yes object's name then carries the skill index.
			yesobj.name = SklIndex.ToString();

			// スキルお菓子数足りない場合
			if(SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.SkillStone0 < select.Cost)
			{
				// Disabled when SkillStone0 is below the cost, e.g. 3 candies against a cost of 5.
				yesobj.GetComponent<UIButton>().isEnabled = false;
			}

			// 発動済みスキル
			if(BitFlag.Get(SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.SklUseRecord, select.CharaIdx))
			{
				// Also disabled when the SklUseRecord bit for this skill's CharaIdx is already
				// set.
				yesobj.GetComponent<UIButton>().isEnabled = false;
			}
		}
	}

	// YESボタン
	public void YesBtn()
	{
		// Yesボタンを無効
		YesBtnObj.GetComponent<UIButton>().isEnabled = false;
		transform.FindChild("No").GetComponent<UIButton>().isEnabled = false;

		/// スキル発動
		WaitFinish();
		// BtlSklManager reads UseSkl to pick the cut-in card and the effect prefab.
		GameObject.Find("Player").GetComponent<BtlPlayer>().UseSkl = SklIndex;
		GameObject.Find("Player").GetComponent<BtlPlayer>().State.SetState(BtlPlayer.StateEnum.SKILL);
		// テスト
		SaveManager.SugorokuData.SkillInfo select = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[SklIndex];
		// The cost is cast to SByte before subtracting. The clamp below keeps the stock from going
		// negative, so 3 minus 5 becomes 0.
		SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.SkillStone0 -= (System.SByte)select.Cost;
		if(SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.SkillStone0 < 0)
		{
			SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.SkillStone0 = 0;
		}
	}

	// NOボタン
	public void NoBtn()
	{
		// Yesボタンを無効
		YesBtnObj.GetComponent<UIButton>().isEnabled = false;
		transform.FindChild("No").GetComponent<UIButton>().isEnabled = false;

		/// スキルメニュー終了
		WaitFinish();
	}

	// 削除
	public override void Finish()
	{
		Destroy(gameObject);
	}
}
