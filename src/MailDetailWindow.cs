/*
 * Shows one mail's sender and body in a popup and relays its button presses. The creator sets
 * senderName, message and callbackObject after createInstance, and Start copies the texts into the
 * labels on the first frame. Reply and delete notify callbackObject and destroy the window, OK
 * only destroys it, and copy puts the shown text on the clipboard.
 */
using UnityEngine;

public class MailDetailWindow : MonoBehaviour
{
	public GameObject callbackObject = null;
	public string senderName;
	public string message;


	void Start()
	{
		UILabel cLbName = this.gameObject.transform.Find("CaptionLabel").GetComponent<UILabel> ();
		cLbName.text = senderName + "さんからのメール";

		UILabel label = this.gameObject.transform.Find("MessageScroll/MessageLabel").GetComponent<UILabel> ();
		label.text = message;
	}


	// Update is called once per frame
	void Update()
	{

	}


	#region Widget

	public void OnReturnMailClicked()
	{
		// callbackObject must be set before reply or delete is pressed.
		callbackObject.SendMessage ("OnDetailReturnMailClicked");
		GameObject.Destroy (this.gameObject);
	}
	
	public void OnDeleteClicked()
	{
		callbackObject.SendMessage ("OnDetailDeleteClicked");
		GameObject.Destroy (this.gameObject);
	}

	public void OnOKClicked()
	{
		GameObject.Destroy (this.gameObject);
	}

	public void OnCopyClicked()
	{
		Debug.Log ("Clicked --> " + this.gameObject.name);
		UILabel cText = this.gameObject.transform.FindChild ("MessageScroll/MessageLabel").GetComponent<UILabel> ();
		UtilsPlugin.SetClipBoard (cText.text);
	}
	
	#endregion Widget


	/// <summary>
	/// インスタンスの作成
	/// </summary>
	public static MailDetailWindow createInstance()
	{
		GameObject go = MyUtils.loadResourcePrefab( "Mail/MailDetailWindow", "Prefab" );
		// Returns null when the prefab fails to load, so callers must check the result.
		if (go == null) {
			return null;
		}
		go.transform.parent = GameObject.Find( "UI Root" ).transform;
		go.transform.localScale = new Vector3( 1f, 1f, 1f );

		return go.GetComponent<MailDetailWindow>();
	}
}
