/*
 * Shows a sprite sequence over a fixed time on either a SpriteRenderer or a UI2DSprite.
 * setAnimeInfo supplies the frame table (indices into the sprite array) and the duration.
 * onLoopPlaying maps elapsed time onto a frame index, and setFrame clamps that index and assigns
 * the sprite only when the frame changes.
 */
using UnityEngine;

public class MapSpriteAnimation : MapAnimeBase {
	private int[] animeFrames;
	private ushort totalAnimeFrameLength;
	private int animeFrameIndex;
	private uint totalPlayTime;
	private SpriteRenderer spriteRenderer;
	private UI2DSprite spriteUIRenderer;
	private Sprite[] animeSprites;

	public override void initialize(GameObject obj, bool fAuto=true) {
		base.initialize(obj, fAuto);
		if(gObj != null) {
			// Objects on the Default layer get a SpriteRenderer and every other layer gets a
			// UI2DSprite. A missing component is added.
			if(gObj.layer == LayerMask.NameToLayer("Default")) {
				spriteRenderer = gObj.GetComponent<SpriteRenderer>();
				if(spriteRenderer == null) {
					spriteRenderer = gObj.AddComponent<SpriteRenderer>();
				}
			}else{
				spriteUIRenderer = gObj.GetComponent<UI2DSprite>();
				if(spriteUIRenderer == null) {
					spriteUIRenderer = gObj.AddComponent<UI2DSprite>();
				}
			}
		}
		animeFrames = null;
		totalAnimeFrameLength = 0;
		animeFrameIndex = -1;
	}

	public override void clear() {
		base.clear();
		spriteRenderer = null;
		spriteUIRenderer = null;
		animeSprites = null;
		animeFrames = null;
		totalAnimeFrameLength = 0;
		animeFrameIndex = -1;
	}

	public void setAnimeInfo(int[] frames, Sprite[] sprites, uint time) {
		if(frames == null)	return;
		if(sprites == null)	return;
		animeFrames = frames;
		totalAnimeFrameLength = (ushort)(frames.Length);
		animeSprites = sprites;
		totalPlayTime = time;
		// The cached index is reset so that the setFrame(0) below is not skipped as "same frame".
		animeFrameIndex = -1;
		setFrame(0);
	}

	public void setFrame(int frameIndex) {
		// This returns early when the frame is unchanged, so the sprite is assigned only when the
		// frame changes.
		if(animeFrameIndex == frameIndex)	return;
		if(animeFrames == null)				return;
		if(animeSprites == null)			return;
		// Indices are clamped to the table's range, and a table entry that falls outside the
		// sprite array shows sprite 0.
		if(frameIndex >= totalAnimeFrameLength) {
			frameIndex = totalAnimeFrameLength - 1;
		}
		if(frameIndex < 0) {
			frameIndex = 0;
		}
		int spriteIndex = animeFrames[frameIndex];
		if(spriteIndex < 0 || animeSprites.Length <= spriteIndex) {
			spriteIndex = 0;
		}
		if(spriteRenderer != null) {
			spriteRenderer.sprite = animeSprites[spriteIndex];
		}else if(spriteUIRenderer != null) {
			spriteUIRenderer.nextSprite = animeSprites[spriteIndex];
		}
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
			// This uses integer division. For example, 12 frames, total 480 and playTime 200 give
			// 2400/480 = 5. Reaching the end gives 12, which setFrame clamps to 11.
			int frameIndex = (int)((totalAnimeFrameLength * playTime)/totalPlayTime);
			setFrame(frameIndex);
			return (playTime >= totalPlayTime);
		}
		// A zero duration ends at once without changing the frame.
		return true;
	}
}
