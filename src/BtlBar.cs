using UnityEngine;

/// <summary>
/// バトルの HP バー。Setting で今の値と最大値を受け取り、バーの伸び (UISprite の fillAmount) を合わせる。
/// </summary>
public class BtlBar : MonoBehaviour
{
	// バーの画像 (自身か子の "Bar")
	UISprite bar;

	void Awake()
	{
		bar = GetComponent<UISprite>();
		Transform child = transform.Find("Bar");
		if (child != null && child.GetComponent<UISprite>() != null) {
			bar = child.GetComponent<UISprite>();
		}
	}

	public void Setting(int now, int max)
	{
		if (bar == null) {
			return;
		}
		// 最大値が 0 のときは空のバー
		bar.fillAmount = max <= 0 ? 0f : Mathf.Clamp01((float)now / max);
	}
}
