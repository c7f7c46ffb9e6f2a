/*
 * Animates a RouletteDraw's glow through setWhiteAlpha. It is not a component, so its owner must
 * call Update every frame. setStatus queues a target state and a repeat count. Each finished
 * cycle, 0.5 s or 1 s for FLUSH, counts down until the target becomes the current state.
 */
using UnityEngine;

public class RoulettePieceLight
{
	public RoulettePieceLight(RouletteDraw d)
	{
		initialize(d);
	}

	public void Update()
	{
		if (status == nextStatus && nextPlayCount <= 0) {
			return;
		}
		
		if (draw == null) {
			return;
		}
		
		float playTime = 0.5f;
		float nowAlpha = 0.0f;
		flushTime = flushTime + Time.deltaTime;

		// Each branch returns early while its cycle is running, so the reset and count-down below
		// happen only when a cycle ends.
		if (nextStatus == STATUS.FADEIN) {
			nowAlpha = flushTime / playTime;
			draw.setWhiteAlpha(nowAlpha); // inさせる。
			if (nowAlpha < 1.0f) {
				return;
			}

		} else if (nextStatus == STATUS.FADEOUT) {
			nowAlpha = 1.0f - (flushTime / playTime);
			draw.setWhiteAlpha(nowAlpha);
			if (nowAlpha > 0.0f) {
				return;
			}

		} else if (nextStatus == STATUS.NEUTRAL) {
			// NEUTRAL drops all glow at once and sets a single count, so it completes this frame.
			draw.setWhiteAlpha(0.0f);
			draw.SubWhiteParts(-1);
			nextPlayCount = 1;

		} else if (nextStatus == STATUS.FLUSH) {
			// FLUSH rises from 0 to 1 and falls back again; at 0.75 s nowAlpha is 1.5, so 0.5 is
			// sent.
			nowAlpha = flushTime / playTime;

			if (flushTime < playTime) {
				draw.setWhiteAlpha(nowAlpha);
			} else {
				draw.setWhiteAlpha(2.0f-nowAlpha);
			}

			if (nowAlpha < 2.0f) {
				return;
			}
		}
		
		flushTime = 0.0f;
		
		nextPlayCount --;
		if (nextPlayCount <= 0) {
			status = nextStatus;
		}

	}

	
	public void setStatus(STATUS _status, int count)
	{
		nextStatus = _status;
		nextPlayCount = count;
	}
	
	public bool isPlaying()
	{
		if (nextStatus != status || nextPlayCount > 0) {
			return true;
		}

		return false;
	}


	protected   STATUS status;
	protected   STATUS nextStatus;
	protected   int    nextPlayCount;
	
	
	public enum STATUS : byte
	{
		NEUTRAL=0,
		FADEIN,
		FADEOUT,
		FLUSH
	}



	private RouletteDraw draw;

	private float flushTime;


	private void initialize(RouletteDraw d)
	{
		draw = d;


		flushTime = 0.0f;
		
		status      = STATUS.NEUTRAL;
		nextStatus  = STATUS.NEUTRAL;
	}
}
