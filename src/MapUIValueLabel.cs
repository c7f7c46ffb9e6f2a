/*
 * Writes an integer into a label through a format string built once from the digit count of
 * maxValue. setValue clamps the value to maxValue and writes the text, and updateValue skips
 * unchanged values. Nothing is shown until initialize runs.
 */
using System;
using UnityEngine;

///
///	数字表示(数値表示系共通)
///
[Serializable]
public class MapUIValueLabel {

	[SerializeField]
	UILabel	label = null;

	[SerializeField]
	bool	fAlignRight = false;

	[SerializeField]
	bool	fAlignZero = false;

	string	format = null;

	[SerializeField]
	int	initValue = 0;

	[SerializeField]
	int	maxValue = 0;

	private bool	fInit = false;

    private int nowValue = -1;

    //---------------------------------------------------------------
    /// <summary>
    /// 初期化
    /// </summary>
    public void initialize() {
	
		if(fInit) {	// 初期化は一回のみ
			return ;
		}

		if(label == null) {
			return ;
		}

		// 表示可能な最大桁数取得
		int nDigit = 0,value=maxValue;
		nDigit = 0;
		// Counts the decimal digits of maxValue, with a minimum of one: 0 gives 1, 999 gives 3,
		// and 1000 gives 4.
		do {
			value /= 10;
			nDigit++;
		} while(value > 0);
		
		/// フォーマット設定
		format = "{0";
		if(fAlignRight) {
			format = format + ", " + nDigit;
		}

		if(fAlignZero) {
			format = format + ":D" + nDigit;
		}
		// With maxValue 999 and both flags on, the format is "{0, 3:D3}", which right-aligns and
		// zero-pads, so 7 shows as 007.
		format = format + "}";

		// 基点設定
		if(fAlignRight) {
			label.pivot = UIWidget.Pivot.Right;
		} else {
			label.pivot = UIWidget.Pivot.Left;
		}
		
		fInit = true;

		// 初期値設定
		setValue(initValue);
	}

	// 表示更新
	public int setValue(int value) {

		if(!fInit) {	// 初期化が終わってなければ何もしない
			return 0;
		}

		if(label == null) {
			return 0;
		}

		// 最大値を制限 ※マイナスでも表示の都合で処理しない
		if(maxValue < value) {
			value = maxValue;
		}

		// メーター再生値更新
		nowValue = value;

		label.text = string.Format(format, nowValue);

		return value;
	}

    public int updateValue(int value)
    {
        // nowValue starts at -1, so a first update of -1 is skipped. A value above maxValue is
        // stored clamped, so it does not match the stored value and is rewritten on every call.
        if (nowValue == value)
        {
            return value;
        }
        return setValue(value);
    }

	public GameObject getObject() {
		if(label == null){
			return null;
		}
		return label.gameObject;
	}
}
