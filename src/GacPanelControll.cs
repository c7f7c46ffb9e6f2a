/*
 * At start, and also in the editor, sets the panel's clip height to the screen height minus 88,
 * both scaled by the UI root's pixel adjustment. The clip's x, y and width are kept.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GacPanelControll : MonoBehaviour {

	const float HEADER_SIZE_H = 44f;
	const float FOOTER_SIZE_H = 44f;
	const float OFFSET_SIZE_H = 88f;

	private float adjustRate;

	void Start () {
		adjustRate = UIRoot.GetPixelSizeAdjustment(gameObject);

		// A screen 1136 high with an adjustment of 1 gives a clip height of 1048.
		gameObject.GetComponent<UIPanel>().baseClipRegion = new Vector4(gameObject.GetComponent<UIPanel>().baseClipRegion.x, 
		                                                                gameObject.GetComponent<UIPanel>().baseClipRegion.y, 
		                                                                gameObject.GetComponent<UIPanel>().baseClipRegion.z, 
		                                                                Screen.height * adjustRate - OFFSET_SIZE_H*adjustRate);
	}
}
