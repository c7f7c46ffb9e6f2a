/*
 * Bobs the icon by -20 times Util.sin(counter mod 360) from its start y. At 20 per Run, the
 * counter hits 540 on the 27th call, which hides the sprite and returns true.
 */
using UnityEngine;

public class BtlUpIcon : BtlSklEffectBase
{

	UI2DSprite u2d;
	int sin;
	float localpos;

	// Use this for initialization
	void Awake () {
		u2d = gameObject.GetComponent<UI2DSprite>() ;
		sin = 0;
		localpos = transform.localPosition.y ;
	}

	public override bool Run()
	{
		sin += 20;
		if(sin >= 540) sin = 540;
		float y = localpos + -20 * SingletonMonoBehaviour<Util>.Instance.sin(sin%360);
		transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z);
		if(sin >= 540)
		{
			u2d.enabled = false;
			return true;
		}
		return false;
	}
	

}
