/*
 * Shakes the object back and forth along x or y by reusing the straight-line move of MapAnimeMove.
 * Each loop start sets a new offset and duration, and flips the sign of the amplitude so that
 * consecutive legs alternate direction.
 */
using UnityEngine;

public class MapAnimeVibe : MapAnimeMove {
	public enum VibeType : byte {
		Horizone = 0,
		Vertical,
	}
	
	protected VibeType vibeType;
	protected float amplitude;

	protected uint halfPlayTime;

	//============================
	/**
	 * 情報を初期化
	 * 	@param obj		アニメを適用するGameObject
	 */
	//----------------------------
	public override void initialize(GameObject obj, bool fAuto=true) {
		base.initialize(obj, fAuto);
	}

	//============================
	/**
	 * この次に初期化してもていい状態に遷移させる
	 */
	//----------------------------
	public override void clear() {
		base.clear();
	}

	public void setAnimeInfo(float amp, uint total, VibeType type) {
		amplitude = amp;
		vibeType = type;
		totalPlayTime = total;
	}

	public override void onStartPlaying(bool fFirst) {
		// The first leg and the leg started when loopCount is 1 re-read the start position and
		// move by one amplitude. The legs in between move by twice the amplitude.
		if(fFirst || (loopCount==1)) {
			startPosition = gObjTrans.localPosition;
			
			if(fFirst && (loopCount > 0)) {
				// 初回のみ
				halfPlayTime = (uint)((totalPlayTime / loopCount) >> 2);
				if(halfPlayTime < 0) {		// オーバーフロー対策
					halfPlayTime = 50;
				}

				// 往復＋元の位置に戻るまでをするので、ループ回数を調整
				loopCount = (short)((loopCount<<1) + 1);
			}

			// ループ終端地点
			if(vibeType == VibeType.Horizone) {
				addVector = new Vector3(amplitude, 0, 0);
			}else{
				addVector = new Vector3(0, amplitude, 0);
			}
			totalPlayTime = halfPlayTime;
		}else{
			// ループ終端地点
			if(vibeType == VibeType.Horizone) {
				addVector = new Vector3(amplitude, 0, 0) *2;
			}else{
				addVector = new Vector3(0, amplitude, 0) *2;
			}
			// Middle legs cover twice the distance in twice the time (200 in the example above),
			// so their speed matches the shorter end legs.
			totalPlayTime = halfPlayTime << 1;
		}
		amplitude = -amplitude;
	}
}
