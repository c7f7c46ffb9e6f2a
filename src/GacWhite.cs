/*
 * Fades a sprite between transparent and opaque using coroutines. OUT raises alpha from 0 to 1
 * over 0.5 s, and IN lowers it from 1 to 0 over 2.0 s. Both clear IsFinish when they start and set
 * it when they finish, so callers can poll it.
 */
using System.Collections;
using UnityEngine;

public class GacWhite : MonoBehaviour {
	// 変数
	public bool IsFinish {
		get;
		set;
	}

	UISprite sprt;

	// Use this for initialization
	void Start () {
		// sprt is cached here, so OUT and IN rely on Start having already run.
		sprt = gameObject.GetComponent<UISprite>();
	}

	// OUTコルーチン
	IEnumerator close( float interval=1.0f ) {
		IsFinish = false;
		float time = 0.0f;
		while( time<=interval ) {
			//ホワイトに変化
			int val = (int)(Mathf.Lerp(0,90,time/interval));
			float alpha = Util.Instance.sin(val);
			sprt.alpha = alpha;
			
			time = time + Time.deltaTime;
			yield return 0;
		}

		IsFinish=true;

	}

	// OUTフラグ
	public void OUT() {
		StartCoroutine( close(0.5f) );
	}


	// INコルーチン
	IEnumerator open( float interval=1.0f ) {
		IsFinish = false;
		float time = 0.0f;
		while( time<=interval ) {
			//showに変化
			int val = (int)(Mathf.Lerp(0,90,time/interval));
			float alpha = 1-Util.Instance.sin(val);
			sprt.alpha = alpha;
			
			time = time + Time.deltaTime;
			yield return 0;
		}

		IsFinish=true;

	}

	// INフラグ
	public void IN() {
		StartCoroutine( open(2.0f) );
	}

}
