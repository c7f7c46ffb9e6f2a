/*
 * Writes Have, with thousands separators, into the Base label between fixed text.
 */
using UnityEngine;

public class GacYuryoManager : MonoBehaviour {

	public void SetText(int point, int Have)
	{
		gameObject.transform.FindChild("Base").FindChild("Label").GetComponent<UILabel>().text = "所持異空石：" + Have.ToString("#,0") + "個";
	}

	void Start () {
	
	}

	void Update () {
	
	}
}
