/*
 * Spawns the yes/no skill menu under BtlSklMenuObj, asks about the chosen skill by name and
 * records its index on the Player as UseSkl.
 */
using UnityEngine;

public class SklThumbManager : MonoBehaviour {

	public void PushOkButton()
	{	
		GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/Btl/BtlSklYNMenu"));
		obj.transform.parent = GameObject.Find("BtlSklMenuObj").transform;
		obj.transform.localScale = new Vector3(1,1,1);
		// The button's name must be the skill index: "2" selects Skill[2].
		int sklnumber = int.Parse(UIButton.current.name);
		obj.transform.FindChild("BackLabel").GetComponent<UILabel>().text = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[sklnumber].Name + "を使用しますか？";
		GameObject pobj = GameObject.Find("Player");
		
		pobj.GetComponent<BtlPlayer>().UseSkl = sklnumber;
	}
}
