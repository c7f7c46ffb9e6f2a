/*
 * After Play, the ring grows from nothing to twice its size while fading out over 0.5 s. A time of
 * -1 marks it idle.
 */
using UnityEngine;

/// <summary>
/// 勝利演出の輪。Play で中心から広がりながら消えていく。
/// </summary>
public class WinRing : MonoBehaviour
{
	const float SPREAD_TIME = 0.5f;
	const float END_SCALE = 2f;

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
		float rate = Mathf.Clamp01(time / SPREAD_TIME);
		// Example: at 0.25 s the rate is 0.5, giving scale 1 and alpha 0.5.
		float scale = END_SCALE * rate;
		transform.localScale = new Vector3(scale, scale, 1f);
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) {
			widget.alpha = 1f - rate;
		}
		if (1f <= rate) {
			time = -1f;
		}
	}
}
