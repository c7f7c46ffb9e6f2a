/*
 * Plays a queue of scale segments one after another on the same object through one child
 * MapAnimeScale. addAnimeInfo appends segments, and onStartPlaying resets the scale and launches
 * the first one. onLoopPlaying then keeps reporting "still running" while the child plays or a
 * next segment can be started. It reports the end once the queue is used up.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapAnimeScalePath : MapAnimeBase {
	protected MapAnimeScale scaleAnime;
	public struct AnimeScaleInfo {
		public Vector3 addVector;
		public uint delayTime;
		public uint totalPlayTime;
		public AnimeScaleInfo(Vector3 vec, uint delay, uint total) {
			addVector = vec;
			delayTime = delay;
			totalPlayTime = total;
		}
	}
	protected List<AnimeScaleInfo> infoList;
	/// <summary>
	/// This default of (1,1,1) is applied on every start unless setStartScale replaces it.
	/// </summary>
	protected Vector3 startScale = new Vector3(1.0f, 1.0f, 1.0f);
	protected int playIndex;

	public override void initialize(GameObject obj, bool fAuto=true) {
		base.initialize(obj, fAuto);
		if(infoList == null) {
			infoList = new List<AnimeScaleInfo>();
		}
		playIndex = 0;
	}

	public override void clear() {
		base.clear();
		if(scaleAnime != null) {
			// The child is created through the manager, so it is also released through the
			// manager.
			MapAnimeManager.deleteMapAnimeObject(scaleAnime);
			scaleAnime = null;
		}
	}

	public void setStartScale(Vector3 scale) {
		startScale = scale;
		if(gObjTrans != null) {
			gObjTrans.localScale = scale;
		}
	}

	public void setStartScale(float scale) {
		setStartScale(new Vector3(scale, scale, scale));
	}

	public void addAnimeInfo(Vector3 vec, uint delay, uint total) {
		infoList.Add(new AnimeScaleInfo(vec, delay, total));
	}

	public override void onStartPlaying(bool fFirst) {
		gObjTrans.localScale = startScale;
		playIndex = 0;
		// Passes a skip time of 0, so the first segment starts from its own beginning.
		playNextScaleAnime(0);
	}

	public override void onEndPlaying(bool fEnd) {
		if(fEnd) {
			stop();
		}
	}

	public override bool onLoopPlaying(uint localLapsedTime) {
		if(scaleAnime != null) {
			// When the child has finished, the next segment is started at once and passed this
			// tick's localLapsedTime as its skip time. With no segments at all, scaleAnime stays
			// null and the path ends on the first tick.
			if(scaleAnime.isPlay() || playNextScaleAnime(localLapsedTime)) {
				return false;
			}
		}
		return true;
	}

	private bool playNextScaleAnime(uint skipTime) {
		if(infoList == null) {
			return false;
		}
		// All segments have been played, so the caller treats the path as finished.
		if(infoList.Count <= playIndex) {
			return false;
		}
		if(scaleAnime == null) {
			scaleAnime = MapAnimeManager.createMapAnimeObject<MapAnimeScale>(gObj, false);
		}
		// A child that has been cleared is put back on the play list and initialized again before
		// it is reused.
		if(scaleAnime.fClear) {
			MapAnimeManager.addPlayList(scaleAnime);
			scaleAnime.initialize(gObj, false);
		}
		AnimeScaleInfo info = infoList[playIndex];
		++playIndex;
		scaleAnime.setAnimeInfo(info.addVector, info.totalPlayTime);
		scaleAnime.play(1, info.delayTime);
		scaleAnime.skipPlayTime(skipTime);
		return true;
	}
}
