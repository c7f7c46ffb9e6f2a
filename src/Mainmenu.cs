/*
 * Instantiates the top menu prefab at start, parents it under the object named Camera, then sets
 * its local scale and position.
 */
using UnityEngine;


public class Mainmenu : MonoBehaviour {
	GameObject mainmenu;

	// Use this for initialization
	public void Start () {
		mainmenu = (GameObject)Instantiate(Resources.Load("prefab/menu_top_prefab"), new Vector3(0f,0f,0f), Quaternion.identity);
		mainmenu.transform.parent=GameObject.Find("Camera").transform;
		mainmenu.transform.localScale = new Vector3(480f, 480f, 1f);
		mainmenu.transform.localPosition = new Vector3(0f, -416f, 0f);
	}
}
