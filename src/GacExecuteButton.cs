using UnityEngine;

/// <summary>
/// ガチャ実行ボタン
/// </summary>
public class GacExecuteButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// イベント受信
	/// </summary>
	void OnPress(bool isPressed)
	{
		Debug.Log("Pressed --> " + gameObject.name);
		Debug.Log("isPressed --> " + isPressed);

		GacMenuManager tabList = GameObject.Find("TabList").GetComponent<GacMenuManager>();
		// The held-down state is mirrored into the manager on both press and release.
		tabList.IsPressedExecute = isPressed;
	}
}
