/*
 * Runs a full-screen colour fade as a single instance. fadeOut raises alpha from min to max and
 * then holds in Stop, while fadeIn only starts from Stop, lowers alpha back to min, and hides the
 * object when done. Update advances alpha by deltaTime/fadeTime each frame and writes the colour
 * to both the texture and the sprite. changeLayer picks which of the two draws and at what panel
 * depth, and any instance after the first destroys its own component in Awake.
 */
using UnityEngine;

public class MapUIFadeManager : MonoBehaviour {
	// 描画レイヤー
	public enum FadeRenderLayer {
		/// <summary>
		/// None is a no-op for changeLayer, so the current layer is kept.
		/// </summary>
		None	= -1,
		Forward,
		Back,
		Top,
	};

	/// <summary>
	/// フェード動作
	/// </summary>
	private enum FadeStatus{
		/// <summary>
		/// The status moves from None (hidden, idle) to Out (rising), then to Stop (held at max),
		/// then to In (falling), and back to None.
		/// </summary>
		None	= -1,
		Out,
		Stop,
		In		,
	};

	private float			fadeAlpha		= 0.0f;
	private float			fadeMaxAlpha	= 1.0f;
	private float			fadeMinAlpha	= 0.0f;
	private float			fadeTime		= 1.0f;
	private Color			fadeColor		= Color.black;
	private	FadeStatus		status			= FadeStatus.None;
	private UIPanel fadeNGUIPanel	= null;
	private UITexture fadeNGUITexture	= null;
	private UnityEngine.SpriteRenderer	fadeSprite = null;		// 全画面フェード

	public bool		fAwakeFadeOut	= false;	// Awake時にフェードアウトを行うか
	
	// シングルトーン用
	private static	MapUIFadeManager	instance	= null;
	public static MapUIFadeManager Instance {
		get {
			return instance;
		}
	}

	/// Awake is called when the script instance is being loaded.
	void Awake() {

		// 自身のポインタを設定
		if(instance == null) {
			instance = this;
		}
		// A second instance removes only this component, not its GameObject.
		if(instance != this) {
			GameObject.Destroy(this);
			return ;
		}

		// フェード初期化
		fadeAlpha		= 0.0f;
		fadeTime		= 1.0f;
		fadeColor		= Color.black;
		status			= FadeStatus.None;

		fadeNGUIPanel = gameObject.GetComponent<UIPanel>();
		fadeNGUITexture = gameObject.GetComponentInChildren<UITexture>();

		fadeSprite = gameObject.GetComponentInChildren <UnityEngine.SpriteRenderer>();
		if (fadeNGUIPanel != null && fadeNGUITexture != null)
		{
			// The size is twice the screen size scaled by UIRoot's pixel adjustment, so a
			// 1136-pixel-wide screen at adjustment 1 gives a width of 2272.
			fadeNGUITexture.width	= Mathf.CeilToInt(UnityEngine.Screen.width * UIRoot.GetPixelSizeAdjustment(gameObject)) * 2;
			fadeNGUITexture.height	= Mathf.CeilToInt(UnityEngine.Screen.height * UIRoot.GetPixelSizeAdjustment(gameObject)) * 2;
			if (fadeSprite != null)
			{
				fadeSprite.gameObject.transform.localScale	= new Vector3((float)fadeNGUITexture.width, (float)fadeNGUITexture.height, 1.0f);
			}
		}

		// インスペクター設定値での制御
		if(fAwakeFadeOut) {
			// A time of zero is an immediate fade-out to full alpha, so the screen starts covered.
			fadeOut(0, FadeRenderLayer.Forward);
		}
	}

	void OnDestroy() {
		if(instance == this) {
			instance = null;
		}
	}

	void Start() {

		updateFadeColor();

		// No fade was started before Start, so the object is deactivated, which also stops Update.
		if(status == FadeStatus.None) {
			// フェード用オブジェクトそのものを消す
			this.gameObject.SetActive(false);
		}
	}

	// 更新
	private void Update() {

		// 画面更新時、フェードパターンなし
		if(fadeTime <= 0) {
			return;
		}

		//	加算値
		float add = Time.deltaTime / fadeTime;

		// フェードインの場合、0になっているがstatusがNoneになっていない状態は何かがおかしい
		switch(status) {
		case FadeStatus.In:
			fadeAlpha -= add;
			// Reaching the floor hides the object and passes None to changeLayer, which leaves the
			// layer as it is.
			if(fadeAlpha <= fadeMinAlpha) {
				fadeAlpha	= fadeMinAlpha;		//	フェードフラグを解除
				fadeTime	= 0;
				status		= FadeStatus.None;

				// フェード用オブジェクトそのものを消す
				this.gameObject.SetActive(false);

				// レイヤーリセット
				changeLayer(FadeRenderLayer.None);

			}
			updateFadeColor();
			break;

		case FadeStatus.Out:
			fadeAlpha += add;
			if(fadeAlpha >= fadeMaxAlpha) {
				fadeAlpha	= fadeMaxAlpha;	//	フェードフラグを解除
				fadeTime	= 0;
				status		= FadeStatus.Stop;
			}
			updateFadeColor();
			break;
		}
	}

	/// <summary>
	/// フェードイン
	/// </summary>
	/// <param name="time">かかる時間</param>
	/// <param name="layer">描画位置</param>
	public void fadeIn(float time, FadeRenderLayer layer = FadeRenderLayer.Forward) {
		fadeIn(time, fadeColor, layer);
	}

	/// <summary>
	/// フェードイン
	/// </summary>
	/// <param name="time">かかる時間</param>
	/// <param name="color">フェード色</param>
	/// <param name="layer">描画位置</param>
	public void fadeIn(float time, Color color, FadeRenderLayer layer = FadeRenderLayer.Forward) {
		// A fade-in is ignored unless a fade-out has completed (Stop). Calls during Out or In, or
		// while idle, do nothing.
		if(status != FadeStatus.Stop) {
			return ;
		}

		if(time <= 0) { // 時間なしの場合は即時実行
			fadeTime	= 0;
			fadeAlpha	= fadeMinAlpha;
			fadeColor	= color;
			updateFadeColor();
			status		= FadeStatus.None;

			// フェード用オブジェクトそのものを消す
			this.gameObject.SetActive(false);

			// デフォルトズレ防止
			layer = FadeRenderLayer.None;

		} else {	// フェードイン設定
			fadeTime		= time;
			fadeAlpha		= fadeMaxAlpha;
			fadeColor		= color;
			updateFadeColor();
			status			= FadeStatus.In;

			// フェード用オブジェクトを表示
			this.gameObject.SetActive(true);
		}

		// レイヤー変更(デフォルトズレ防止で後で実行する)
		changeLayer(layer);
	}

	/// <summary>
	/// フェードアウト
	/// </summary>
	/// <param name="time">かかる時間</param>
	/// <param name="layer">描画位置</param>
	public void fadeOut(float time, FadeRenderLayer layer = FadeRenderLayer.Forward) {
		fadeOut(time, fadeMinAlpha, fadeMaxAlpha, fadeColor, layer);
	}

	public void fadeOut(float time, Color color, FadeRenderLayer layer = FadeRenderLayer.Forward) {
		fadeOut(time, fadeMinAlpha, fadeMaxAlpha, color, layer);
	}

	public void fadeOut(float time, float minAlpha, float maxAlpha, FadeRenderLayer layer = FadeRenderLayer.Forward) {
		fadeOut(time, minAlpha, maxAlpha, fadeColor, layer);
	}

	/// <summary>
	/// フェードアウト
	/// </summary>
	/// <param name="time">かかる時間</param>
	/// <param name="color">色</param>
	public void fadeOut(float time, float minAlpha, float maxAlpha, Color color, FadeRenderLayer layer = FadeRenderLayer.Forward) {
		// While idle, any fade-out starts. In Stop, a request with the same maximum alpha only
		// changes the layer; any other request restarts from the new minimum. During Out or In the
		// request is dropped.
		if(status != FadeStatus.None) {
			// フェード中
			if(status != FadeStatus.Stop) {
				return;
			}

			// すで同じ割合のフェードアウトが行われている
			if(fadeMaxAlpha == maxAlpha) {
				// レイヤー変更
				changeLayer(layer);
				return;
			}
		}

		// 透明フェードの値設定
		setMinAlpha(minAlpha);
		setMaxAlpha(maxAlpha);

		if(time <= 0) { // 時間なしの場合は即時実行
			fadeTime	= 0;
			fadeAlpha	= maxAlpha;	// この条件なら戻ってくる時もminAlpha/maxAlpha逆なので、正常
			fadeColor	= color;
			updateFadeColor();
			status		= FadeStatus.Stop;
		} else {	// フェードアウト設定
			fadeTime	= time;
			fadeAlpha	= minAlpha;
			fadeColor	= color;
			updateFadeColor();
			status		= FadeStatus.Out;
		}

		// フェード用オブジェクトを表示
		this.gameObject.SetActive(true);

		// レイヤー変更
		changeLayer(layer);
	}

	// 現在のフェードの色と透過度を反映
	private void updateFadeColor() {
		if(fadeNGUITexture != null) {
			fadeNGUITexture.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, fadeAlpha);
		}
		if(fadeSprite != null) {
			fadeSprite.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, fadeAlpha);
		}
	}

	// フェードの描画レイヤーを変更
	private void changeLayer(FadeRenderLayer layer) {
		if(layer == FadeRenderLayer.None) {	// デフォルトズレ防止でメソッドの外で実行するようにした
			return;
		}

		// Back shows only the sprite, on the UIFadeBack sorting layer at panel depth 0. Top and
		// Forward show only the texture, at depth 100 and 4. If any of the three parts is missing,
		// nothing changes.
		if(fadeNGUIPanel != null && fadeSprite != null && fadeNGUITexture != null) {
			fadeSprite.enabled = false;
			fadeNGUITexture.enabled = false;
			switch(layer) {
				case FadeRenderLayer.Back:
					fadeNGUIPanel.depth				= 0 ;
					fadeSprite.sortingLayerName		= "UIFadeBack";
					fadeSprite.enabled 				= true;
					break;
				case FadeRenderLayer.Top:
					fadeNGUIPanel.depth				= 100 ;
					fadeNGUITexture.enabled			= true;
					break;
				default:
					fadeNGUIPanel.depth				= 4 ;
					fadeNGUITexture.enabled			= true;
					break;
			}
		}
	}
	/// <summary>
	/// フェード処理を行っているかのチェック
	/// </summary>
	/// <returns>false... フェードをしていない(フェード終了中) true... フェード処理実行中(フェードイン、フェードアウト)</returns>
	public bool isExecFade() {
		return (status != FadeStatus.None);
	}
	
	/// <summary>
	/// フェードアウトが完了しているか取得
	/// </summary>
	/// <returns></returns>
	public bool isFadeOut() {
		return (status == FadeStatus.Stop);
	}

	public bool isFadeIn() {
		// True once a fade-in has finished (and before any fade), when no fade is under way.
		return (status == FadeStatus.None);
	}

	public void setColor(Color color) {
		fadeColor = color;
	}

	public void setMaxAlpha(float alpha) {
		fadeMaxAlpha = alpha;
	}

	public void setMinAlpha(float alpha) {
		fadeMinAlpha = alpha;
	}

	/// <summary>
	/// Restores the range and colour but leaves status and alpha, so a running fade keeps going.
	/// </summary>
	public void resetSetting() {
		fadeMaxAlpha = 1.0f;
		fadeMinAlpha = 0.0f;
		fadeColor = Color.black;
	}

	/// <summary>
	/// 画面タッチ禁止設定
	/// </summary>
	/// <param name="flag"></param>
	public void setEnableTouch(bool flag) {
		// With no collider the flag is ignored.
		if(gameObject.collider != null) {
			gameObject.collider.enabled = flag;
		}
	}
}
