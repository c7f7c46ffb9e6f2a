/*
 * Loads scenes with a fade when a FadeManager instance exists, and switches every collider under a
 * root on or off to block input during transitions. It also keeps two strings in static fields, so
 * they survive the scene change for the next scene to read.
 */
using UnityEngine;

/// <summary>
/// シーン遷移の補助。遷移中の入力止め (コライダーの切り替え) と、次のシーンへ渡す値を持つ。
/// </summary>
public static class SceneTransit
{
	static string nextTransit = string.Empty;
	static string sceneParam = string.Empty;

	/// <summary>フェードしてシーンを読み込む (FadeManager が無ければそのまま読み込む)</summary>
	public static void LoadLevel(string scene)
	{
		FadeManager fade = FadeManager.Instance;
		if (fade != null)
		{
			fade.LoadLevel(scene, ConstManager.FADE_INOUT_SPD);
		}
		else
		{
			Application.LoadLevel(scene);
		}
	}

	/// <summary>root 以下 (非アクティブも含む) のコライダーをすべて有効 / 無効にする</summary>
	public static void SetAllCollider(GameObject root, bool enable)
	{
		foreach (Collider collider in root.GetComponentsInChildren<Collider>(true))
		{
			collider.enabled = enable;
		}
	}

	/// <summary>フッター以下のコライダーを有効 / 無効にする</summary>
	public static void SetFooterCollider(GameObject footer, bool enable)
	{
		SetAllCollider(footer, enable);
	}

	/// <summary>戻り先などの次の遷移先</summary>
	public static void SetNextTransit(string scene)
	{
		// Null is stored as an empty string, so GetNextTransit and GetSceneParam never return
		// null.
		nextTransit = scene ?? string.Empty;
	}

	public static string GetNextTransit()
	{
		return nextTransit;
	}

	/// <summary>次のシーンへ渡す値</summary>
	public static void SetSceneParam(string param)
	{
		sceneParam = param ?? string.Empty;
	}

	public static string GetSceneParam()
	{
		return sceneParam;
	}
}
