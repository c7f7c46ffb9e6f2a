/*
 * After Play, the text widens to 1.2 over 0.15 s, then eases back to 1 over 0.1 s. A negative time
 * means idle.
 */
using UnityEngine;

/// <summary>
/// 勝利演出の文字。Play で横に伸びて現れ、少し行き過ぎてから等倍に戻る。
/// </summary>
public class WinString : MonoBehaviour
{
	const float OPEN_TIME = 0.15f;
	const float SETTLE_TIME = 0.1f;
	const float OVER_SCALE = 1.2f;

	float time = -1f;

	void Awake()
	{
		transform.localScale = new Vector3(0f, 1f, 1f);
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
		float x;
		if (time < OPEN_TIME) {
			x = OVER_SCALE * time / OPEN_TIME;
		} else {
			// Example: at 0.2 s this gives Lerp(1.2, 1, 0.5) = 1.1.
			x = Mathf.Lerp(OVER_SCALE, 1f, (time - OPEN_TIME) / SETTLE_TIME);
			// Once 0.25 s has passed, the width is set to exactly 1 and the animation stops.
			if (OPEN_TIME + SETTLE_TIME <= time) {
				x = 1f;
				time = -1f;
			}
		}
		transform.localScale = new Vector3(x, 1f, 1f);
	}
}
