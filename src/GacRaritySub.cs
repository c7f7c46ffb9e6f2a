/*
 * Grows the sprite from scale 1 toward 1.5 while its alpha falls from 0.5 toward 0 over 0.4 s,
 * both driven by one Util.Instance.sin factor, then destroys its own GameObject.
 */
using System.Collections;
using UnityEngine;

public class GacRaritySub : MonoBehaviour {

	void Start () {
		StartCoroutine( Blur(0.4f) );	
	}
	
	IEnumerator Blur( float interval=1.0f ) {
		float time = 0.0f;
		while( time<=interval ) {
			//拡大
			int val = (int)(Mathf.Lerp(0,90,time/interval));
			float sin = Util.Instance.sin(val);
			float scl = 1.0f+sin*0.5f;
			transform.localScale = new Vector3(scl,scl,scl);
			float alpha = 0.5f-sin*0.5f;
			gameObject.GetComponent<UISprite>().alpha = alpha;
			time = time + Time.deltaTime;
			yield return null;
		}
		Destroy( gameObject );
	}

}
