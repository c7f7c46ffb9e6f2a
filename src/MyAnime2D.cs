/*
 * Plays keyframe timelines on a MyImageBase on the same object, driving its position, scale, angle
 * and color. Start removes this component if no image is found, otherwise it selects the first
 * timeline before the base class starts playback.
 */
using UnityEngine;
using MyGraphics.Anime;


[System.Serializable]
public class MyAnimeTimeLines2DAnime : MyAnimeTimeLinesBase {

}


public class MyAnime2D : MyAnimeBase
{
	private MyImageBase image;
	
	[SerializeField]
	private MyAnimeTimeLines2DAnime[] timelines;
	
	protected override void Start()
	{
		image = gameObject.GetComponent<MyImageBase>();
		if(image == null)
		{
			Destroy (this);
			return;
		}
		
		if(timelines != null && timelines.Length > 0)
		{
			nowPlayTimeLine = timelines[0];
			nowPlayIndex = 0;
		}
		
		base.Start ();
	}
	
	
	/// <summary>
	/// The larger source side is passed as the extra distance, so ScreenOut keys carry the image
	/// that far past the screen edge.
	/// </summary>
	protected override void initializeAnimation()
	{
		if(image == null)
		{
			Start();
		}
		
		Vector2 screenSize = MapUIViewPoint.getUIScreenSize();
		float space = image.getSrcWidth();
		if(space < image.getSrcHeight()) {
			space = image.getSrcHeight();
		}
		
		if(timelines != null)
		{
			for(int i=0,iNum=timelines.Length; i<iNum; i++)
			{
				timelines[i].timeLineMove.initialize(image.getLocalPosition(),screenSize,space);
				timelines[i].timeLineScale.initialize(image.getLocalScale());
				timelines[i].timeLineAngle.initialize(image.getLocalAngle());
				timelines[i].timeLineColor.initialize(image.getColor());
			}
		}
	}

	/// <summary>
	/// An index past the end returns without resetting, leaving the current timeline and timing as
	/// they were.
	/// </summary>
	protected override void resetAnimation(int playIndex=0)
	{
		if(timelines == null) {
			return;
		}
		
		if(playIndex < 0)
		{
			playIndex = 0;
		}
		if(timelines.Length <= playIndex)
		{
			return;
		}
		
		nowPlayTimeLine = timelines[playIndex];
		
		// Passes the requested index so that nowPlayIndex matches the selected timeline.
		base.resetAnimation (playIndex);
	}
	
	protected override void updateAnimation()
	{
		if(image == null)
		{
			return;
		}
		
		if(nowPlayTimeLine == null)
		{
			return;
		}
		
		// The cast holds because this class only takes nowPlayTimeLine from its own timelines
		// array.
		MyAnimeTimeLines2DAnime Timeline = (MyAnimeTimeLines2DAnime)nowPlayTimeLine;
		
		image.setLocalPosition(Timeline.timeLineMove.getValue(playTime,TIMELINE_BASE_TIME),GraphicsDefine.Anchor.None);
		image.setLocalScale(Timeline.timeLineScale.getValue(playTime,TIMELINE_BASE_TIME));
		image.setLocalAngle(Timeline.timeLineAngle.getValue(playTime,TIMELINE_BASE_TIME));
		image.setColor(Timeline.timeLineColor.getValue(playTime,TIMELINE_BASE_TIME));
	}
	
	public override int getTimeLinesCount()
	{
		if(timelines == null)
		{
			return 0;
		}
		return timelines.Length;
	}
}
