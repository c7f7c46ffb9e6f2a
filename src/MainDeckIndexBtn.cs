/*
 * Highlights one page indicator among this object's children: the child at the given index gets
 * sprite "c_00" at 28×28 and depth 6, and the others get "c_01" at 16×16 and depth 5. Sprites are
 * cached in Start, and the array holds six of them.
 */
using UnityEngine;

public class MainDeckIndexBtn : MonoBehaviour {
	//スプライトを格納
	UISprite[] sprt = new UISprite[6];

	// Use this for initialization
	void Start () {
		//子を全て取得してセット
		for (int i = 0; i < gameObject.transform.childCount; i++) {
			sprt [i] = gameObject.transform.GetChild (i).gameObject.GetComponent<UISprite> ();
		}
	}

	//同じ要素を白に変える
	public void SetIndex(int index) {
		//全ての子をチェック
		for (int i = 0; i < gameObject.transform.childCount; i++) {
			//nullならスルー
			if (sprt [i] == null) {continue;}
			//一致したら画像を変更
			if (i == index) {
				sprt [i].spriteName = "c_00";
				sprt [i].depth = 6;
				sprt [i].width = 28;
				sprt [i].height = 28;
			} else {
				sprt [i].spriteName = "c_01";
				sprt [i].depth = 5;
				sprt [i].width = 16;
				sprt [i].height = 16;
			}
		}
	}
}
