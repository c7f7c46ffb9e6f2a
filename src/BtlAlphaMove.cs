/*
 * Fades a SpriteRenderer's alpha through one half sine wave over LIGHT_TIME. Run reports true on
 * the frame the flash ends and resets the timer there.
 */
using UnityEngine;

/// <summary>
/// ルーレットの当たったマスを光らせる。Run を毎フレーム呼ぶとアルファが 0 → 1 → 0 と変わり、終わった回に true を返す。
/// </summary>
public class BtlAlphaMove : MonoBehaviour
{
	// 一回光る時間 (秒)
	const float LIGHT_TIME = 0.5f;

	float time;

	public bool Run()
	{
		time += Time.deltaTime;
		bool finish = LIGHT_TIME <= time;
		// At time 0.25 the alpha is sin(π/2) = 1, the peak. It is forced to 0 once the flash is
		// over.
		SetAlpha(finish ? 0f : Mathf.Sin(Mathf.PI * time / LIGHT_TIME));
		if (finish) {
			// 次に当たったときは最初から光る
			time = 0f;
		}
		return finish;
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
