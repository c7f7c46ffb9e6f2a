using UnityEngine;

public class MapUIGaugeAction : MonoBehaviour {

	protected const float gaugeSubSpeed = 1.0f;

	protected UISprite gaugeSprite = null;

	/// <summary>
	/// 次の目標値
	/// -1:停止中
	/// -1以外:指定した目標値へ移動中
	/// </summary>
	protected float nextValue = 0.0f;

	/// <summary>
	/// ゲージの表示割合
	/// </summary>
	protected float fillAmount = 0.0f;

	virtual protected void Awake() {
		if(gaugeSprite == null) {
			gaugeSprite = gameObject.GetComponent<UISprite>();
		}

		fillAmount = 0;
	}

	public float nowValue {	// 現在値
		private set;
		get;
	}
	public float maxValue {	// 最大値
		private set;
		get;
	}

	/// Update is called once per frame
	virtual protected void Update() {
		// アニメーション中
		if(isAnimation()) {
			// The fill moves at gaugeSubSpeed of the full bar per second. Example: with deltaTime
			// 0.1, the fill changes by 0.1.
			bool fSub = nextValue < nowValue;	// 次の値よりも今の値の方が増えているかどうか
			float gaugeSpeed = gaugeSubSpeed * Time.deltaTime;	// ゲージが減るスピード
			if(fSub) {
				gaugeSpeed = -gaugeSpeed;
			}

			// fillAmount更新
			float	nextFillAmount = fillAmount + gaugeSpeed;

			if(nextFillAmount < 0)
				nextFillAmount =  0;
			if(nextFillAmount > 1)
				nextFillAmount = 1 ;

			// 移動
			float nextAbs = maxValue * nextFillAmount;

			// When this step would reach or pass the target, the gauge snaps to the target and the
			// animation ends.
			if( (fSub && nextAbs <= nextValue)
			 || (!fSub && nextValue <= nextAbs)
			) {	// 指定値まで減ったなら目標値に止める
				setGaugeValue(nextValue);
			} else {
				// setGaugeValue resets nextValue to -1, so the target is saved and restored to
				// keep the animation running.
				float backupValue	= nextValue;	// 退避しておかないと、値を更新したときに指定値がなくなる
				setGaugeValue(nextAbs);				// 値の反映
				nextValue			= backupValue;
			}
		}
	}

	/// <summary>
	/// ゲージの初期化
	/// </summary>
	/// <param name="_maxValue"></param>
	public virtual void initialize(float _maxValue) {
		// nowValue is set before the maximum, so the gauge starts full after clamping.
		nowValue = _maxValue;
		setGaugeMaxValue(_maxValue);
	}

	public virtual void setGaugeValue(float value) {
		// 範囲補正
		if(value < 0.0f) { value = 0.0f; }
		if(value > maxValue) { value = maxValue; }

		nowValue = value;
		nextValue = -1.0f;	// アニメーションの移動座標設定

		// でたらめ防止
		if(maxValue > 0) {
			fillAmount = nowValue / maxValue;
		} else {
			// A maximum of 0 shows a full bar, which avoids dividing by zero.
			fillAmount = 1 ;
		}

		// ゲージ反映
		if(gaugeSprite != null) {
			gaugeSprite.fillAmount = fillAmount;
		}
	}

	/// <summary>
	/// 最大値変更
	/// </summary>
	/// <param name="value"></param>
	public virtual void setGaugeMaxValue(float value) {
		// 値の範囲補正
		if(value < 0.0f) { value = 0.0f; }
		maxValue = value;

		// 今入って居る値が色々超越してたら補正
		setGaugeValue(nowValue);
	}

	/// <summary>
	/// 値を増減させる
	/// </summary>
	/// <param name="value"></param>
	public virtual void addValue(float value) {
		// アニメーションの移動値を加算
		if(nextValue < 0) {		// 停止中
			nextValue = nowValue + value;
		} else {	// 移動中
			// Changes made during an animation add onto the pending target instead of the current
			// value.
			nextValue = nextValue + value;
		}

		// 範囲補正
		if(nextValue < 0)			{ nextValue = 0;	}
		if(nextValue > maxValue)	{ nextValue = maxValue;}

		// ※移動先が今の場所なら移動完了下判定から外す
		if(nextValue == nowValue) {
			// A target equal to the current value would never count as reached, so the animation
			// is cancelled instead.
			nextValue = -1.0f;
		}
	}

	/// <summary>
	/// アニメーション中？
	/// </summary>
	/// <returns></returns>
	public virtual bool isAnimation() {
		return nextValue >= 0.0f;
	}
	
	/// <summary>
	/// ゲージ満タンにする、HP０のプレイヤー復活用
	/// </summary>
	public virtual void revival() {
		setGaugeValue(maxValue);
	}
}
