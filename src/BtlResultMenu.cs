/*
 * Shows the battle result panel: on wake it fills in the saved box counts, sums experience, medals
 * and event points over the bosses, and masks the event row when event points are off. PushOk
 * records which button was pressed in Result and then raises IsFinish for the caller to read.
 * Finish destroys the panel. SetBossMode and SetEventMode adjust the notice label and the event
 * mask after wake.
 */
using UnityEngine;

public class BtlResultMenu : FloatingMenu
{
	public bool IsFinish { get; set; }
	public bool Result { get; set; }
	GameObject eventMask;

	public override void SetPriority( int val ) {
		Priotity = val;
		gameObject.GetComponent<UIPanel>().depth = Priotity;
		// The prize panel sits three depth steps above the menu panel so that it draws on top of
		// it; for example, priority 20 gives depths 20 and 23.
		gameObject.transform.FindChild("PrizeBack").GetComponent<UIPanel>().depth = Priotity+3;
	}

	GameObject CreateMenu(int index) {
		GameObject obj; 
		obj = (GameObject)Instantiate(Resources.Load("Prefab/Btl/BtlPrizeBonus"));

		return obj;
	}

	// Use this for initialization
	void Awake () {
		this.SetPriority(20);
		IsFinish = false;
		this.gameObject.transform.FindChild("PrizeBack").FindChild("Red/Count").GetComponent<UILabel>().text = SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.box.BoxRed.ToString();
		this.gameObject.transform.FindChild("PrizeBack").FindChild("Silver/Count").GetComponent<UILabel>().text = SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.box.BoxSilver.ToString();
		this.gameObject.transform.FindChild("PrizeBack").FindChild("Gold/Count").GetComponent<UILabel>().text = SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.box.BoxGold.ToString();
		this.gameObject.transform.FindChild("PrizeBack").FindChild("Platinum/Count").GetComponent<UILabel>().text = SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.box.BoxPlatinum.ToString();

		int exp = 0;
		int medal = 0;
		int eventPoint = 0;
		// Totals run over the first GetBossCount entries of EnemyParam, so that count must not
		// exceed the array's length; with zero bosses all three totals stay 0.
		for( int i = 0; i < SingletonMonoBehaviour<SaveManager>.Instance.btldata.GetBossCount(); i++ ) {
			exp += SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[i].EXP;
			medal += SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[i].Medal;
			eventPoint += SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[i].EventPoint;
		}
		// The "#,0" format adds group separators and drops decimals, so 12345 shows as 12,345,
		// with the separator taken from the current culture.
		this.gameObject.transform.FindChild("EXPBack").FindChild("EXP").GetComponent<UILabel>().text = exp.ToString("#,0");
		this.gameObject.transform.FindChild("MedalBack").FindChild("Medal").GetComponent<UILabel>().text = medal.ToString("#,0");
		this.gameObject.transform.FindChild("EventBack").FindChild("Event").GetComponent<UILabel>().text = eventPoint.ToString("#,0");
		eventMask = this.gameObject.transform.FindChild("EventBack").FindChild("BlackMask").gameObject;
		// The mask is active, hiding the event row, whenever event points are off; SetEventMode
		// can later override this choice.
		eventMask.SetActive(!SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Event.PointOn);

	}


	public override void Finish() {
		Destroy(gameObject);
	}
	
	//戻る
	public void Back() {
		WaitFinish();
	}
	
	public void PushOk() {
		// Any button whose name is not exactly "No" counts as acceptance.
		if( UIButton.current.name == "No" ) {
			Result = false;
		}
		else {
			Result = true;
		}
		// Nothing in this class clears IsFinish after this point, so it stays true once a button
		// has been pressed.
		IsFinish = true;
	}
	
	public void SetBossMode() {
		this.gameObject.transform.FindChild("NoticeLabel").gameObject.SetActive(false);
	}

	public void SetEventMode(bool isEvent = false){
		// Calling this with the default false shows the mask and so hides the event row.
		eventMask.SetActive(!isEvent);
	}
	
}
