/*
 * Each frame, including in the editor, pins the sibling UIRoot to fixed-size scaling and grows its
 * height on taller screens, so manualWidth still fits across.
 */
using UnityEngine;

/// <summary>
/// UIRootのスケールを固定アスペクトに合わせて動的に変更するクラス。
/// </summary>
[ExecuteInEditMode]
public class UIRootScale : MonoBehaviour {

	private UIRoot uiRoot_;

	public int manualWidth = 640;	// フォールバック横幅
	public int manualHeight = 960;	// フォールバック縦幅

	void Awake() {
		uiRoot_ = GetComponent<UIRoot>();
	}
	
	// Update is called once per frame
	void Update () {
		if ( !uiRoot_ || manualWidth <= 0 || manualHeight <= 0 ) return;

		int adjustedMHeight = manualHeight;
		// On a 640x1136 screen, rate is 1136*640/(640*960) ≈ 1.18, giving height 1136; wider
		// screens keep 960.
		float rate = (float)( Screen.height * manualWidth ) / (float)( Screen.width * manualHeight );
		if ( rate > 1f ) {
			adjustedMHeight = (int)( adjustedMHeight * rate );
		}

		if ( uiRoot_.scalingStyle != UIRoot.Scaling.FixedSize ) {
			uiRoot_.scalingStyle = UIRoot.Scaling.FixedSize;
		}
		if ( uiRoot_.manualHeight != adjustedMHeight ) {
			uiRoot_.manualHeight = adjustedMHeight;
		}
		// Minimum and maximum heights are widened so they never clamp the computed height.
		if ( uiRoot_.minimumHeight > 1 ) {
			uiRoot_.minimumHeight = 1;
		}
		if ( uiRoot_.maximumHeight < int.MaxValue ) {
			uiRoot_.maximumHeight = int.MaxValue;
		}
	}
}
