/*
 * Drives a dropped reward icon. Each frame, Update moves it by a velocity that loses 2 per frame
 * on y, and it bounces once it falls back to its starting height. That first bounce releases the
 * Born coroutine. Born waits half a second, then flies the icon along a Bezier curve to a target,
 * raises a shared static counter, writes that counter to a label and destroys the icon. Subclasses
 * change the target, the parent or what happens on arrival.
 */
using UnityEngine;
using System.Collections;

public class BtlDropObject : MonoBehaviour
{
	public Bezier myBezier;
	private Vector2 v;
	private Vector2 bottom;
	protected bool IsBound;
	protected Vector3 Target;
	/// <summary>
	/// Counts instances created so far. It is added to the millisecond-based seed so that drops
	/// created in the same millisecond still get different seeds and different starting speeds.
	/// </summary>
	static int InitializeNum;

	public static string[] SpriteName = {
		"BtlBoxRed", "BtlBoxSilver", "BtlBoxGold", "BtlBoxPlatinum", "BtlBoxPurple",
		"MapEventSkillC",
		"characard_red", "characard_white", "characard_gold", "characard_black", "characard_purple",
	};
	/// <summary>
	/// Static, so it is shared by every box drop and keeps growing across drops until something
	/// resets it.
	/// </summary>
	public static int BoxNum = 0;

	protected virtual IEnumerator Born()
	{
		// Holds the flight back until Update reports the first bounce.
		while(!IsBound)
		{
			yield return null;
		}

		yield return new WaitForSeconds(0.5f);

		//ベジエデータ作成
		myBezier = new Bezier(this.transform.localPosition, new Vector3(0,0,0), new Vector3(0,0,0), Target);
		
		// The angle steps by 5 and is clamped at 90, so the flight takes 18 frames; the last frame
		// uses Util.sin(90).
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

		BoxNum++;
		GameObject.Find("Box").transform.FindChild("Value").GetComponent<UILabel>().text = "×"+BoxNum.ToString();
		Destroy(this.gameObject);
	}

	public void SetSprite(string name)
	{
		gameObject.GetComponent<UISprite>().spriteName = name;
	}

	public void SetSprite(int index)
	{
		// A negative index leaves the current sprite unchanged.
		if(0 > index)
		{
			return;
		}
		gameObject.GetComponent<UISprite>().spriteName = SpriteName[index];
	}

	//降り注ぐ場所の設定
	protected virtual void SetTarget()
	{
		Target = GameObject.Find("Box").transform.localPosition;
		// Aims 20 units left of the "Box" object's local position.
		Target = new Vector3(Target.x-20,Target.y,Target.z);
	}
	//親の設定
	public virtual void SetParent()
	{
		gameObject.transform.parent = GameObject.Find("UI Root").transform;
	}

	void Awake()
	{
		Random.seed = System.DateTime.Now.Millisecond + InitializeNum;
		InitializeNum++;
		SetTarget ();

		float speedX = Random.Range(-5f,5f);
		float speedY = Random.Range(20f,40f);

		v = new Vector2(speedX, speedY);
		// The starting height is the floor that triggers the bounce.
		bottom = new Vector2(0, gameObject.transform.localPosition.y );

		StartCoroutine(Born());
	}

	void Update()
	{
		// With a starting v.y of 30, the icon rises for 15 frames before it starts to fall.
		v.y += -2;
		gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x+v.x, gameObject.transform.localPosition.y+v.y, gameObject.transform.localPosition.z);
		
		// Flipping the sign makes the icon bounce, and setting IsBound lets Born begin its flight.
		if(gameObject.transform.localPosition.y <= bottom.y)
		{
			//速度反転
			v.y = v.y * -1;
			IsBound = true;
		}
	}
}
