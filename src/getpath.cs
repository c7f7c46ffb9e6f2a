using UnityEngine;

public class getpath : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Shows the persistent data path, where StageReviewStrategy looks for AdvScript files.
        gameObject.GetComponent<UILabel>().text = Application.persistentDataPath;
	}
}
