/*
 * A button relay: each click handler logs and then passes this trigger's Type and Order to the
 * assigned GacMenuWindow's method of the same name.
 */
using UnityEngine;

public class GacTrigger : MonoBehaviour {

	public GacMenuWindow gacMenuWindow;

	public int Type{ get; set; }

	public int Order{ get; set; }

	// Use this for initialization
	void Start() {
		Log.i ("******************** GacTrigger Start()");
	}

	public void OnUnitButtonClicked() {
		Log.i ("********** GacTrigger OnUnitButtonClicked() --- type : " + Type + " / order : " + Order);
		gacMenuWindow.OnUnitButtonClicked (Type, Order);
	}
	public void OnMultiButtonClicked() {
		Log.i ("********** GacTrigger OnMultiButtonClicked() --- type : " + Type + " / order : " + Order);
		gacMenuWindow.OnMultiButtonClicked (Type, Order);
	}
}
