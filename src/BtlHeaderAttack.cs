/*
 * Adds a header slot init that sets the value without animation: negative values are ignored,
 * larger ones clamp to ATK_MAX_VALUE, the effect state resets and the label text refreshes.
 */
using UnityEngine;

public class BtlHeaderAttack : MapBtlFooterAttack {
	
	/// <summary>
	/// ヘッダーの初期化
	/// </summary>
	/// <param name='value'>初期値</param>
	public void init( int value )
	{
		// データが怪しい場合は落ちてくだされ
		if( value < 0 )
			return;
		
		if( value >= MapBtlFooterAttack.ATK_MAX_VALUE )
			value = MapBtlFooterAttack.ATK_MAX_VALUE;
		
		// 現在の値を保存しておく
		this.nowValue = value;
		
		// エフェクト時間の初期化よ 
		this.effectTime = 0.0f;
		
		// エフェクトはオフだよー
		this.fEffectOn = false;
		if( this.attackLabel != null )
			this.attackLabel.transform.localScale = Vector3.one;

		// テキストを適切な値にアップデート
		this.updateValueText();
	}
	
}
