/*
 * Slides a label in from SLIDE_DISTANCE to the left of where it started. Move advances an angle in
 * degrees, capped at 90, and places the label by Util.Instance.sin of that angle.
 */
using UnityEngine;

/// <summary>
/// 横から滑り込んで表示するラベル。Move を呼ぶたびに sin (角度) を進め、90 で元の位置に着く。
/// </summary>
public class LabelObj
{
	/// <summary>滑り込みを始める位置 (元の位置からの距離)</summary>
	const float SLIDE_DISTANCE = 100f;

	public UILabel label;
	public int sin;
	readonly Vector3 basePosition;

	public LabelObj(GameObject obj)
	{
		label = obj.GetComponent<UILabel>();
		basePosition = obj.transform.localPosition;
		label.alpha = 0f;
		// The label starts hidden and offset to the left. This constructor does not change the
		// alpha again.
		obj.transform.localPosition = basePosition - new Vector3(SLIDE_DISTANCE, 0f, 0f);
	}

	public void Move(int step)
	{
		// A large step cannot pass 90, so IsFinish becomes true on the last step.
		sin = Mathf.Min(sin + step, 90);
		float rate = Util.Instance.sin(sin);
		// With a rate r, the label sits SLIDE_DISTANCE × (1 − r) to the left, so a rate of 0 is
		// the start and 1 is the original spot.
		label.transform.localPosition = basePosition - new Vector3(SLIDE_DISTANCE * (1f - rate), 0f, 0f);
	}

	public bool IsFinish()
	{
		return sin >= 90;
	}
}
