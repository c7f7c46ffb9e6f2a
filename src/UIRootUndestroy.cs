using UnityEngine;

/// <summary>
/// シーンをまたいで残る UI Root (ヘッダー・フッター) の描画と入力の切り替え。
/// </summary>
public class UIRootUndestroy : MonoBehaviour
{
	/// <summary>UI Root のカメラで描画するか</summary>
	public void SetDraw(bool draw)
	{
		foreach (Camera camera in GetComponentsInChildren<Camera>(true))
		{
			camera.enabled = draw;
		}
	}

	/// <summary>UI Root 以下のコライダー (ボタンの当たり) を有効 / 無効にする</summary>
	public void SetCollider(bool enable)
	{
		SceneTransit.SetAllCollider(gameObject, enable);
	}

	/// <summary>背景として描画する (描画はするが、入力は受けない)</summary>
	public void SetBgDraw(bool draw)
	{
		SetDraw(draw);
		SetCollider(false);
	}
}
