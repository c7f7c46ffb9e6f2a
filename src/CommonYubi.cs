/*
 * Spawns the shared finger-pointer prefab from Resources. The overload also attaches it under a
 * parent, places it and sets the panel and sprite draw depths.
 */
using UnityEngine;

public class CommonYubi : MonoBehaviour {

	public static GameObject Create(){
		return (GameObject)GameObject.Instantiate( Resources.Load( "Prefab/AppCommon/CommonYubi") );
	}

	public static GameObject Create( Transform parent , Vector3 pos , bool Tap = true , int depth = 100 ){
		GameObject Yubi = Create();
		Yubi.transform.parent = parent;
		Yubi.transform.localScale = new Vector3( 1f , 1f , 1f);
		Yubi.transform.localPosition = pos;
		// The panel takes depth, the finger sprite depth+2 and the tap mark depth+4. With the
		// default 100, the tap mark (104) draws above the finger (102).
		Yubi.GetComponent<UIPanel> ().depth = depth;
		Yubi.transform.FindChild ("Yubi").GetComponent<UISprite> ().depth = depth + 2;
		Yubi.transform.FindChild ("tap").GetComponent<UISprite> ().depth = depth + 4;
		Yubi.transform.FindChild ("tap").gameObject.SetActive (Tap);
		return Yubi;
	}

}
