/*
 * Places one star under the Kira object at a random x, with a random scale from 0.2 to 1. A
 * coroutine then moves it up by a random 20 to 40 units each frame until it reaches y 480, and
 * destroys it there.
 */
using UnityEngine;
using System.Collections;

public class KiraHoshi : MonoBehaviour {
	
	/// <summary>
	/// 移動
	/// </summary>
	private IEnumerator Move(float vy) {
		while (true)
		{
			gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y+vy, gameObject.transform.localPosition.z);
			// 通り過ぎたら削除
			if(gameObject.transform.localPosition.y >= 480){
				// Checked after each move, so the star can end slightly above 480 before it is
				// destroyed.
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
		float v = Random.Range (0.2f, 1.0f);
		gameObject.transform.localScale = new Vector3 (v, v, v);

		float vy = Random.Range (20f, 40f);
		StartCoroutine(Move(vy));
	}
}
