/*
 * Slides a rarity sprite down from above the screen into place. It then adds two RaritySub effect
 * prefabs as children, 0.1 s apart, and sets IsFinish, which Run reports.
 */
using System.Collections;
using UnityEngine;

public class GacRarity : MonoBehaviour {

	bool IsFinish;

	//============================================
	//パブリック関数
	//============================================
	//初期化
	void Awake () {
		IsFinish = false;
		// The starting y is the screen height plus the sprite height; for example, 1136 + 100 =
		// 1236.
		float posy = Screen.height + gameObject.GetComponent<UISprite>().height;
		float vy = posy+100;
		transform.localPosition = new Vector3(0,posy,0);
	}
	
	public void Init() {
		IsFinish = false;
		float posy = Screen.height + gameObject.GetComponent<UISprite>().height;
		float vy = posy+100;
		transform.localPosition = new Vector3(0,posy,0);
	}

	//レアリティを登録
	public void SetRarity(int rare) {
		// The sprite name is "Rarity" followed by the number; for example, 3 gives "Rarity3".
		gameObject.GetComponent<UISprite>().spriteName = "Rarity"+rare.ToString();//画像参照が遅そうだからゴリ押し
	}

	public void FadeIn() {
		StartCoroutine( fadeIn(0.3f) );
	}

	IEnumerator fadeIn( float interval=1.0f ) {
		IsFinish = false;
		float posy = Screen.height + gameObject.GetComponent<UISprite>().height;
		float vy = posy+100;
		transform.localPosition = new Vector3(0,posy,0);

		float time = 0.0f;

		while( time<=interval ) {
			//画面上まで
			int val = (int)(Mathf.Lerp(0,90,time/interval));
			float sin = Util.Instance.sin(val);
			float dy = vy*sin;
			transform.localPosition = new Vector3(0,posy-dy,0);

			time = time + Time.deltaTime;
			yield return 0;
		}
		//移動しすぎた分を補正
		transform.localPosition = new Vector3(0,-100,0);

		for( int i=0;i<2;i++ ) {
			//エフェクト
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/Gac/GacAnim/RaritySub"));
			obj.transform.parent = this.transform;
			obj.transform.localPosition = new Vector3(0,0,0);
			yield return new WaitForSeconds(0.1f);
		}

		IsFinish=true;
	}

	//演出終了チェック
	public bool Run() {
		return IsFinish;
	}
}
