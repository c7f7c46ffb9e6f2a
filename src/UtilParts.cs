using UnityEngine;

public class UtilParts : MonoBehaviour {
    /// <summary>
    /// Static, so it applies to every UtilParts panel at once; nothing in this class changes it.
    /// </summary>
    private static bool DrawFlg = true;

    private UIPanel panel; 

	// Use this for initialization
	protected void Start () {
        panel = this.gameObject.GetComponent<UIPanel>();
	}
        

	// Update is called once per frame
	protected void Update () {
        if (DrawFlg == false) {
            panel.alpha = 0f;
        }else {
            panel.alpha = 1f;
        }
	}

}
