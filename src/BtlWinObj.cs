/*
 * Spawns a sprite under the UI Root, then fades and slides it in as a caller steps Run each frame.
 * It holds the sprite, reports completion, and Exit destroys it.
 */
using System;
using UnityEngine;

public class BtlWinObj : MonoBehaviour
{
	private void Start()
	{
		this.obj = UnityEngine.Object.Instantiate(Resources.Load("prefab/btl/BtlWinObject")) as GameObject;
		this.obj.transform.parent = GameObject.Find("UI Root").transform;
		this.obj.transform.localScale = new Vector3(1f, 1f, 1f);
		this.sprt = this.obj.GetComponent<UISprite>();
		this.sin = 0;
		this.cnt = 0;
		this.sprt.alpha = SingletonMonoBehaviour<Util>.Instance.sin(this.sin);
	}

	private void Update()
	{
		// Until the first Run call raises sin above zero, nothing moves and the alpha set in Start
		// stays.
		if (this.sin <= 0)
		{
			return;
		}
		if (this.obj == null)
		{
			return;
		}
		float d = 30f - 30f * SingletonMonoBehaviour<Util>.Instance.sin(this.sin);
		this.obj.transform.localPosition = new Vector3(0f, 200f + d, 0f);
		this.sprt.alpha = SingletonMonoBehaviour<Util>.Instance.sin(this.sin);
	}

	/// <summary>
	/// Step 0 adds 9 per call and clamps at 90 on the tenth call, and step 1 counts 60 more calls,
	/// so calls 1 to 70 return false and the 71st returns true.
	/// </summary>
	public bool Run()
	{
		switch (this.step)
		{
		case 0:
			this.sin += 9;
			if (this.sin >= 90)
			{
				this.sin = 90;
				this.step++;
			}
			break;
		case 1:
			if (++this.cnt >= 60)
			{
				this.cnt = 60;
				this.step++;
			}
			break;
		default:
			return true;
		}
		return false;
	}

	public void Exit()
	{
		UnityEngine.Object.Destroy(this.obj);
	}

	private int sin;

	private int cnt;

	private int step;

	private GameObject obj;

	private UISprite sprt;
}
