/*
 * Animates one sprite that rises into place and fades in. Init stores its rest position and
 * sprite. Each Run call advances an angle by 10 and reports true once it reaches 90. Update
 * redraws the sprite's offset and alpha every frame from the current angle.
 */
using UnityEngine;

public class BtlLose : MonoBehaviour
{
	//=================================================
	// メンバー変数
	//=================================================
	private const float DOWNVALUE = 80;

	private int Sin;
	private Vector3 t;
	private UISprite sprt;

	//=================================================
	// 関数
	//=================================================
	public void Init()
	{
		Sin = 0;
		t = gameObject.transform.localPosition;
		sprt = gameObject.GetComponent<UISprite>();
		// Alpha starts at Util.sin(0).
		sprt.alpha = SingletonMonoBehaviour<Util>.Instance.sin(Sin);
	}
	
	void Awake()
	{
		Init();
	}

	public bool Run()
	{
		// Run must be called 9 times for the angle to reach 90; after that, every call returns
		// true.
		Sin += 10;
		if(Sin >= 90)
		{
			Sin = 90;
			return true;
		}

		return false;
	}

	void Update()
	{
		//位置をずらす
		float Position = DOWNVALUE - SingletonMonoBehaviour<Util>.Instance.sin(Sin) * DOWNVALUE;
		gameObject.transform.localPosition = new Vector3(t.x, t.y+Position, t.z);
		
		//フェードイン
		sprt.alpha = SingletonMonoBehaviour<Util>.Instance.sin(Sin);
	}
}
