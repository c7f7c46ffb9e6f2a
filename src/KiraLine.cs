/*
 * Places one light streak under the Kira object at a random x and moves it up by a random 20 to 40
 * units per frame until y 480, then destroys it. Starting from -460, that takes 24 to 47 frames.
 */
using UnityEngine;
using System.Collections;

public class KiraLine : MonoBehaviour {
	
	/// <summary>
	/// 移動
	/// </summary>
	private IEnumerator Move(float vy) {
		while (true)
		{
			gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y+vy, gameObject.transform.localPosition.z);
			// 通り過ぎたら削除
			if(gameObject.transform.localPosition.y >= 480){
				break;
			}
			yield return null;
		}
		Object.Destroy(gameObject);
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	/// <summary>
	/// 実行
	/// </summary>
	public void MakeAndRun () {
		transform.parent = GameObject.Find ("Kira").transform;
		Vector3 o = new Vector3(Random.Range(-300f,300f), -460, 0);
		gameObject.transform.localPosition = o;
		gameObject.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		// The integer overload excludes the upper bound, so widths run from 200 to 399.
		int size = Random.Range (200, 400);
		GetComponent<UISprite> ().width = size;

		float vy = Random.Range (20f, 40f);
		StartCoroutine(Move(vy));
	}
}
