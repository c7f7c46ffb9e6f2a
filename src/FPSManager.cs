using UnityEngine;

public class FPSManager : SingletonMonoBehaviour<FPSManager> {
	/// <summary>
	/// 通常のFPS
	/// </summary>
	public static int DEFAULT_APP_FPS = 30;
    /// <summary>
    /// 最小FPS
    /// </summary>
    private static int MIN_FPS = 10;

	//初期化
	private void Awake () {
		// Keeps a single instance across scenes; later duplicates destroy themselves.
		if (this != Instance) {
			Destroy(this.gameObject);
			return;
		}
		DontDestroyOnLoad(this.gameObject);
		// 初期化処理
		changeFPS(DEFAULT_APP_FPS);
		// Deactivated after applying the rate. targetFrameRate stays in effect without this object
		// running.
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// 画面のFPS変更
	/// </summary>
	public static void changeFPS(int fps) {
        //FPS設定のクランプ
        if (fps < MIN_FPS)
        { fps = MIN_FPS; }
		// Values below 10 are raised to 10. There is no upper limit.
		Application.targetFrameRate = fps;
	}
	
	/// <summary>
	/// 画面のFPS取得
	/// </summary>
	public static int getFPS() { return Application.targetFrameRate; }
	
	/// <summary>
	/// 実際の経過時間との誤差を解消するためのFrameRate基準の計算結果を取得する
	/// </summary>
	/// <returns>The FPSrate.</returns>
	public static float getFPSRate(float baseFPS) {
		// With baseFPS 60 and a target of 30, the rate is 2.0.
		return baseFPS / getFPS();
	}
}
