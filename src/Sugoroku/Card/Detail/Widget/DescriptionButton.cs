/*
 * When clicked, tells the switch panel to enable its description button state and makes the
 * information panel show only its description sub-panel, finding both components by full scene
 * path.
 */
using UnityEngine;

namespace Sugoroku.Card.Detail.Widget {
public class DescriptionButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnClick() {
		Debug.Log("Clicked --> " + gameObject.name);

		var switchPanel = GameObject.Find("Card Detail Panel/Detail Panel/Switch Panel").GetComponent<SwitchPanel>();
		switchPanel.EnableDescriptionButton();
        var informationPanel = GameObject.Find("Card Detail Panel/Detail Panel/Information Panel").GetComponent<InformationPanel>();
		informationPanel.SwitchDescription();
    }
}

}
