/*
 * Shows an integer as a row of atlas sprites, one per digit, and can animate changes as a counting
 * effect. attachNumberSprites builds the digit sprites under one image-text container, and
 * setDigitView names each digit and shows or hides it. setValue either passes the value to the
 * base or starts or retargets a count animation that is registered with the anime manager.
 */
using System;
using UnityEngine;

[Serializable]
public class MapImageNumber : MapImageNumberBase {

	[SerializeField]
	protected UIAtlas atlas	= null;			// 数字テクスチャアトラス

	[SerializeField]
	protected string numSpriteBaseName = null;

	protected MapAnimeCountEffect	effCountAnime = null;

	/// <summary>
	/// Order matters, because setValue compares members against Both with &lt;= and &gt;=.
	/// </summary>
	public enum CountEffectType : byte {
		None		= 0,
		CountUpOnly,			// countUpのみ有効
		BothCountUp,			// countUp/countDown
		Both,					// countDownのみ有効
		CountDownOnly,			// countDownのみ有効
		BothCountDown,			// countUp/countDown(※disp逆)
	};
	[SerializeField]
	protected CountEffectType countEffectType = CountEffectType.None;
	protected MyImageText	numberText	= null;		// 数字テクスチャスプライト


	/// <summary>
	/// 桁ごとのスプライトを貼り付ける
	/// </summary>
	protected override void attachNumberSprites(int depth) {

		gObjTrans = gObj.GetComponent<Transform>();

		if (this.maxDigit > 0) {

			// スプライト設定
			Vector3 localPos = new Vector3(-((this.maxDigit - 1) * this.viewWidth) * .5f, 0, 0);

			localPos.x += this.viewWidth * .5f;  // 中心に寄せる

			numberText = MyImageText.createInstance(0, 0, depth, null, GraphicsDefine.Anchor.Center);
			if (numberText != null) {
				numberText.setParent(gObj);

				for(int i=0; i<this.maxDigit; i++) {

					// 数テクスチャを作成
					MyUISprite image = MyUISprite.createInstance(
						atlas,
						null,
						this.viewWidth,
						this.viewHeight
					);
					if (image != null) {
						image.setDepth(depth);
						image.setLocalPosition(localPos, GraphicsDefine.Anchor.None);

						// スプリット登録
						numberText.attachSprite(image);

						localPos.x += this.viewWidth;
					}
				}
			}
		}
		return;
	}

	/// <summary>
	/// 表示済みのスプライトを削除
	/// </summary>
	protected override void detachNumberSprites() {

		if(this.numberText != null) {
			MyImageText.deleteInstance(numberText);
			this.numberText = null;
		}

		return;
	}

	/// <summary>
	/// 各桁の状況を反映
	/// </summary>
	/// <param name="digit"></param>
	/// <param name="num"></param>
	/// <param name="flag"></param>
	public override void setDigitView(int digit, int num, bool flag) {

		// figureは0_originから代入
		if (this.numberText == null) {
			return;
		}

		if (digit < 0 || this.maxDigit <= digit) {
			return;
		}

		MyImageBase image = this.numberText.getImage(digit);
		if (image == null) {
			return;
		}

		// メッシュ描画ON/OFF設定
		// ※スプライト名設定が前にないと、描画されない(2015/04/21 現在)
		if(flag) {
			// The sprite name is the base name followed by the digit, and hidden digits keep their
			// last sprite.
			image.setSprite(numSpriteBaseName + num);
		}

		image.setEnable(flag);
		
		return;
	}

	public Vector2 getViewSize() {
		return new Vector2(viewWidth * nowDigit, viewHeight);
	}

	public Vector2 getMaxSize() {
		return new Vector2(viewWidth*maxDigit, viewHeight);
	}

	/// <summary>
	/// カウントエフェクトの準備
	/// </summary>
	void prepareCountEffect() {
		// An existing effect is re-initialised only once it reports fClear.
		if(effCountAnime == null) {
			// アニメーションクラス作成
			effCountAnime = MapAnimeManager.createMapAnimeObject<MapAnimeCountEffect>(gObj, false);
		} else {
			// カウントエフェクト中に止まったときに再検索していない仕様
			if(effCountAnime.fClear) {
				effCountAnime.initialize(gObj, false);
			}
		}
	}

	/// <summary>
	/// 数値の設定
	/// </summary>
	public override void setValue(int value) {
		setValue(value, false);
	}

	public void setValue(int value, bool fForcedEffectOff) {
		if(value > maxValue) {
			value = maxValue;
		}
		// An unchanged value skips any effect but still goes through the base.
		if (nowValue == value){
			base.setValue(value);
			return;
		}

		if (fForcedEffectOff == false && countEffectType != CountEffectType.None) {
			bool fCountUp = (nowValue < value);

			// A rise animates under CountUpOnly, BothCountUp, Both or BothCountDown, and a fall
			// animates under Both, CountDownOnly, BothCountDown or BothCountUp. The comparisons
			// between the two distinct constants always hold.
			if(( fCountUp && countEffectType <= CountEffectType.Both) ||
			   (!fCountUp && countEffectType >= CountEffectType.Both) ||
			   ( fCountUp && countEffectType == CountEffectType.BothCountDown && CountEffectType.BothCountDown != CountEffectType.BothCountUp)	||
			   (!fCountUp && countEffectType == CountEffectType.BothCountUp && CountEffectType.BothCountDown != CountEffectType.BothCountUp)
			){
				// カウントエフェクト
				prepareCountEffect();

				bool fCountAdd = false;

				// The flag is true for every change under BothCountUp and false for every change
				// under BothCountDown. Under the other types it follows the direction of the
				// change.
				if((fCountUp && countEffectType <= CountEffectType.Both) 
				|| (!fCountUp && countEffectType == CountEffectType.BothCountUp && CountEffectType.BothCountDown != CountEffectType.BothCountUp)
				){
					// カウントアップ
					fCountAdd = true;	// 現在値を加算するのは通常手順と同一
				}

 				if(effCountAnime.isPlay()) {
					// 再生中は値のみ更新
 					effCountAnime.setAnimeInfo(value, fCountAdd);
 				} else {
					// アニメーションの準備
 					effCountAnime.setAnimeInfo(this, value, fCountAdd);
					effCountAnime.play();
 				}

				MapAnimeManager.addPlayList(effCountAnime);

				// nowValue takes the target at once, so later calls compare against it while the
				// effect is still counting.
				nowValue = value;

				return;
			}
		}

		// 通常どおりの更新
		base.setValue(value);
		return;
	}
}
