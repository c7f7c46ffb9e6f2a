/*
 * "Ready"/"Go" start effect made of two inspector-assigned text sprites. Awake removes the
 * component if either sprite is missing. Start pushes Ready two UI screen widths to the left and
 * Go two widths to the right, both at depth 6001. playEffectAnimation slides each sprite in by the
 * negative of its current x over SLIDE_IN_TIME. It then waits SLIDE_STOP_TIME and moves each by
 * the same offset again over SLIDE_OUT_TIME, so with a starting x of 0 Ready leaves to the right
 * and Go to the left. OnDestroy releases both sprites.
 */
using UnityEngine;

//---------------------------------------

//[MapEvStart
//	スタートエフェクト
//]

[System.Serializable]
public class MapEvStart : MapEvEffect
{
	[SerializeField]
	protected MyUI2DSprite 	textReady;

	[SerializeField]
	protected MyUI2DSprite 	textGo;

	/* ---------------------------------------- */

	/** エフェクト全体がスライドする時間 */
	[SerializeField]
	protected uint	SLIDE_IN_TIME	= 500;
	/** 停止時間 */
	[SerializeField]
	protected uint	SLIDE_STOP_TIME	= 100;
	/** スライドアウトする時間 */
	[SerializeField]
	protected uint	SLIDE_OUT_TIME	= 500;

	/** 2Dテキスト管理用配列 */
	private MyUI2DSprite[] texts = new MyUI2DSprite[2];
	/* ---------------------------------------- */

	/**
	 *
	 *Initialize.
	 */
	void Awake()
	{
		if( textReady == null || textGo == null )
		{
			// Only this component is destroyed; the game object and its text sprites remain.
			Destroy(this);
			return ;
		}
	}

	protected override void Start()
	{
		base.Start();

		Vector2 size = MapUIViewPoint.getUIScreenSize();

		texts[0] = textReady;
		// Two full screen widths keep the text off-screen until the slide begins.
		texts[0].addLocalPosition( -(size.x * 2) , 0 );
		texts[0].setDepth( 6000 + 1 );

		texts[1] = textGo;
		texts[1].addLocalPosition( ( size.x * 2 ) , 0 );
		texts[1].setDepth( 6000 + 1 );
	}

	protected override void OnDestroy()
	{
		// texts is only filled in Start, so entries may still be null if the object is destroyed
		// before then.
		foreach( var text in texts )
		{
			if( text == null ) 
			{
				continue;
			}
			text.release();
		}

		base.OnDestroy();
	}
	override public void playEffectAnimation( bool fNegative = false  )
	{
		// A non-null play list means the effect has already started, so a repeat call does
		// nothing.
		if( effectPlayList != null )
		{
			return ;
		}
		
		base.playEffectAnimation( fNegative );

		/*　from left */
		MapAnimeMoveEase anime = null;

		{
			// The offset is read before any move runs, e.g. Ready at -2W moves +2W to reach 0.
			Vector3 appear = textReady.gameObject.transform.localPosition;

			anime = MapAnimeManager.createMapAnimeObject<MapAnimeMoveEase>( textReady.gameObject , false );
			if( anime != null )
			{
				//直線移動では面白味がないため
				anime.setAnimeInfo( new Vector3( -appear.x , 0 , 0 ) , SLIDE_IN_TIME );
				anime.play( 1 , 0 );
				effectPlayList.Add( anime );
			}
		}
		{
			
			// Both moves use the same offset because nothing has moved yet, so Ready moves another
			// +2W and ends at +2W.
			Vector3 appear = textReady.gameObject.transform.localPosition;

			anime = MapAnimeManager.createMapAnimeObject<MapAnimeMoveEase>( textReady.gameObject , false );
			if( anime != null )
			{
				anime.setAnimeInfo( new Vector3( -appear.x , 0 , 0 ) , SLIDE_OUT_TIME  ,false );
				// The exit starts after 500 + 100 = 600 with the default times.
				anime.play( 1 , SLIDE_IN_TIME + SLIDE_STOP_TIME );
				effectPlayList.Add( anime );
			}

		}
		/* ---------------------------------------- */
		/*　from right */
		{
			Vector3 appear = textGo.gameObject.transform.localPosition;

			anime = MapAnimeManager.createMapAnimeObject<MapAnimeMoveEase>( textGo.gameObject , false );
			if( anime != null )
			{
				//直線移動では面白味がないため
				anime.setAnimeInfo( new Vector3( -appear.x , 0 , 0 ) , SLIDE_IN_TIME );
				anime.play( 1 , 0 );
				effectPlayList.Add( anime );
			}
		}
		{
			Vector3 appear = textGo.gameObject.transform.localPosition;

			anime = MapAnimeManager.createMapAnimeObject<MapAnimeMoveEase>( textGo.gameObject , false );
			if( anime != null )
			{
				anime.setAnimeInfo( new Vector3( -appear.x , 0 , 0 ) , SLIDE_OUT_TIME , false );
				// Go moves by the negative of its positive offset, so it exits toward the left.
				anime.play( 1 , SLIDE_IN_TIME + SLIDE_STOP_TIME );
				effectPlayList.Add( anime );
			}
		}
	}
	/* ---------------------------------------- */
	/* ---------------------------------------- */
	/* ---------------------------------------- */
}
