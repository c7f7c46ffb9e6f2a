/*
 * Shows one character's attack value on a label and pulses the label when the value changes. init
 * clamps the value to 99999, colours the label by element and shows the value without animation.
 * change stores a new value and starts the effect. Update then scales the label up, swaps in the
 * new text when effectTime reaches 1, and shrinks and regrows the label to scale 1 by effectTime
 * 3.
 */
using UnityEngine;

/// <summary>
/// マップ戦闘　フッタのキャラの攻撃力に関する情報を管理
/// </summary>
public class MapBtlFooterAttack : MonoBehaviour {

	#region 定数定義
	protected const int ATK_MAX_VALUE = 99999;
	protected const float EFFECT_ADD_SCALE = 1f;
	protected const float EFFECT_SPEED = 4f;
	#endregion


	#region protected変数
	[SerializeField] protected UILabel attackLabel;

	protected int oldValue;
	protected int nowValue;
	
	protected float effectTime;
	protected bool fEffectOn;

	#endregion

	#region システム
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// エフェクト中でなければ何もしない
		if (fEffectOn == false) {
			return;
		}

		float scale = EFFECT_ADD_SCALE;

		// At speed 4, effectTime goes from 0 to 3 in about 0.75 seconds.
		effectTime += Time.deltaTime *EFFECT_SPEED;
		// 表示値の切り替え
		if (oldValue != nowValue) {
			if(effectTime >= 1f)
			{
				effectTime = 1f;
				updateValueText();
			}
			// Before the swap, the scale grows from 1 to 2 as effectTime goes from 0 to 1.
			scale += effectTime *EFFECT_ADD_SCALE;
		}
		// 元のサイズに戻す
		else {
			float baseTime = 2f;
			// 縮小中
			if(effectTime <= baseTime) {
				// After the swap, effectTime 1 gives 2, 1.5 gives 1 and 2 gives 0. Then t-2
				// regrows the label from 0 to 1 by effectTime 3, where the effect stops.
				scale = baseTime - (effectTime -1f)*2f;
			}
			// 拡大中
			else {
				if(effectTime >= 3f) {
					effectTime = 3f;
					fEffectOn = false;
				}
				scale = effectTime -baseTime;
			}
		}

		if(attackLabel != null)
		{
			attackLabel.transform.localScale = new Vector3(scale, scale, scale);
		}
	}
	#endregion

	#region 攻撃力関連
	// 攻撃力を更新
	protected void updateValueText() {
		if(attackLabel != null)
		{
			attackLabel.text = nowValue.ToString();
			oldValue = nowValue;
		}
	}

	/// <summary>
	/// 攻撃力の初期化
	/// </summary>
	/// <param name="value">元になる攻撃力の整数</param>
	/// <param name="element">コスト属性</param>
	public virtual void init(int value, sbyte element)
	{
		// A negative value is ignored, and the previous value and effect state are left as they
		// were.
		if(value < 0) {
			return;
		}

		if (value >= ATK_MAX_VALUE) {
			value = ATK_MAX_VALUE;
		}

		nowValue = value;
		
		effectTime = 0;
		fEffectOn = false;

		if(attackLabel != null)
		{
			attackLabel.effectColor = MapBtlFooterSetting.getAttackElementColor(element);
			attackLabel.transform.localScale = Vector3.one;
		}

		updateValueText();
	}

	/// <summary>
	/// 表示攻撃力の変更
	/// </summary>
	/// <param name="value">変更する攻撃力の整数</param>
	public void change(int value, bool fOn = true)
	{
		if (nowValue == value) {
			return;
		}

		nowValue= value;
		// A running effect is not restarted. On the next frame Update sees oldValue != nowValue
		// and picks up the new value. With fOn false and no effect running, the text changes at
		// once.
		if (fEffectOn == false) {
			effectTime = 0;
			fEffectOn = fOn;
			// エフェクトOFF
			if (fOn == false) {
				updateValueText();
			}
		}

	}

	/// <summary>
	/// すでに処理している効果抜きに、設定している値を返します
	/// </summary>
	/// <returns>設定している値</returns>
	public int getValue() {
		// Returns the target value, which may not be on the label yet while an effect is running.
		return nowValue;
	}

	#endregion

}
