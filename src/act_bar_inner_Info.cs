using UnityEngine;

public class act_bar_inner_Info : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Setting(int now,int max)
	{
		// Fraction of the bar shown as x scale. E.g. 40 of 100 gives 0.4.
		float sc = (float)now / (float)max;
		gameObject.transform.localScale = new Vector3 (sc, 1, 1);
	}

}
