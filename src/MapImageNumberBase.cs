/*
 * Shows an integer as a row of per-digit sprites under one GameObject. initialize derives maxDigit
 * from maxValue, asks the subclass to build the digit sprites, then shows 0. setValue hides every
 * digit slot and re-shows the digits of the new value through setDigitView; slot 0 is the most
 * significant position. release hands cleanup back to the subclass, and subclasses supply the
 * three abstract methods.
 */
using UnityEngine;

//	スプライト用数字画像コンポーネント（共通）
[System.Serializable]
public abstract class MapImageNumberBase
{
	[SerializeField]
	protected GameObject gObj;
	protected Transform  gObjTrans;

	//
	//	設定
	//

	[SerializeField]
	private bool fAlignRight = true;		//	右寄せか
	[SerializeField]
	protected int viewWidth = 8;			//	1文字ごとの横幅
	[SerializeField]
	protected int viewHeight = 16;			//	1文字ごとの縦幅
	[SerializeField]
	protected int maxValue;					//	最大値
	[SerializeField]
	private bool fAlignZero;				//	指定の桁数分、ゼロ埋めするか
	
	//	プロパティ
	public int maxDigit { get; protected set; }
	public int nowDigit { get; protected set; }
	public int nowValue { get; protected set; }
	

	//
	//	セットアップ
	//
	
	//	初期化
	public virtual void initialize(GameObject _gObj = null,int depth = 0,int _maxValue = -1)
	{
		if(_gObj != null){
			gObj = _gObj;
		}
		// Without a GameObject, initialize stops before any digits are built and maxDigit stays 0.
		if(gObj == null){
			return;
		}
		
		gObjTrans = gObj.transform;
		
		//	最大値
		if(_maxValue >= 0){
			maxValue = _maxValue;
		}
		
		//	最大桁数
		int tmpMax = maxValue;
		maxDigit = 0;
		nowDigit = 0;
		// The do-while always counts at least one digit: maxValue 0 gives 1, 999 gives 3 and 1000
		// gives 4.
		do{
			tmpMax = tmpMax / 10;
			maxDigit++;
		}while(tmpMax > 0);
		
		//	階層別の数値スプライトを作成する
		attachNumberSprites(depth);

		//	初期値を設定
		setValue(0);
	}
	
	//	開放
	public virtual void release()
	{
		detachNumberSprites();
	}
	
	//
	//	変数操作
	//
	
	//	値を設定(IN:value)
	public virtual void setValue(int value)
	{
		//	最大値
		if(value > maxValue){
			// Only the upper bound is clamped. A negative value is shown by its absolute value,
			// with no sign.
			value = maxValue;
		}
		
		//	現状の値を非表示
		for(int i=0;i<maxDigit;i++){
			setDigitView(i,0,false);
		}
		nowDigit = 0;
		
		//	桁数を取得
		int tmpValue = Mathf.Abs(value);
		do{
			tmpValue = tmpValue / 10;
			nowDigit++;
		}while(tmpValue > 0);
		
		//	配置する桁数
		int digit = maxDigit-1;
		// Right-aligned or zero-filled values end at slot maxDigit-1; otherwise they start at slot
		// 0. With maxDigit 4 and value 42, right alignment puts 2 in slot 3 and 4 in slot 2, while
		// left alignment uses slots 1 and 0.
		if(!fAlignRight && !fAlignZero){
			digit = nowDigit-1;
		}
		
		//	配置
		tmpValue = Mathf.Abs(value);
		for(int i=0;i<nowDigit;i++){
			int indexDigit = digit-i;
			setDigitView(indexDigit,tmpValue%10,true);
			tmpValue = tmpValue / 10;
		}

		//	ゼロ埋めするか
		if(fAlignZero){
			// Zero fill covers the slots left of the value. With maxDigit 4 and value 42, digit
			// becomes 1, slots 1 and 0 show 0, and nowDigit ends at 4.
			digit -= nowDigit;
			for(int i=digit;i>=0;i--){
				setDigitView(i,0,true);
				nowDigit++;
			}
		}
		
		//	新しい値を記録
		nowValue = value;
	}
	
	//	値を更新(IN:value)
	public virtual void updateValue(int value)
	{
		//	同じならスルー
		if(nowValue == value){
			// The comparison is with the stored nowValue, which holds the clamped value.
			return;
		}
		setValue(value);
	}

	//	有効無効
	public virtual void setActive(bool flag)
	{
		if(gObj == null){
			return;
		}
		gObj.SetActive(flag);
	}

	//
	//	制御
	//

	//	指定桁の画像を設定
	public abstract void setDigitView(int digit,int num,bool flag);
	
	//	数値用のスプライト作成
	protected abstract void attachNumberSprites(int depth);
	//	数値用のスプライト開放
	protected abstract void detachNumberSprites();
	
	//
	//	accessor
	//
	public Transform getParent()
	{
		return gObjTrans;
	}
}
