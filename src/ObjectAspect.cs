using UnityEngine;

/// <summary>
/// Fits the object to a 1.5 height/width design ratio so it never overflows either screen edge,
/// then removes itself.
/// </summary>
public class ObjectAspect : MonoBehaviour {

	// Use this for initialization
	void Start () {
		//拡大率を求める。
		//拡大率は画面サイズ、片方からはみ出ないように小さい方を選択する。
		float aspect = 1.5f;
		float screen = (float)Screen.height / (float)Screen.width;
		//画像の方が横長なら、画像から見た画面の比
		float result;
		// On a 2.0 screen: 1.5/2.0 = 0.75 scale. On a 1.2 screen: 1.2/1.5 = 0.8 scale.
		if (aspect > screen) {
			result = screen / aspect;
			gameObject.transform.localScale = new Vector3 (result, result, 1);
		} else {
			result = aspect / screen;
			gameObject.transform.localScale = new Vector3 (result, result, 1);
		}
		// Only this component is destroyed, so the scale is applied once and the GameObject stays.
		Destroy(this);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
