/*
 * Draws the experience bar: the label shows how much is left to the next level, and the fill shows
 * progress.
 */
using UnityEngine;

public class HeaderExp : ResultCharaOne{

	UILabel Num;

	public override void BarLengthSet()
	{

		if( Now == 0 && Max == 0  ){
			if( Num != null ){
				Num.text = "次Lvまで 0";
			}
			return;
		}

		if( Num != null ){
			Num.text =  "次Lvまで " + (Max - Now);
		}

		if( Sprt == null ){return;}
		// Dividing by the larger of Now and Max caps the fill at 1. For example, Now 30 and Max
		// 120 give 0.25.
		int divisor = Now>Max?Now : Max;
		Sprt.fillAmount = (float)Now / (float)divisor;

	}

	protected override void Start()
	{
		Barobj = (this.gameObject.transform.FindChild("Center" ).gameObject);
        Sprt = Barobj.GetComponent<UISprite>();
		Num = this.gameObject.transform.FindChild("Val").GetComponent<UILabel>();
	}

}
