/*
 * Fades a sprite in while sliding it down from 200 units above its placed y. The counter caps at
 * 90 on the 9th Run call, cnt reaches 30 on the 38th, and that is when Run first returns true.
 */
using UnityEngine;

public class BtlMissFont : BtlSklEffectBase {
	UI2DSprite u2d;
	private const float MOVE_Y = 200;
	int sin;
	float localpos;
	int cnt = 0;

	void Awake () {
		u2d = gameObject.GetComponent<UI2DSprite>() ;
		sin = 0;
		localpos = transform.localPosition.y + MOVE_Y;
		u2d.alpha = 0;
		cnt = 0;
	}
	public override bool Run () {
		sin += 10;
		if(sin >= 90) sin = 90;
		float y = localpos + -MOVE_Y * SingletonMonoBehaviour<Util>.Instance.sin(sin);
		transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z);
		u2d.alpha = SingletonMonoBehaviour<Util>.Instance.sin(sin);
		if(sin >= 90)
		{
			if((++cnt) >= 30)
			{
				return true;
			}
		}
		return false;
	}
}
