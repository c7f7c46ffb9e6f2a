/*
 * Runs a scene change as a coroutine. The black overlay alpha fades up to 1, the scene loads, and
 * the alpha fades back down to 0. The fade state is exposed for display code to read. A single
 * instance survives scene loads and destroys any duplicate copy.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// シーン遷移のフェード。フェードアウトしてからシーンを読み込み、フェードインする。
/// "FadeManager" オブジェクトに付けてシーンをまたいで残す。
/// </summary>
public class FadeManager : SingletonMonoBehaviour<FadeManager>
{
	public delegate void FinishEvent();

	/// <summary>フェードインが終わった時に一度だけ呼ぶ</summary>
	public FinishEvent finishevent;

	/// <summary>フェード中か</summary>
	public bool isFading { get; private set; }

	/// <summary>0: なし、1: フェードアウト中、2: シーン読み込み後のフェードイン中</summary>
	public int isFadeState { get; private set; }

	/// <summary>画面を覆う黒の濃さ (0 - 1)</summary>
	public float fadeAlpha { get; private set; }

	void Awake()
	{
		// A second FadeManager that arrives with a newly loaded scene destroys itself, so only the
		// first one remains.
		if (this != Instance)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>interval 秒でフェードアウトし、scene を読み込んで interval 秒でフェードインする</summary>
	public void LoadLevel(string scene, float interval)
	{
		// A request made while a fade is running is ignored, not queued.
		if (isFading) return;
		StartCoroutine(TransScene(scene, interval));
	}

	IEnumerator TransScene(string scene, float interval)
	{
		isFading = true;
		isFadeState = 1;
		// With an interval of 0.5 s, the alpha is about 0.5 at 0.25 s. An interval of 0 skips the
		// loop, and the alpha jumps straight to 1.
		for (float time = 0f; time < interval; time += Time.deltaTime)
		{
			fadeAlpha = Mathf.Lerp(0f, 1f, time / interval);
			yield return null;
		}
		// The loop stops just short of 1, so the alpha is set exactly at the end.
		fadeAlpha = 1f;

		Application.LoadLevel(scene);
		// 読み込みはフレームの終わりに行われる
		yield return null;

		isFadeState = 2;
		for (float time = 0f; time < interval; time += Time.deltaTime)
		{
			fadeAlpha = Mathf.Lerp(1f, 0f, time / interval);
			yield return null;
		}
		fadeAlpha = 0f;
		isFading = false;
		isFadeState = 0;

		// The handler is cleared before it is called, so it can register a new handler for the
		// next fade without that one being wiped out.
		FinishEvent finish = finishevent;
		finishevent = null;
		if (finish != null) finish();
	}
}
