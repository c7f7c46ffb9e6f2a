/*
 * Raises or lowers the description panel and its scroll view in NGUI panel depth, finding both by
 * full scene path.
 */
using UnityEngine;

namespace Sugoroku.Card.Detail.Widget {
    public class DescriptionPanel : MonoBehaviour {

        // Use this for initialization
	    void Start () {
	    }

	    // Update is called once per frame
	    void Update () {
	    }

        public void BringToFront() {
            UIPanel     parentPanel = GameObject.Find("Card Detail Panel/Detail Panel/Information Panel/Description Panel").GetComponent<UIPanel>();
            // BringToFront puts the scroll view one step above its parent (32769 over 32768), so
            // the scrolled contents draw on top of the panel.
            parentPanel.depth = 32768;

            UIPanel     childPanel = GameObject.Find("Card Detail Panel/Detail Panel/Information Panel/Description Panel/Description Scroll View").GetComponent<UIPanel>();
            childPanel.depth = 32769;
        }

        public void PushToBack() {
            UIPanel     parentPanel = GameObject.Find("Card Detail Panel/Detail Panel/Information Panel/Description Panel").GetComponent<UIPanel>();
            // PushToBack sets both panels to 32767, below both values used by BringToFront.
            parentPanel.depth = 32767;

            UIPanel     childPanel = GameObject.Find("Card Detail Panel/Detail Panel/Information Panel/Description Panel/Description Scroll View").GetComponent<UIPanel>();
            childPanel.depth = 32767;
        }
	}
}
