using UnityEngine;

public class act_bar_Manager : MonoBehaviour {

	int actmax;
	int actnow;

	// Use this for initialization
	void Start () {

		// The maximum is fixed at 100. The stored "act" value is read again every frame.
		actmax = 100;
		actnow = PreviewLabs.PlayerPrefs.GetInt ("act");


		GameObject.Find ("act_inner_bar").GetComponent <act_bar_inner_Info> ().Setting(actnow,actmax);

		
	}
	
	// Update is called once per frame
	void Update () {
		actnow = PreviewLabs.PlayerPrefs.GetInt ("act");
		GameObject.Find ("act_inner_bar").GetComponent <act_bar_inner_Info> ().Setting(actnow,actmax);
	}
}
