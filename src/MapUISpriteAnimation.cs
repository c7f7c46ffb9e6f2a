/*
 * Steps an NGUI UISprite through a list of sprite names over a fixed time. The current frame is
 * chosen from elapsed time, and the name is set only when the frame changes. If the object has no
 * UISprite, one is added.
 */
using UnityEngine;

public class MapUISpriteAnimation : MapAnimeBase {
	private string[] animeFrameNames;
	private int animeFrameIndex;
	private ushort totalAnimeFrameLength;
	private uint totalPlayTime;
	private UISprite sprAnime;

	public override void initialize(GameObject obj, bool fAuto=true) {
		base.initialize(obj, fAuto);
		if(gObj != null) {
			sprAnime = gObj.GetComponent<UISprite>();
			if(sprAnime == null) {
				sprAnime = gObj.AddComponent<UISprite>();
			}
		}
		animeFrameNames = null;
		animeFrameIndex = -1;
		totalAnimeFrameLength = 0;
	}

	public override void clear() {
		base.clear();
		sprAnime = null;
		animeFrameNames = null;
		animeFrameIndex = -1;
		totalAnimeFrameLength = 0;
	}

	public void setAnimeInfo(string[] frames, uint time) {
		if(frames == null)	return;
		animeFrameNames = frames;
		totalAnimeFrameLength = (ushort)(frames.Length);
		totalPlayTime = time;
		// The cached index is reset so that the setFrame(0) below always applies the first name.
		animeFrameIndex = -1;
		setFrame(0);
	}

	public void setFrame(int frameIndex) {
		if(animeFrameIndex == frameIndex)	return;
		if(animeFrameNames == null)			return;
		if(sprAnime == null)				return;
		// Out-of-range indices are clamped into 0 to length-1, so the end time shows the last
		// name.
		if(frameIndex >= totalAnimeFrameLength) {
			frameIndex = totalAnimeFrameLength - 1;
		}
		if(frameIndex < 0) {
			frameIndex = 0;
		}
		string spriteName = animeFrameNames[frameIndex];
		sprAnime.spriteName = spriteName;
		animeFrameIndex = frameIndex;
	}

	public override void onStartPlaying(bool fFirst) {
		setFrame(0);
	}

	public override void onEndPlaying(bool fEnd) {
		setFrame(totalAnimeFrameLength-1);
	}

	public override bool onLoopPlaying(uint localLapsedTime) {
		if(totalPlayTime != 0) {
			// Integer math: 4 names over 400 with playTime 150 gives 600/400 = frame 1.
			int frameIndex = (int)((totalAnimeFrameLength * playTime)/totalPlayTime);
			setFrame(frameIndex);
			return (playTime >= totalPlayTime);
		}
		return true;
	}
}
