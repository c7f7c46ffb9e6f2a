using UnityEngine;

/// <summary>
/// NGUI用のフォールスルーを受けるクラス
/// </summary>
public class NGUIFallThroughCatcher : MonoBehaviour {

    /// <summary>
    /// タッチされたかどうかのフラグ
    /// </summary>
    public bool IsTouch { get; set; } 
    
    /// <summary>
    /// Only one object can be the fall-through target at a time, so enabling this replaces any
    /// earlier catcher.
    /// </summary>
    void OnEnable() {
        // 自分自身にフォールスルーを設定
        UICamera.fallThrough = gameObject;
    }

    void OnDisable() {
        // Clears the target only while this catcher still holds it.
        if (UICamera.fallThrough == gameObject) UICamera.fallThrough = null;
    }

    void onRelease() {
        IsTouch = false;
    }

	/// <summary>
	/// Taps are only seen for the frame they land in, so readers must poll in Update, before this
	/// reset runs.
	/// </summary>
	void LateUpdate () {
        // ここでフラグを落とさないと途中で拾われたフォールスルーで立つ
        IsTouch = false;
	}

    void OnClick() {
        // フォールスルー
        IsTouch = true;
    }
}
