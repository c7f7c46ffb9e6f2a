/*
 * Polls every frame for an object named "UIRoot", then moves "BtlObject" under it and destroys
 * this object, which ends the loop.
 */
using UnityEngine;
using System.Collections;

public class BtlWarm : MonoBehaviour {

	//UIRootが作られるまで待つコルーチン
	IEnumerator WaitMakeUIRoot()
	{
		//ずっと回す
		while(true)
		{
			GameObject root = GameObject.Find("UIRoot");

			//ルートオブジェクトが見つかったら終わり
			if ( root != null )
			{
				//オブジェクトをUIRootの子にする
				GameObject obj = GameObject.Find("BtlObject");
				obj.transform.parent = root.transform;

				//このスクリプトは消す
				Destroy(gameObject);
			}
			yield return null;
		}
	}
	
	//初期化
	void Awake()
	{
		//コルーチン開始
		StartCoroutine(WaitMakeUIRoot());
	}
}
