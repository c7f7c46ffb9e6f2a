/*
 * Base for components that play keyframe timelines over time. play stops any run, has the subclass
 * rebuild its tracks from the object's current state, resets timing for the chosen timeline and
 * then turns playback on; Update then advances playTime by deltaTime times playSpeed and lets the
 * subclass apply the values. A timeline lasts maxFrame frames of TIMELINE_BASE_TIME seconds each.
 */
using UnityEngine;


[System.Serializable]
public class MyAnimeTimeLinesBase
{
	public string name;
	public int maxFrame;
	
	public MyGraphics.Anime.TimeLineMoveAnime timeLineMove = new MyGraphics.Anime.TimeLineMoveAnime();
	public MyGraphics.Anime.TimeLineVectorAnime timeLineScale = new MyGraphics.Anime.TimeLineVectorAnime();
	public MyGraphics.Anime.TimeLineVectorAnime timeLineAngle = new MyGraphics.Anime.TimeLineVectorAnime();
	public MyGraphics.Anime.TimeLineColorAnime timeLineColor = new MyGraphics.Anime.TimeLineColorAnime();
	
	/// <summary>
	/// Raises maxFrame to the longest of the four tracks and never lowers it, so a serialized
	/// maxFrame acts as a minimum.
	/// </summary>
	public virtual void initialize()
	{
		if(maxFrame < timeLineMove.maxFrame)
		{
			maxFrame = timeLineMove.maxFrame;
		}
		if(maxFrame < timeLineScale.maxFrame)
		{
			maxFrame = timeLineScale.maxFrame;
		}
		if(maxFrame < timeLineAngle.maxFrame)
		{
			maxFrame = timeLineAngle.maxFrame;
		}
		if(maxFrame < timeLineColor.maxFrame)
		{
			maxFrame = timeLineColor.maxFrame;
		}
	}
}

public abstract class MyAnimeBase : MonoBehaviour
{
	/// <summary>
	/// Seconds per frame: frame 10 falls at 0.6 s.
	/// </summary>
	public const float TIMELINE_BASE_TIME = 0.06f;
	
	protected MyAnimeTimeLinesBase nowPlayTimeLine;
	
	protected int maxFrame;
	protected float playTime;
	protected float totalTime;
	
	protected bool fPlay;
	protected bool fPause;
	
	protected int loopCnt;
	
	protected int nowPlayIndex = -1;

	[SerializeField]
	protected float playSpeed = 1.0f;

	
	protected abstract void initializeAnimation();
	protected abstract void updateAnimation();
	
	public abstract int getTimeLinesCount();
	
	protected virtual void Start()
	{
		if(!fPlay)
		{
			initializeAnimation();
			resetAnimation(0);
		}
	}
	
	
	protected virtual void Update()
	{
		if(fPlay)
		{
			if(fPause)
			{
				return;
			}
			
			// 全体時間を超えたら
			if(totalTime <= playTime)
			{
				// A loop count of 2 plays twice; 0 and 1 both play once, and a negative count
				// never reaches 0, so playback repeats until stop.
				if(loopCnt > 0)
				{
					loopCnt--;
				}
				
				if(loopCnt == 0)
				{
					stop ();
					// 全終了
					return;
				}
				else
				{
					// The wrap restarts at 0 without adding this frame's delta; the final pose was
					// already applied when playTime passed totalTime.
					playTime = 0.0f;
				}
			}
			else
			{
				playTime += Time.deltaTime * playSpeed;
			}
			
			updateAnimation();
		}
	}
	
	
	/// <summary>
	/// Leaves fPlay false, so play must set it afterwards, and applies the start pose at once
	/// through updateAnimation.
	/// </summary>
	protected virtual void resetAnimation(int playIndex=0)
	{
		// 再生時間等のパラメータをリセットする
		maxFrame = 0;
		
		if(nowPlayTimeLine != null)
		{
			nowPlayTimeLine.initialize();
			maxFrame = nowPlayTimeLine.maxFrame;
		}
		
		nowPlayIndex	= playIndex;
		playTime		= 0.0f;
		totalTime		= maxFrame * TIMELINE_BASE_TIME;
		
		fPlay 			= false;
		fPause 			= false;
		
		loopCnt			= 0;
		updateAnimation();
	}
	public void setPlaySpeed(float speed) {
		if( speed < 0.1f ) {
			speed = 0.1f;
		}
		playSpeed = speed;
	}

	public void play(int playIndex=0,int loop = 1)
	{
		// Calling play again with the index already playing does nothing; playback continues from
		// its current time.
		if(nowPlayIndex == playIndex && fPlay)
		{
			return;
		}
		
		stop();
		
		setPlaySpeed(playSpeed);
		
		initializeAnimation();
		resetAnimation(playIndex);
		
		fPlay = true;
		loopCnt = loop;
	}

	public void stop() {
		if(!fPlay) {
			return;
		}
		fPlay = false;
	}

	public void pause() {
		if(fPause) {
			return;
		}
		if(!fPlay) {
			return;
		}
		fPause = true;
	}

	public void restart() {
		if(!fPause) {
			return;
		}
		if(!fPlay) {
			return;
		}
		fPause = false;
	}

	public bool isPlaying() {
		return fPlay;
	}
	
	
	public void animeForcedUpdate() {
		Update();
	}


}
