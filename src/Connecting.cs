/*
 * Shows a "Connecting" label whose trailing dots advance each time Run is called, and destroys
 * itself once a full second passes without a Run call. createInstance loads the prefab and parents
 * it under "UI Root". If "AppInitManager" exists at Start, the object destroys itself instead.
 */
using UnityEngine;

public class Connecting : MonoBehaviour
{
	private UILabel connect;
	private int		step = 0;
	private float	idolTime	= 0;
	
	void Awake()
	{
		// ヒエラルキーランダムなのでコンポーネント名指定は不可
		connect = gameObject.GetComponent<UILabel>();
	}
	
	void Start()
	{
		GameObject obj = GameObject.Find("AppInitManager");
		if (obj != null)
		{
			GameObject.Destroy(gameObject);
		}
		
		connect.text = "Connecting...";
		step = 0;
	}

	void Update()
	{
		idolTime += Time.deltaTime;
		if(1f <= idolTime)
		{
			// 1秒で削除
			GameObject.Destroy(gameObject);
		}
	}
	
	public void Run()
	{
		idolTime = 0;
		if(connect == null)
			return;
		
		string str = "Connecting...";
		switch(step)
		{
		case 0:
			str = "Connecting   ";
			break;
		case 1:
			str = "Connecting.  ";
			break;
		case 2:
			str = "Connecting.. ";
			break;
		case 3:
			str = "Connecting...";
			break;
		}
		connect.text = str;
		
		step++;
		// step runs 0, 1, 2, 3 and then wraps to 0, so four calls show zero to three dots in turn.
		if (3 < step)
		{
			step = 0;
		}
	}
	
	public static Connecting createInstance()
	{
		GameObject gObject = MyUtils.loadResourcePrefab("AppCommon/Connecting", "Prefab");
		if(gObject == null)
			return null;
		gObject.name = "Connecting";
		gObject.transform.parent = GameObject.Find("UI Root").transform;
		gObject.transform.localScale = new Vector3(1f,1f,1f);
		
		return gObject.GetComponent<Connecting>();
	}
}
