/*
 * Keyframe tracks for position, vector values and color. Each track holds keys with a frame and a
 * value given as absolute, relative to the previous key or, for position only, as a move off
 * screen; initialize turns them into absoluteValue entries from a start value and forces key
 * frames to rise strictly. getValue finds the key after the current frame through
 * getTimeLineInfoIndex and interpolates linearly from the previous key, or from the start value
 * before the first key.
 */
using System;

using UnityEngine;

namespace MyGraphics.Anime {
	/// <summary>
	/// The code treats frame as the frame, counted from the start, at which the key's value is
	/// fully reached.
	/// </summary>
	[System.Serializable]
	public class TimeLineInfo<T> where T : struct
	{
		// ケツからのフレーム数
		public int frame;
		// 座標情報
		public T value;
		
		// 座標情報の指定方法
		public ValueType vType;
		
		/// <summary>
		/// Filled by initialize and not serialized, so getValue needs initialize to have run first.
		/// </summary>
		[System.NonSerialized]
		public T absoluteValue;
	}
	
	[System.Serializable]
	public class TimeLineVectorInfo : TimeLineInfo<Vector3>
	{
		
	}
	
	[System.Serializable]
	public class TimeLineColorInfo : TimeLineInfo<Color>
	{
		/// <summary>
		/// A new color key defaults to white, absolute, at frame 0.
		/// </summary>
		public TimeLineColorInfo() {
			frame	= 0;
			value	= Color.white;
			vType	= ValueType.Absolute;
		}
	}


	[System.Serializable]
	public class TimeLineMoveAnime : TimeLineAnime<Vector3,TimeLineVectorInfo>
	{
		private Vector2 screenSize;
		private Vector3 startPosition;
		
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="pos">開始時の座標</param>
		/// <param name="screen">画面サイズ</param>
		/// <param name="space">画面外になるための余分のスペース</param>
		public void initialize(Vector3 pos,Vector2 screen,float space) {
			
			// Example: start (0,0), key A Relative (10,0) at frame 5 and key B Absolute (50,20) at
			// frame 3 give absolute values (10,0) and (50,20); B's frame is raised to 6 and
			// maxFrame becomes 6. With no keys maxFrame stays -1.
			startPosition = pos;
			screenSize = screen;
			
			maxFrame = -1;
			
			if (timeline == null) {
				return;
			}
			
			for (int i=0,iNum=timeline.Length; i<iNum; i++)
			{
				switch(timeline[i].vType)
				{
				case ValueType.Absolute:
					pos = timeline[i].value;
					timeline[i].absoluteValue = pos;
					break;
				case ValueType.Relative:
					pos += timeline[i].value;
					timeline[i].absoluteValue = pos;
					break;
				// The value is a direction per unit; each moving axis gets the multiplier that
				// carries pos past that screen edge plus space, with the screen centered on 0.
				// Width 640, x 100, value (10,0), space 20: (220 + 20) / 10 = 24, so x ends at
				// 340.
				case ValueType.ScreenOut:
					Vector3 vector = timeline[i].value;
					float time = -1.0f;
					
					if(vector.x > 0)
					{
						float right = screenSize.x * 0.5f - pos.x;
						if(right > 0)
						{
							time = (right + space) / vector.x;
						}
					}
					else if(vector.x < 0)
					{
						float left = -(screenSize.x * 0.5f + pos.x);
						if(left < 0)
						{
							time = (left - space) / vector.x;
						}
					}
					
					if(vector.y > 0)
					{
						float top = screenSize.y * 0.5f - pos.y;
						if(top > 0)
						{
							float calcTime = (top + space) / vector.y;
							// The smaller multiplier wins, so whichever edge is crossed first
							// decides; if pos is already past the edges, time stays -1 and pos is
							// unchanged.
							if(time < 0 || (time > calcTime))
							{
								time = calcTime;
							}
						}
					}
					else if(vector.y < 0)
					{
						float bottom = -(screenSize.y * 0.5f + pos.y);
						if(bottom < 0)
						{
							float calcTime = (bottom - space) / vector.y;
							if(time < 0 || (time > calcTime))
							{
								time = calcTime;
							}
						}
					}
					
					if(time > 0)
					{
						pos += vector * time;
					}
					
					timeline[i].absoluteValue = pos;
					break;
				}
				
				// Overwrites the serialized frame in place to keep frames strictly rising.
				if(timeline[i].frame <= maxFrame) {
					timeline[i].frame = maxFrame + 1;
				}
				maxFrame = timeline[i].frame;
			}
		}

		/// <summary>
		/// 座標を取得する
		/// </summary>
		/// <returns>座標</returns>
		public override Vector3 getValue(float nowTime,float baseTime) {
			// Example with start (0,0), keys (10,0) at frame 5 and (20,0) at frame 10, base time
			// 0.06: at 0.45 s frame 7 selects key 1, so it blends from frame 5 over 0.3 s, and
			// 0.15 s in gives (15,0).
			int timeinfo_index = getTimeLineInfoIndex(this,nowTime,baseTime);
			if(timeinfo_index < 0)
			{
				return startPosition;
			}
			// At or past maxFrame the last key's value holds.
			if(timeinfo_index >= timeline.Length)
			{
				return timeline[timeline.Length-1].absoluteValue;
			}
			
			timeinfo_index--;
			
			Vector3 lastCoord = startPosition;
			int lastFramePos = 0;
			if(timeinfo_index >= 0) {
				lastCoord = timeline[timeinfo_index].absoluteValue;
				lastFramePos = timeline[timeinfo_index].frame;
			}
			
			Vector3 nextCoord = timeline[timeinfo_index+1].absoluteValue;
			int nextFramePos = timeline[timeinfo_index+1].frame;

			float totalTime = (nextFramePos - lastFramePos) * baseTime;
			float playTime = nowTime - (lastFramePos * baseTime);

			if(playTime >= totalTime) {
				return nextCoord;
			}

			return (lastCoord + ((nextCoord - lastCoord) * (playTime / totalTime)));
		}
	}

	[System.Serializable]
	public class TimeLineVectorAnime : TimeLineAnime<Vector3,TimeLineVectorInfo>
	{
		private Vector3 startValue;
		
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="start">開始時の基準値</param>
		public void initialize(Vector3 start) {
			
			startValue = start;
			
			maxFrame = -1;
			
			if (timeline == null) {
				return;
			}
			
			for (int i=0,iNum=timeline.Length; i<iNum; i++)
			{
				// A ScreenOut key here matches no case, so its absoluteValue keeps its previous
				// contents and the running value does not change.
				switch(timeline[i].vType)
				{
				case ValueType.Absolute:
					start = timeline[i].value;
					timeline[i].absoluteValue = start;
					break;
				case ValueType.Relative:
					start += timeline[i].value;
					timeline[i].absoluteValue = start;
					break;
				}
				
				if(timeline[i].frame <= maxFrame) {
					timeline[i].frame = maxFrame + 1;
				}
				maxFrame = timeline[i].frame;
			}
		}
		
		/// <summary>
		/// 値を取得する
		/// </summary>
		/// <returns>値</returns>
		public override Vector3 getValue(float nowTime,float baseTime) {
			int timeinfo_index = getTimeLineInfoIndex(this,nowTime,baseTime);
			if(timeinfo_index < 0)
			{
				return startValue;
			}
			if(timeinfo_index >= timeline.Length)
			{
				return timeline[timeline.Length-1].absoluteValue;
			}
			
			timeinfo_index--;
			
			Vector3 lastCoord = startValue;
			int lastFramePos = 0;
			if(timeinfo_index >= 0) {
				lastCoord = timeline[timeinfo_index].absoluteValue;
				lastFramePos = timeline[timeinfo_index].frame;
			}
			
			Vector3 nextCoord = timeline[timeinfo_index+1].absoluteValue;
			int nextFramePos = timeline[timeinfo_index+1].frame;
			
			float totalTime = (nextFramePos - lastFramePos) * baseTime;
			float playTime = nowTime - (lastFramePos * baseTime);
			
			if(playTime >= totalTime) {
				return nextCoord;
			}
			
			return (lastCoord + ((nextCoord - lastCoord) * (playTime / totalTime)));
		}
	}

	[System.Serializable]
	public class TimeLineColorAnime : TimeLineAnime<Color,TimeLineColorInfo>
	{
		private Color startValue;
		
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="start">開始時の基準値</param>
		public void initialize(Color start) {
			
			startValue = start;
			
			maxFrame = -1;
			
			if (timeline == null) {
				return;
			}
			
			for (int i=0,iNum=timeline.Length; i<iNum; i++)
			{
				// As in TimeLineVectorAnime, Relative keys add channel by channel and ScreenOut
				// keys are skipped.
				switch(timeline[i].vType)
				{
				case ValueType.Absolute:
					start = timeline[i].value;
					timeline[i].absoluteValue = start;
					break;
				case ValueType.Relative:
					start += timeline[i].value;
					timeline[i].absoluteValue = start;
					break;
				}
				
				if(timeline[i].frame <= maxFrame) {
					timeline[i].frame = maxFrame + 1;
				}
				maxFrame = timeline[i].frame;
			}
		}
		
		/// <summary>
		/// 色を取得する
		/// </summary>
		/// <returns>色</returns>
		public override Color getValue(float nowTime,float baseTime) {
			int timeinfo_index = getTimeLineInfoIndex(this,nowTime,baseTime);
			if(timeinfo_index < 0)
			{
				return startValue;
			}
			if(timeinfo_index >= timeline.Length)
			{
				return timeline[timeline.Length-1].absoluteValue;
			}
			
			timeinfo_index--;
			
			Color lastCoord = startValue;
			int lastFramePos = 0;
			if(timeinfo_index >= 0) {
				lastCoord = timeline[timeinfo_index].absoluteValue;
				lastFramePos = timeline[timeinfo_index].frame;
			}
			
			Color nextCoord = timeline[timeinfo_index+1].absoluteValue;
			int nextFramePos = timeline[timeinfo_index+1].frame;
			
			float totalTime = (nextFramePos - lastFramePos) * baseTime;
			float playTime = nowTime - (lastFramePos * baseTime);
			
			if(playTime >= totalTime) {
				return nextCoord;
			}
			
			// Color blends channel by channel, alpha included.
			return (lastCoord + ((nextCoord - lastCoord) * (playTime / totalTime)));
		}
	}


	public abstract class TimeLineAnime<T,U> where T : struct where U : TimeLineInfo<T>
	{
		public int maxFrame 			{ get; protected set; }
		
		public U[]				timeline;

		/// <summary>
		/// A non-positive baseTime yields frame 0; otherwise the time is floored, so 0.119 s at
		/// 0.06 gives frame 1.
		/// </summary>
		public static int getNowPlayFrame(float nowTime,float baseTime) {
			
			if(baseTime <= 0) {
				return 0;
			}
			
			return Mathf.FloorToInt(nowTime / baseTime);
		}

		/// <summary>
		/// Returns -1 for a missing or empty array, the key count once playFrame reaches maxFrame,
		/// else the first key whose frame exceeds playFrame. After initialize the last key's frame
		/// equals maxFrame, so the loop finds a key before the fallback 0.
		/// </summary>
		public static int getTimeLineInfoIndex(TimeLineAnime<T,U> timeLineAnime,float nowTime,float baseTime) {
			
			if(timeLineAnime == null) {
				return -1;
			}
			if(timeLineAnime.timeline == null) {
				return -1;
			}
			int max = timeLineAnime.timeline.Length;
			if(max <= 0) {
				return -1;
			}
			
			int playFrame = getNowPlayFrame(nowTime,baseTime);
			
			if(playFrame >= timeLineAnime.maxFrame) {
				return max;
			}
			
			for(int i=0; i<max; i++) {
				if(playFrame < timeLineAnime.timeline[i].frame) {
					return i;
				}
			}
			
			return 0;
		}

		public abstract T getValue(float nowTime,float baseTime);
	}


}
