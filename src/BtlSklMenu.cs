/*
 * Lists one character's skills as thumbnails in a scroll grid. SetCharaID must be called with a
 * non-negative id before Init, or Init does nothing. Each thumbnail's OK button is named after its
 * slot index, and Back closes the menu through WaitFinish.
 */
using UnityEngine;

public class BtlSklMenu : FloatingMenu {
	
	private int CharaId = -1;
	
	// 優先度設定関数

	public override void SetPriority(int val)
	{
		// With val 10: panel and background 10; title, cancel sprite and scroll panel 11; cancel
		// label and scroll view 12.
		Priotity = val;	// 0で一番下
		gameObject.GetComponent<UIPanel>().depth = Priotity;
		transform.FindChild("BackSprite").GetComponent<UI2DSprite>().depth = Priotity;
		transform.FindChild("BackLabel").GetComponent<UILabel>().depth = Priotity + 1;
		transform.FindChild("Cancel").GetComponent<UI2DSprite>().depth = Priotity  + 1;
		transform.FindChild("Cancel").transform.FindChild("CancelLabel").GetComponent<UILabel>().depth = Priotity + 2;
		transform.FindChild("ScrollPanel").GetComponent<UIPanel>().depth = Priotity + 1;
		transform.FindChild("ScrollPanel").transform.FindChild("ScrollView").GetComponent<UIPanel>().depth = Priotity + 2;
	}

	private GameObject CreateSklMenu(string SklEffect, string SklName, int ChrId)
	{
		// サムネ生成
		GameObject obj = (GameObject)Instantiate(Resources.Load( "Prefab/Btl/SklThumb" ));
		obj.transform.parent = transform.FindChild("ScrollPanel").transform.FindChild("ScrollView").transform.FindChild("Grid").transform;
		obj.transform.localScale = new Vector3(1,1,1);
		obj.transform.FindChild("SklName").GetComponent<UILabel>().text = SklName;
		obj.transform.FindChild("SklEffect").GetComponent<UILabel>().text = SklEffect;

		return obj;
	}

	// パネルデータ初期化
	public void Init()
	{
		if(CharaId<0) return ;
		SetPriority(10);
		GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>().SetCllider(false);

		// パネル取得
		SaveManager.SugorokuData.SkillInfo[] list = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill;

		// Slots are scanned in order, and a CharaIdx below 0 ends the list. Entries after the
		// first empty slot are therefore never shown.
		for(int i = 0; i < SaveManager.PLAYER_SKILL_MAX; ++i)
		{
			SaveManager.SugorokuData.SkillInfo com = list[i];
			if(com.CharaIdx < 0) break;
			if(CharaId != com.CharaIdx) continue;
            // サムネ生成
			GameObject obj = CreateSklMenu(com.Effect,com.Name,com.CardID);
			GameObject btn = obj.transform.FindChild("BtnOk").gameObject;
			// Renaming the button to i, e.g. "3", keeps the save-data slot index on it rather than
			// the position within this character's list.
			btn.name = i.ToString();

            // Greyed out when the SklUseRecord bit for this character is set.
            if(BitFlag.Get(SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.SklUseRecord ,com.CharaIdx))
            {
			    btn.GetComponent<UIButton>().isEnabled = false;
            }

		}
	}


	/*---------------------------------
     初期化
	 ---------------------------------*/
	// Use this for initialization
	void Awake () {
	}

	/*---------------------------------
        持続処理系
	 ---------------------------------*/
	// オブジェクトを削除し、メニュー削除
	public override void Finish()
	{
		Destroy(gameObject);
	}
	//公開メソッド
	// キャラクタ変更
	public void SetCharaID(int cid){ CharaId = cid;}
	// 戻るパネル表示
	public void Back()
	{
		WaitFinish();
	}
}
