/*
 * Drives a group of result characters. Run first calls Run on the ResultCharaOne of every child
 * each frame until all report done in the same pass. It then slides this object down to local y
 * -110 over nine calls.
 */
using UnityEngine;

public class ResultChara : MonoBehaviour
{
	int psin = 0;
	int step = 0;

	void Start ()
	{
	}

	private bool ExpGetRun()
	{
		int sin = 0;
		for (int i = 0; i < this.gameObject.transform.childCount; i ++)
		{
			GameObject go = this.gameObject.transform.GetChild(i).gameObject;
			if(go.GetComponent<ResultCharaOne>().Run()) {
				sin ++;
			}
		}
		// A child whose Get is used up keeps returning true, so the count reaches childCount once
		// every child is done; with no children this passes at once.
		if(sin >= this.gameObject.transform.childCount) {
			return true;
		}
		return false;
	}

	private bool PositionDown()
	{
		bool ret = false;
		// psin rises 10 per call and is clamped at 90, so the slide completes on the ninth call.
		psin += 10;
		if (psin >= 90) {
			psin = 90;
			ret = true;
		}
		float py = -110 * SingletonMonoBehaviour<Util>.Instance.sin(psin);
		this.gameObject.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x,py,this.gameObject.transform.localPosition.z);
		return ret;
	}

	public bool Run()
	{
		switch (step)
		{
		case 0:
			if(ExpGetRun()) {
				step ++;
			}
			break;
		case 1:	
			if(PositionDown()) {
				step ++;
			}
			break;
		default :
			return true;
		}
		return false;
	}

	void Update ()
	{
	}
}
