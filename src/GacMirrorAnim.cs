/*
 * Slides this object up by 960 units over 0.5 s as soon as it starts, then sets a finish flag. Run
 * reports that flag, and SelfDestroy removes the object.
 */
using System.Collections;
using UnityEngine;

//==============================================
//ミラー化演出
//==============================================
public class GacMirrorAnim : MonoBehaviour {
	private bool IsFinish;//演出はおわってる？

	private IEnumerator Move( float interval=1.0f ) {
		float time = 0.0f;
		Vector3 bv = transform.localPosition;

		while( time<=interval ) {
			// The movement is linear; for example, 0.25 s into the 0.5 s move gives an offset of
			// 480.
			float val = Mathf.Lerp(0,1,time/interval);

			Vector3 v = new Vector3(0.0f,960.0f*val,0.0f);
			transform.localPosition = bv + v;

			time = time + Time.deltaTime;
			yield return 0;
		}

		IsFinish = true;
	}

	//初期化
	void Start () {
		IsFinish = false;

		StartCoroutine( Move(0.5f) );	
	}
	
	//演出終了チェック
	public bool Run() {
		return IsFinish;
	}

	//見えなくし消す
	public void SelfDestroy() {
		Destroy( gameObject );
	}

}
