using UnityEngine;

/// <summary>
/// 通信中の表示。Run を呼んでいる間、回転させる。
/// </summary>
public class InstNowLoading : MonoBehaviour
{
	/// <summary>1 秒あたりの回転角度</summary>
	const float ROTATE_SPEED = 360f;

	public void Run()
	{
		transform.Rotate(0f, 0f, -ROTATE_SPEED * Time.deltaTime);
	}
}
