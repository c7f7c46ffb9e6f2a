/*
 * After Play, the emblem shrinks from 3 times its size to 1 while fading in over 0.2 s. A time of
 * -1 means idle, so Update does nothing until Play and stops at the end.
 */
using UnityEngine;

/// <summary>
/// 勝利演出のエンブレム。Play で大きい状態から等倍へ押し付けるように縮み、同時に現れる。
/// </summary>
public class WinEmblem : MonoBehaviour
{
	const float STAMP_TIME = 0.2f;
	const float START_SCALE = 3f;

	float time = -1f;

	void Awake()
	{
		transform.localScale = Vector3.zero;
	}

	public void Play()
	{
		time = 0f;
	}

	void Update()
	{
		if (time < 0f) {
			return;
		}
		time += Time.deltaTime;
		float rate = Mathf.Clamp01(time / STAMP_TIME);
		// Example: at 0.1 s the rate is 0.5, so the scale is 2.
		float scale = Mathf.Lerp(START_SCALE, 1f, rate);
		transform.localScale = new Vector3(scale, scale, 1f);
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) {
			widget.alpha = rate;
		}
		if (1f <= rate) {
			time = -1f;
		}
	}
}
