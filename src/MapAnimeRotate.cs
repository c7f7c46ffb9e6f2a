/*
 * Rotates the object's local Euler angles from a captured start angle by a set offset,
 * interpolated linearly over totalPlayTime. setAnimeInfo supplies offset and duration,
 * onStartPlaying fixes the start, and onLoopPlaying writes the angle on each tick.
 */
using UnityEngine;

public class MapAnimeRotate : MapAnimeBase {
	protected Vector3 startAngle;
	protected Vector3 addAngle;
	protected uint totalPlayTime;

	public override void initialize(GameObject obj, bool fAuto=true) {
		base.initialize(obj, fAuto);
	}

	public override void clear() {
		base.clear();
	}

	public void setAnimeInfo(Vector3 vec, uint total) {
		addAngle = vec;
		totalPlayTime = total;
	}

	public override void onStartPlaying(bool fFirst) {
		if(fFirst) {
			// The start angle is captured only on the first start, so each later start rotates
			// from that same angle rather than from where the last pass ended.
			startAngle = gObjTrans.localEulerAngles;
		}
		gObjTrans.localEulerAngles = startAngle;
	}

	public override void onEndPlaying(bool fEnd) {
		if(fEnd) {
			stop();
		}
	}

	public override bool onLoopPlaying(uint localLapsedTime) {
		Vector3 vecAdd;
		bool fEnd = false;
		// A totalPlayTime of 0 always lands here, so the division below never sees zero. For
		// example, with addAngle (0,0,90), total 1000 and playTime 250, the else branch gives
		// start + (0,0,22.5).
		if(playTime >= totalPlayTime) {
			vecAdd = startAngle + addAngle;
			fEnd = true;
		}else{
			vecAdd = startAngle + (addAngle * (playTime/(float)totalPlayTime));
		}
		gObjTrans.localEulerAngles = vecAdd;
		return fEnd;
	}
}
