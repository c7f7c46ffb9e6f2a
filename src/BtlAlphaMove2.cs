/*
 * Blinks a SpriteRenderer's alpha with a cosine each frame while blinking is on. SetBlink restarts
 * the cycle from fully opaque.
 */
using UnityEngine;

/// <summary>
/// スキル封印の看板の点滅。SetBlink(true) の間はアルファが周期的に明滅し、false で不透明に戻る。
/// </summary>
public class BtlAlphaMove2 : MonoBehaviour
{
	// 点滅の周期 (秒)
	const float BLINK_TIME = 1.0f;

	bool blink;
	float time;

	public void SetBlink(bool blink)
	{
		this.blink = blink;
		time = 0f;
		SetAlpha(1f);
	}

	void Update()
	{
		if (!blink) {
			return;
		}
		time += Time.deltaTime;
		// At time 0 the alpha is 1. At 0.5 s it is 0. At 1 s it is 1 again.
		SetAlpha(0.5f + 0.5f * Mathf.Cos(2f * Mathf.PI * time / BLINK_TIME));
	}

	void SetAlpha(float alpha)
	{
		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		if (sr != null) {
			Color c = sr.color;
			c.a = alpha;
			sr.color = c;
		}
	}
}
