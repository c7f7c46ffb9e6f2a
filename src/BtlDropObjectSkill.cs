/*
 * Skill-stone variant of the drop. It is parented under "SklNum" and flies to the fixed local
 * point (-56,0,0) in that parent. On arrival it adds one to the saved SkillStone0 count instead of
 * updating a label.
 */
using UnityEngine;
using System.Collections;

public class BtlDropObjectSkill : BtlDropObject{

	public override void SetParent()
	{
		gameObject.transform.parent = GameObject.Find("SklNum").transform;
	}

	protected override void SetTarget ()
	{
		Target = new Vector3(-56,0,0);
	}

	protected override IEnumerator Born ()
	{
		while(!IsBound)
		{
			yield return null;
		}
		
		yield return new WaitForSeconds(0.5f);
		
		//ベジエデータ作成
		myBezier = new Bezier(this.transform.localPosition, new Vector3(0,0,0), new Vector3(0,0,0), Target);
		
		int sin = 0;
		while(sin < 90)
		{
			sin += 5;
			if(sin >= 90) sin = 90;
			float t = SingletonMonoBehaviour<Util>.Instance.sin(sin);
			Vector3 vec = myBezier.GetPointAtTime(t);
			this.transform.localPosition = vec;
			yield return null;
		}

		SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.SkillStone0++;
		// Caps the stored count, so a value of 99 stays at 99 after this increment.
		if(SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.SkillStone0 >= 99)
		{
			SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.SkillStone0 = 99;
		}
		Destroy(this.gameObject);
	}
}
