/*
 * Plays a row of BtlLose sprites one after another. Init moves the effect under "UI Root" and
 * collects its children, which must be named "0", "1", and so on. The caller invokes Run each
 * frame. Every 8 calls, Run lets one more child begin its rise. Run returns true after 2 seconds
 * of accumulated frame time, whether or not every child has finished.
 */
using UnityEngine;

public class BtlLoseEffect : MonoBehaviour
{
	//=================================================
	// メンバー変数
	//=================================================
	private GameObject[] Objs;
	private BtlLose[] btlLose;
	private int Cnt;
	private int CntIndex;

	private float waitTime;
	
	//=================================================
	// 関数
	//=================================================
	public void Init()
	{
		//親設定
		gameObject.transform.parent = GameObject.Find ("UI Root").transform;
		gameObject.transform.localScale = new Vector3 (1, 1, 1);
		// The z of -300 is set along with the move to the origin.
		gameObject.transform.localPosition = new Vector3 (0f, 0f, -300f);	//障害物を発生させないために原点に戻してきた

		//文字数分作成
		Objs = new GameObject[gameObject.transform.childCount];
		btlLose = new BtlLose[gameObject.transform.childCount];
		for(int i = 0; i < gameObject.transform.childCount; i++)
		{
			// Looks children up by index name, so a child whose name does not match its index is
			// not found here.
			Objs[i] = gameObject.transform.FindChild(i.ToString()).gameObject;
			btlLose[i] = Objs[i].GetComponent<BtlLose>();
		}
	}
	
	void Awake()
	{
		Init();
	}

	public bool Run()
	{
		int count = 0;

		Cnt = Cnt + 1;
		// With 3 children, child 0 starts on call 8, child 1 on call 16 and child 2 on call 24.
		// CntIndex is clamped at the child count so the loop below stays inside the array.
		if(Cnt >= 8)
		{
			Cnt = 0;
			CntIndex++;
			if(CntIndex >= gameObject.transform.childCount)
			{
				CntIndex = gameObject.transform.childCount;
			}
		}

		for(int i = 0; i < CntIndex; i++)
		{
			if(btlLose[i].Run())
			{
				count++;
			}
		}

		waitTime += Time.deltaTime;

		// The finish time is measured from the first Run call, not from when the last child
		// completes.
		if(2.0f <= waitTime)
		{
			return true;
		}

		return false;
	}

	void Update()
	{
	}
}
