/*
 * Shows an integer in a UILabel, capped at maxValue and formatted with optional right alignment
 * and zero padding to maxValue's digit count. A change can instead be handed to a count animation
 * object, chosen by countEffectType and the direction of the change; when that happens, the label
 * text is left to the animation. initialize builds the format string, and updateValue skips values
 * equal to the current one.
 */
using System;
using UnityEngine;


/// <summary>
/// 数字ラベル
/// </summary>
[Serializable]
public class NumberLabel : MonoBehaviour
{
	/** カウントアニメーション効果のある種類 */
	public enum CountEffectType: byte
	{
		None = 0,
		CountUpOnly,		// 増加時のみ
		BothCountUp,		// 増加時は必ず・減少もある際
		Both,				// 増加減少ともに
		CountDownOnly,		// 減少時のみ
		BothCountDown,		// 減少時に必ず・増加もある際
	}

	/** 最初のラベル */
	[SerializeField]
	protected UILabel					label;
	/** フォーマット */
	protected string					labelFormat;
	/** 初期値 */
	[SerializeField]
	protected int						initValue;
	/** 最大値 */
	[SerializeField]
	protected int						maxValue;


	/** 右寄せするかどうか */
	[SerializeField]
	private bool						fAlignRight;
	/** 0埋めするかどうか */
	[SerializeField]
	private bool						fAlignZero;


	/** カウントアニメーションを行うエフェクトスプライト */
	protected MapAnimeCountEffect		effCountAnime;
	/** カウントアニメーション効果のある種類 */
	[SerializeField]
	protected CountEffectType			countEffectType;


	/** 最大桁数 */
	public int							maxDigit { get; protected set; }
	/** 現在の桁数 */
	public int							nowDigit { get; protected set; }
	/** 現在の数値 */
	private int							nowValue = -1;


	/** 初期化 */
	protected virtual void Awake()
	{
		initialize();
	}

	/** 初期化 */
	protected virtual void initialize()
	{
		if(label == null) {
			label = gameObject.GetComponent<UILabel>();
		}

		maxDigit = getDigit(maxValue);

		// For example, maxValue 999 gives maxDigit 3, and with both flags set the format is {0,
		// 3:D3}, so 7 shows as 007 in a three-wide field.
		labelFormat = "{0";
		if(fAlignRight) {
			labelFormat += ", " + maxDigit;
		}
		if(fAlignZero) {
			labelFormat += ":D" + maxDigit;
		}
		labelFormat += "}";

		setValue(initValue, true);
	}


	/// <summary>
	/// 指定の値の桁数を取得する。
	/// </summary>
	public static int getDigit(int value)
	{
		value = Mathf.Abs(value);

		int digit = 0;
		// The do-while counts at least one digit, so 0 gives 1, 1234 gives 4 and -56 gives 2.
		do  {
			value /= 10;
			digit++;
		} while(value > 0);

		return digit;
	}

	/// <summary>
	/// 設定する。
	/// </summary>
	/// <param name="value">値</param>
	public virtual void setValue(int value)
	{
		setValue(value, false);
	}

	/// <summary>
	/// 設定する。
	/// </summary>
	/// <param name="value">値</param>
	/// <param name="fForcedEffectOff">強制的に無効にするかどうか</param>
	public virtual void setValue(int value, bool fForcedEffectOff)
	{
		if(value > maxValue) {
			value = maxValue;
		}

		// nowValue starts at -1, so the first value of 0 or more counts as an increase; an equal
		// value counts as a decrease.
		bool fAdd = (nowValue < value);		// 値が増えるかどうか
		if(nowValue != value) {
			nowValue = value;
			nowDigit = getDigit(value);
		}


		// エフェクト効果優先
		if(!fForcedEffectOff && countEffectType != CountEffectType.None) {
			// An increase animates for CountUpOnly, BothCountUp, Both and BothCountDown; a
			// decrease or no change animates for Both, CountDownOnly, BothCountDown and
			// BothCountUp.
			if((fAdd && countEffectType <= CountEffectType.Both)
				|| (!fAdd && countEffectType >= CountEffectType.Both)
				|| (fAdd && countEffectType == CountEffectType.BothCountDown)
				|| (!fAdd && countEffectType == CountEffectType.BothCountUp)) {
				Log.i(label.name + "," + countEffectType + ": " + nowValue + ", " + value);
				prepareCountEffect();
				if(effCountAnime != null) {
					bool isCountUp = false;
					// BothCountUp always counts up and BothCountDown always counts down, whatever
					// the direction; a drop with BothCountUp still plays as a count-up.
					if((fAdd && countEffectType <= CountEffectType.Both)
						|| (!fAdd && countEffectType == CountEffectType.BothCountUp))
						isCountUp = true;
					// A running animation is retargeted to the new value rather than restarted.
					if(effCountAnime.isPlay()) {
						effCountAnime.setAnimeInfo(value, isCountUp);
					} else {
						effCountAnime.setAnimeInfo(this, value, isCountUp);
						effCountAnime.play();
					}
					MapAnimeManager.addPlayList(effCountAnime);
					Log.i("=> Effect Play");
					return;
				}
			}
		}


		// 通常設定
		if(label != null) {
			label.text = string.Format(labelFormat, value);
		}
	}

	/// <summary>
	/// 新しく更新する。新しく更新した場合はエフェクトが発動する。
	/// </summary>
	public virtual void updateValue(int value, bool fForcedEffectOff = false)
	{
		if(nowValue == value) {
			return;
		}

		setValue(value, fForcedEffectOff);
	}

	/// <summary>
	/// カウントアニメーション効果のエフェクトスプライトを生成する。
	/// </summary>
	private void prepareCountEffect()
	{
		if(label == null) {
			return;
		}
		if(effCountAnime == null) {
			// 生成する
			effCountAnime = MapAnimeManager.createMapAnimeObject<MapAnimeCountEffect>(gameObject, false);
		} else {
			if(effCountAnime.fClear) {
				effCountAnime.initialize(gameObject, false);
			}
		}
	}
}
