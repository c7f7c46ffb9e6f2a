/*
 * Scales its object to the screen's aspect ratio once and then removes this component:
 * AutoRatioDestroy uses a scale of 0.23 for screens more than 1.5 times taller than wide, and 0.2
 * otherwise.
 */
using UnityEngine;
using System;

public class RouletteRatio : MonoBehaviour
{
	const float OBJECT_SCALE = 0.03f;			// オブジェクト倍率
	const float DEFAULT_SCALE = 0.2f;		// デフォルト倍率
	
	public RouletteRatio()
	{
	}
	
	/// <summary>
	/// 切り捨て(丸め)
	/// </summary>
	/// <param name="dValue">丸め対象の数値</param>
	/// <param name="iDigits">小数点以下の桁数</param>
	/// <returns>指定された小数点以下の桁数に丸めた数値</returns>
	private double ToRoundDown(double dValue, int iDigits)
	{
	    double dCoef = System.Math.Pow(10, iDigits);
	 
	    // The value is truncated toward zero, so 1.58 at one digit gives 1.5, and -1.58 gives
	    // -1.5.
	    return dValue > 0 ? System.Math.Floor(dValue * dCoef) / dCoef :
	                        System.Math.Ceiling(dValue * dCoef) / dCoef;
	}

	private void AutoRatio() {
		
		float fScreenSize = (float)ToRoundDown(1.5, 1);
		
		// Height over width is truncated to one decimal, so a ratio of 2.0 stays 2.0 and exceeds
		// 1.5, while 1.58 becomes 1.5 and falls back to the default scale.
		float fScaleRatio = (float)ToRoundDown((float)Screen.height / (float)Screen.width , 1);
		
		if (fScaleRatio > fScreenSize) {
			transform.localScale = new Vector3(0.23f, 0.23f, 0.23f);
		}
		else {
			transform.localScale = new Vector3(DEFAULT_SCALE, DEFAULT_SCALE, DEFAULT_SCALE);
		}
	}

	// オブジェクトのディレクションをスクリーンに合わせる
	public void AutoRatioDestroy() {
		
		AutoRatio();
		
		Destroy(this);
	}
	
	void Awake () 
	{
	}
	
	void Start ()
	{
	}
	
}
