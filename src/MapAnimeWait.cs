/*
 * A MapAnimeMove with only its duration set. It acts as a timed wait that keeps an animation list
 * running for that long.
 */
using UnityEngine;

public class MapAnimeWait : MapAnimeMove {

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

	public void setAnimeInfo(uint total) {
		totalPlayTime = total;
	}
}
