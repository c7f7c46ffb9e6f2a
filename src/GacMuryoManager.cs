/*
 * Shows the held point balance and gates the draw buttons: the single button is disabled when Have
 * is below point, and Btn10 is hidden when Have is zero or less or not even one draw is
 * affordable.
 */
using UnityEngine;

public class GacMuryoManager : MonoBehaviour {

	public void SetText(int point, int Have)
	{
		gameObject.transform.FindChild("Base").FindChild("Label").GetComponent<UILabel>().text = "所持友情ポイント：" + Have.ToString("#,0");

		if (Have < point) {
			gameObject.transform.FindChild("Base").FindChild("Btn").GetComponent<UIButton>().isEnabled = false;
		}
		if (Have <= 0) {
			gameObject.transform.FindChild("Base").FindChild("Btn10").gameObject.SetActive(false);
		}

		// Integer division capped at 10. For example, Have 2500 and point 200 give 12, which is
		// shown as 10.
		int last = Have / point;
		if (last > 10) { last = 10; }
		if (last <= 0) {
			gameObject.transform.FindChild("Base").FindChild("Btn10").gameObject.SetActive(false);
		}

		// The count is put in front of whatever text the label already holds.
		gameObject.transform.FindChild("Base").FindChild("Btn10").FindChild("Label").GetComponent<UILabel>().text = last.ToString() + gameObject.transform.FindChild("Base").FindChild("Btn10").FindChild("Label").GetComponent<UILabel>().text;
	}


	void Start () {
	
	}
	
	void Update () {
	
	}
}
