using UnityEngine;

public class MoveEffect : MonoBehaviour {

	GameObject[] obj = new GameObject[2];
	float dy	= 1f;

	// Use this for initialization
	void Start () {
		obj[0] = GameObject.Find("eff0");
		obj[1] = GameObject.Find("eff1");
	}
	
	// Update is called once per frame
	void Update () {
		// dy wraps from 1 back to 0 every 400 frames. The two effects sit 1280 apart and scroll
		// left together as a loop.
		dy += 0.0025f;
		if(dy >= 1f) dy = 0;

		for(int i=0;i<obj.Length;i++) {
			float x = 1280f * i;

			obj[i].transform.localPosition = new Vector3(x+(-1280 * dy),0,0);
		}
	}
}
