/*
 * Plays a battle title animation by scheduling alpha fades on up to four title sprites and a blur
 * sprite, timed in steps multiplied by TIME_LINE_BASE_TIME. play() creates one color animation per
 * assigned sprite and stores it in animeList. It then drops the sprite reference, so a second
 * play() schedules nothing new. isPlay() reports whether any stored animation still runs, and
 * after OnDestroy play() does nothing and isPlay() returns false.
 */
using UnityEngine;

/// <summary>
/// バトル　演出　タイトルアニメーション
/// </summary>
public class MapEffBtlTitle : MapEffBtlBase {
	[SerializeField]
	private UI2DSprite title_1;//タイトルパーツ　Tと二部メリアとT
	[SerializeField]
	private UI2DSprite title_2;//タイトルパーツ　みんな。
	[SerializeField]
	private UI2DSprite title_3;//タイトルパーツ　メリア
	[SerializeField]
	private UI2DSprite title_4;//タイトルパーツ
	[SerializeField]
	private UI2DSprite title_blur;//ブレア処理

	/// <summary>
	/// A DELAY step is when a part starts, and an IN or OUT step is the length of its fade.
	/// </summary>
	[SerializeField]
	private int FADE_DELAY_TIT_1_STEP = 3;
	[SerializeField]
	private int FADE_IN_TIT_1_STEP = 4;

	[SerializeField]
	private int FADE_DELAY_TIT_2_STEP = 6;
	[SerializeField]
	private int FADE_IN_TIT_2_STEP = 2;
	
	/// <summary>
	/// This field has no default, so unless it is set in the inspector the third part fades in over
	/// zero steps.
	/// </summary>
	[SerializeField]
	private int FADE_IN_TIT_3_STEP;
	[SerializeField]
	private int FADE_DELAY_TIT_3_STEP = 8;
	
	[SerializeField]
	private int FADE_DELAY_TIT_4_STEP = 8;
	[SerializeField]
	private int FADE_OUT_TIT_4_STEP = 4;

	/// <summary>
	/// This is the shared step at which parts 1 to 3 start fading out. It must be at least each
	/// part's delay plus its fade-in, because the difference is cast to uint.
	/// </summary>
	[SerializeField]
	private int FADE_DELAY_TIT_STEP = 29;
	[SerializeField]
	private int FADE_OUT_TIT_STEP = 4;
	
	[SerializeField]
	private int FADE_DELAY_BLUR_STEP = 29;
	[SerializeField]
	private int FADE_BLUR_STEP = 5;

	private MapAnimeList animeList = new MapAnimeList();

	private void Awake()
	{
	}
	
	private void OnDestroy()
	{
		if(animeList != null)
		{
			animeList.clear();
			animeList = null;
		}
	}
	
	public override void play()
	{
		if(animeList == null)
		{
			return;
		}
		
		gameObject.SetActive(true);
		
		MapAnimeColor animeColor = null;
		MapAnimeColorPath animePath = null;

		// Only the alpha differs between these two colors, so every fade here changes alpha alone.
		Color color_alpha0 = new Color(-1.0f, -1.0f, -1.0f, 0.0f);
		Color color_alpha1 = new Color(-1.0f, -1.0f, -1.0f, 1.0f);

		if(title_1 != null)
		{
			animePath = MapAnimeManager.createMapAnimeObject<MapAnimeColorPath>(title_1.gameObject);

			if(animePath != null)
			{
				animePath.setStartColor(color_alpha0);
				animePath.addAnimeInfo(color_alpha0, color_alpha1, 0, (uint)(FADE_IN_TIT_1_STEP * TIME_LINE_BASE_TIME));
				// The wait before fading out is the shared step minus this part's delay and
				// fade-in, e.g. 29 - (3 + 4) = 22. The fade-out therefore begins at step 3 + 4 +
				// 22 = 29.
				animePath.addAnimeInfo(color_alpha1, color_alpha0, (uint)((FADE_DELAY_TIT_STEP - (FADE_DELAY_TIT_1_STEP + FADE_IN_TIT_1_STEP)) * TIME_LINE_BASE_TIME), (uint)(FADE_OUT_TIT_STEP * TIME_LINE_BASE_TIME));

				animePath.play((short)1, (uint)(FADE_DELAY_TIT_1_STEP * TIME_LINE_BASE_TIME));
				
				animeList.Add(animePath);
			}
			
			// Dropping the reference makes play() schedule this part only once.
			title_1 = null;
		}
		if(title_2 != null)
		{
			animePath = MapAnimeManager.createMapAnimeObject<MapAnimeColorPath>(title_2.gameObject);
			
			if(animePath != null)
			{
				animePath.setStartColor(color_alpha0);
				animePath.addAnimeInfo(color_alpha0, color_alpha1, 0, (uint)(FADE_IN_TIT_2_STEP * TIME_LINE_BASE_TIME));
				animePath.addAnimeInfo(color_alpha1, color_alpha0, (uint)((FADE_DELAY_TIT_STEP - (FADE_DELAY_TIT_2_STEP + FADE_IN_TIT_2_STEP)) * TIME_LINE_BASE_TIME), (uint)(FADE_OUT_TIT_STEP * TIME_LINE_BASE_TIME));
				
				animePath.play((short)1, (uint)(FADE_DELAY_TIT_2_STEP * TIME_LINE_BASE_TIME));
				
				animeList.Add(animePath);
			}
			
			title_2 = null;
		}
		if(title_3 != null)
		{
			animePath = MapAnimeManager.createMapAnimeObject<MapAnimeColorPath>(title_3.gameObject);
			
			if(animePath != null)
			{
				animePath.setStartColor(color_alpha0);
				animePath.addAnimeInfo(color_alpha0, color_alpha1, 0, (uint)(FADE_IN_TIT_3_STEP * TIME_LINE_BASE_TIME));
				animePath.addAnimeInfo(color_alpha1, color_alpha0, (uint)((FADE_DELAY_TIT_STEP - (FADE_DELAY_TIT_3_STEP + FADE_IN_TIT_3_STEP)) * TIME_LINE_BASE_TIME), (uint)(FADE_OUT_TIT_STEP * TIME_LINE_BASE_TIME));
				
				// With FADE_IN_TIT_3_STEP at 0, this part appears at step 8 and waits 29 - 8 = 21
				// steps, so it also reaches the shared fade-out at step 29.
				animePath.play((short)1, (uint)(FADE_DELAY_TIT_3_STEP * TIME_LINE_BASE_TIME));
				
				animeList.Add(animePath);
			}
			
			title_3 = null;
		}
		
		if(title_4 != null)
		{
			animeColor = MapAnimeManager.createMapAnimeObject<MapAnimeColor>(title_4.gameObject);
			
			if(animeColor != null)
			{
				animeColor.setAnimeInfo(color_alpha1, color_alpha0, (uint)(FADE_OUT_TIT_4_STEP * TIME_LINE_BASE_TIME));
				
				animeColor.play((short)1, (uint)(FADE_DELAY_TIT_4_STEP * TIME_LINE_BASE_TIME));
				
				animeList.Add(animeColor);
			}
			
			title_4.alpha = 0;
			
			title_4 = null;
		}
		
		if(title_blur != null)
		{
			animePath = MapAnimeManager.createMapAnimeObject<MapAnimeColorPath>(title_blur.gameObject);
			
			if(animePath != null)
			{
				animePath.setStartColor(color_alpha0);
				animePath.addAnimeInfo(color_alpha0, color_alpha1,             0, (uint)(FADE_BLUR_STEP * TIME_LINE_BASE_TIME));
				animePath.addAnimeInfo(color_alpha1, color_alpha0,             0, (uint)(FADE_BLUR_STEP * TIME_LINE_BASE_TIME));
				
				// By default the blur starts at step 29, the same step as the titles' fade-out. It
				// fades in and then out over FADE_BLUR_STEP steps each.
				animePath.play((short)1, (uint)(FADE_DELAY_BLUR_STEP * TIME_LINE_BASE_TIME));
				
				animeList.Add(animePath);
			}
			
			title_blur = null;
		}
	}

	public override bool isPlay()
	{
		if(animeList != null)
		{
			return animeList.isPlay();
		}
		
		return false;
	}
}
