/*
 * Card variant of the drop. It bounces the same way, flies to the "Card" object's position offset
 * 20 left, then raises the static CardNum and shows it on that object's "Value" label. CardNum is
 * kept apart from BoxNum.
 */
using UnityEngine;
using System.Collections;

public class BtlDropObjectCard : BtlDropObject
{
	public static int CardNum = 0;

	protected override IEnumerator Born()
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

		// Static, so every card drop adds to the same total.
		CardNum++;
		GameObject.Find("Card").transform.FindChild("Value").GetComponent<UILabel>().text = "×"+CardNum.ToString();
		Destroy(this.gameObject);
	}

	protected override void SetTarget()
	{
		Target = GameObject.Find("Card").transform.localPosition;
		Target = new Vector3(Target.x-20,Target.y,Target.z);
	}

}
