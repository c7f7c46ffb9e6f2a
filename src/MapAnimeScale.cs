/*
 * Scales the object's local scale linearly from its captured start scale by addVector over
 * totalPlayTime, and stops after a single pass.
 */
using UnityEngine;

public class MapAnimeScale : MapAnimeBase {
	protected Vector3 startScale;
	protected Vector3 addVector;
	protected uint totalPlayTime;

	public override void initialize(GameObject obj, bool fAuto=true) {
		base.initialize(obj, fAuto);
	}

	public override void clear() {
		base.clear();
	}

	public void setAnimeInfo(Vector3 vec, uint total) {
		addVector = vec;
		totalPlayTime = total;
	}

	public override void onStartPlaying(bool fFirst) {
		if(fFirst) {
			startScale = gObjTrans.localScale;
			// The loop count is forced to 1 on the first start, whatever play was given.
			loopCount = 1;
		}
	}

	public override void onEndPlaying(bool fEnd) {
		// stop is called whatever fEnd says.
		stop();
	}

	public override bool onLoopPlaying(uint localLapsedTime) {
		// A zero totalPlayTime ends at once with the full offset applied, which also keeps the
		// division below from being reached.
		if(playTime >= totalPlayTime) {
			gObjTrans.localScale = startScale + addVector;
			return true;
		}
		gObjTrans.localScale = startScale + (addVector*(playTime/(float)totalPlayTime));
		return false;
	}
}
