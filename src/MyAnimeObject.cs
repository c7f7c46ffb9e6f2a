/*
 * Plays keyframe timelines directly on this object's transform and, when it has a renderer with a
 * material, on that material's color. Tracks are rebuilt from the current local position, scale
 * and Euler angles each time play starts.
 */
using UnityEngine;
using MyGraphics.Anime;


public class MyAnimeObject : MyAnimeBase
{
	private Transform gObjTrans;
	
	[SerializeField]
	private MyAnimeTimeLinesBase[] timelines;
	
	[SerializeField]
	private bool fPixel = true;
	
	
	protected override void Start()
	{
		gObjTrans = gameObject.transform;
		
		if(timelines != null && timelines.Length > 0)
		{
			nowPlayTimeLine = timelines[0];
			nowPlayIndex = 0;
		}
		
		base.Start ();
	}
	
	
	protected override void initializeAnimation()
	{
		// If play runs before Start, this caches the transform and selects the first timeline.
		if(gObjTrans == null)
		{
			Start();
		}
		
		Vector2 screenSize = MapUIViewPoint.getUIScreenSize();
		
		// With fPixel false, positions enter the timeline scaled by 100 and leave it scaled by
		// 0.01, so a local x of 1.5 is keyed as 150.
		float multValue = 1.0f;
		if(!fPixel)
		{
			multValue = 100.0f;
		}
		
		if(timelines != null)
		{
			for(int i=0,iNum=timelines.Length; i<iNum; i++)
			{
				// Space 0 makes ScreenOut keys stop right at the screen edge.
				timelines[i].timeLineMove.initialize(gObjTrans.localPosition * multValue,screenSize,0.0f);
				timelines[i].timeLineScale.initialize(gObjTrans.localScale);
				timelines[i].timeLineAngle.initialize(gObjTrans.localEulerAngles);
				
				if(gameObject.renderer != null && gameObject.renderer.material != null)
				{
					timelines[i].timeLineColor.initialize(gameObject.renderer.material.color);
				}
			}
		}
	}
	
	protected override void resetAnimation(int playIndex=0)
	{
		if(timelines == null) {
			return;
		}
		
		if(playIndex < 0)
		{
			playIndex = 0;
		}
		// Unlike MyAnime2D, an index past the end falls back to timeline 0.
		if(timelines.Length <= playIndex)
		{
			playIndex = 0;
		}
		nowPlayTimeLine = timelines[playIndex];
		
		base.resetAnimation (playIndex);
	}
	
	protected override void updateAnimation()
	{
		if(gObjTrans == null)
		{
			return;
		}
		
		if(nowPlayTimeLine == null)
		{
			return;
		}
		
		
		MyAnimeTimeLinesBase Timeline = nowPlayTimeLine;

		float multValue = 1.0f;
		if(!fPixel)
		{
			multValue = 0.01f;
		}
		
		gObjTrans.localPosition = Timeline.timeLineMove.getValue(playTime,TIMELINE_BASE_TIME) * multValue;
		
		gObjTrans.localScale = Timeline.timeLineScale.getValue(playTime,TIMELINE_BASE_TIME);
		gObjTrans.localEulerAngles = Timeline.timeLineAngle.getValue(playTime,TIMELINE_BASE_TIME);
		
		if(gameObject.renderer != null && gameObject.renderer.material != null)
		{
			gameObject.renderer.material.color = Timeline.timeLineColor.getValue(playTime,TIMELINE_BASE_TIME);
		}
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
