/*
 * Toggles the skill button between its btn_skill and btn_skill_02 looks, on both the button and
 * its SkilBtnInner child. In the boss-battle tutorial it also disables the button, removes the
 * SklYubi pointer and opens the BossBattle_01.txt tutorial window.
 */
using UnityEngine;

//ボタンの枠を縮めたり戻したりする
public class SklBtnChange : MonoBehaviour {

	//ボタンを押すと呼ばれる
	public void ChangeSprt()
	{
		string spriteName = this.gameObject.GetComponent<UISprite>().spriteName;
		// Any sprite other than btn_skill counts as the pressed state and switches back.
		if(spriteName == "btn_skill")
		{
			//チュートリアルの場合、スキルのボタンは押せなくする
			if(GameObject.Find("BtlManager").GetComponent<BtlManager>().GetTutorialTipsActive() == BtlManager.TutorialType.BOSS_BTL){
				gameObject.GetComponent<UIButton>().isEnabled = false;
				GameObject skillYubi = GameObject.Find("SklYubi");
				if(skillYubi != null){
					GameObject.Destroy(skillYubi);
				}
				// チュートリアル用スキル選択チュートリアルウィンドウ
				GameObject manager  = GameObject.Find("BtlManager");
				AdvCreate cAdvCreate = manager.GetComponent<AdvCreate>();
				cAdvCreate.Create();
				cAdvCreate.SetParam("BossBattle_01.txt", string.Empty);
				// When the window finishes, BtlManager.TutoAdvSklPush carries the tutorial on. The
				// sprite below still switches in this case.
				cAdvCreate.finishevent = new AdvCreate.FinishEvent( manager.GetComponent<BtlManager>().TutoAdvSklPush);
			}
			//スキルボタン
			gameObject.GetComponent<UISprite>().spriteName = "btn_skill_02";
			gameObject.transform.FindChild("SkilBtnInner").GetComponent<UISprite>().spriteName = "btn_skill_02";
		}
		else
		{
			//キャンセルボタン
			gameObject.GetComponent<UISprite>().spriteName = "btn_skill";
			gameObject.transform.FindChild("SkilBtnInner").GetComponent<UISprite>().spriteName = "btn_skill";
		}
	}
}
