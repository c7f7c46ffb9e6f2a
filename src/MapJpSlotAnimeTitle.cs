/*
 * Runs the gold-reel title: a frame sprite and a rotating shine sprite whose alpha goes from 0 to
 * 1 on appear, and the whole object moving and fading out through MapAnimeMoveDelete on disappear.
 * It builds on MapSlotAnimeBase, whose fInitialize flag lets initializeAppear run only once before
 * each initializeDisAppear, and the other way round. Every timed animation except the shine
 * rotation goes into the shared animeList, so clearAnime can delete it before the next sequence
 * starts. Awake records the starting position and frame scale, and Start hides the object after
 * the base Start has already run initializeAppear.
 */
using UnityEngine;

/// <summary>
/// 金リールで使用するタイトルアニメ.
/// </summary>
[System.Serializable]
public class MapJpSlotAnimeTitle : MapSlotAnimeBase
{
	/// <summary>
	/// 閃光アニメ フェードイン時間
	/// </summary>
	public const uint SHINE_FADEIN_TIME = 200;
	/// <summary>
	/// タイトルアニメ フェードイン開始時間
	/// </summary>
	public const uint TITLE_FADEIN_DELAY_TIME = 400;
	/// <summary>
	/// 枠アニメ フェードイン時間
	/// </summary>
	public const uint TITLE_FADEIN_TIME = 400;
	/// <summary>
	/// 文字アニメ 落下トータル時間
	/// </summary>
	public const uint TEXT_FALL_TOTAL_TIME = 800;
	/// <summary>
	/// 文字アニメ 落下時間
	/// </summary>
	public const uint TEXT_FALL_TIME = 400;
	/// <summary>
	/// 文字アニメ 落下消滅時間
	/// </summary>
	public const uint TEXT_FALLOUT_TIME = 500;

	/// <summary>
	/// フレームのスプライト.
	/// </summary>
	[SerializeField]
	protected UISprite spriteFrame = null;
	/// <summary>
	/// 閃光のスプライト.
	/// </summary>
	[SerializeField]
	protected UISprite spriteShine = null;
	/// <summary>
	/// 閃光回転アニメ.
	/// </summary>
	private MapAnimeRotate animShineRotate = null;
	/// <summary>
	/// 文字を消去する時用のデフォルト座標.
	/// </summary>
	private Vector3 defaultPosition = Vector3.zero;
	/// <summary>
	/// フレーム初期スケール.
	/// </summary>
	private Vector3 defaultScale = Vector3.zero;

	//---------------------------------------------------------------------------
	/**
	 * 初期化
	 */
	protected override void Awake()
	{
		base.Awake();
		// Saved once so every later initializeAppear can put the object back where it started,
		// after a disappear animation may have moved it.
		defaultPosition = this.gameObject.transform.localPosition;
		if (null != spriteFrame)
		{
			// Stays Vector3.zero when no frame sprite is assigned; initializeAppear restores the
			// frame to this scale each time.
			defaultScale = spriteFrame.transform.localScale;
		}
	}

	protected override void Start()
	{
		base.Start();
		// The base Start has just run initializeAppear, which activated the object and set
		// fInitialize, so the title is hidden here; a later initializeAppear returns false until
		// initializeDisAppear clears the flag.
		this.gameObject.SetActive(false);
	}

	protected override void OnDestroy()
	{
		if(animShineRotate != null)
		{
			// The shine rotation lives outside animeList, so the clearAnime in the base OnDestroy
			// would not reach it; it is released here instead.
			MapAnimeManager.deleteMapAnimeObject(animShineRotate);
			animShineRotate = null;
		}
		
		base.OnDestroy();
	}

	/**
	 * 更新処理 
	 */
	protected virtual void Update()
	{
	}
	
	/**
	 * イメージ変更
	 */ 
	public override void changeImage(int slotType)
	{
		// Only slot types 0 to 3 are accepted, and anything else leaves both sprites unchanged.
		// Example: slotType 2 gives JpTitle_02 and JpShine_02, because {0:D2} pads to two digits.
		if(slotType < 0 || slotType >= 4)
		{
			return;
		}
		if(spriteFrame != null)
		{
			spriteFrame.spriteName = "JpTitle_" + string.Format("{0:D2}", slotType);
		}
		if(spriteShine != null)
		{
			spriteShine.spriteName = "JpShine_" + string.Format("{0:D2}", slotType);
		}
		Log.i("frameName=" + spriteFrame.spriteName);
	}

	/// <summary>
	/// 出現演出の初期化
	/// </summary>
	/// <returns><c>true</c>, 初期化が行われた時, <c>false</c> それ以外.</returns>
	public override bool initializeAppear()
	{
		// Returns false without touching anything when appear setup has already run since the last
		// disappear setup.
		if(!base.initializeAppear())
		{
			return(false);
		}

		this.gameObject.SetActive(true);
		this.gameObject.transform.localPosition = this.defaultPosition;
		
		Vector2 viewSize = MapUIViewPoint.getUIScreenSize();
		if(spriteShine != null)
		{
			spriteShine.alpha = 0.0f;
			// Kept in its own field rather than animeList, so the clearAnime at the start of
			// playAppear does not remove it.
			animShineRotate = MapAnimeManager.createMapAnimeObject<MapAnimeRotate>(spriteShine.gameObject, false);
			if(animShineRotate != null)
			{
				//発光アニメ設定
				animShineRotate.setAnimeInfo(new Vector3(0, 0, -360f), 2000);
				// Turns -360 on z with duration 2000; unlike the one-shot animations, it is played
				// with -1 as the first argument.
				animShineRotate.play(-1, 0);
			}
		}
		if(spriteFrame != null)
		{
			spriteFrame.alpha = 0.0f;
			// The frame starts at alpha 0 and its recorded scale, ready for the colour and scale
			// animations in playAppear.
			spriteFrame.gameObject.transform.localScale = defaultScale;
		}
		return(true);
	}
	
	/// <summary>
	/// 出現演出の再生
	/// </summary>
	public override void playAppear()
	{
		// initializeAppear resets the sprites only when the flag allows it, and clearAnime deletes
		// animations left from a previous sequence before the new ones are added.
		initializeAppear();
		clearAnime();
		
		MapAnimeColor anime = null;
		
		//発光
		anime = MapAnimeManager.createMapAnimeObject<MapAnimeColor>(spriteShine.gameObject, false);
		if(anime != null)
		{
			anime.setAnimeInfo(new Color(-1.0f, -1.0f, -1.0f, 0.0f), new Color(-1.0f, -1.0f, -1.0f, 1.0f), SHINE_FADEIN_TIME, true);
			anime.play(1, 0);
			animeList.Add(anime);
		}
		
		//スプライトランプ
		anime = MapAnimeManager.createMapAnimeObject<MapAnimeColor>(spriteFrame.gameObject, false);
		if(anime != null)
		{
			anime.setAnimeInfo(new Color(-1.0f, -1.0f, -1.0f, 0.0f), new Color(-1.0f, -1.0f, -1.0f, 1.0f), TITLE_FADEIN_TIME, true);
			// The frame gets TITLE_FADEIN_TIME (400) both as duration and as the second play
			// argument, while the shine starts with 0 and lasts SHINE_FADEIN_TIME (200).
			anime.play(1, TITLE_FADEIN_TIME);
			animeList.Add(anime);
		}
		//拡大
		MapAnimeScale scale = MapAnimeManager.createMapAnimeObject<MapAnimeScale>(spriteFrame.gameObject, false);
		if(scale != null)
		{
			// Same duration and play arguments as the frame's alpha animation, so scale and alpha
			// change over the same span.
			scale.setAnimeInfo(new Vector3(-1,-1,-1), TITLE_FADEIN_TIME);
			scale.play(1, TITLE_FADEIN_TIME);
			animeList.Add(scale);
		}
	}

	/// <summary>
	/// 消去演出の初期化
	/// </summary>
	/// <returns><c>true</c>, 初期化が行われた時, <c>false</c> それ以外.</returns>
	protected override bool initializeDisAppear()
	{
		// Proceeds only if an appear setup is outstanding, and clears the flag so the next
		// initializeAppear runs again.
		if(!base.initializeDisAppear())
		{
			return(false);
		}

		if(spriteShine != null)
		{
			// Both sprites are forced to alpha 1 so the fade-out starts fully visible, whatever
			// state the appear animations reached.
			spriteShine.alpha = 1.0f;
		}
		if(spriteFrame != null)
		{
			spriteFrame.alpha = 1.0f;
		}
		return(true);
	}

	/// <summary>
	/// 消去演出の再生
	/// </summary>
	/// <param name="fBlank">消滅させるときのアニメーションを取るかどうか</param>
	public override void playDisAppear(bool fBlank = false)
	{
		initializeDisAppear();
		clearAnime();
		
		MapAnimeMoveDelete anime = null;

		// A single MapAnimeMoveDelete on the whole object moves it by (0, -50, 0) with the FadeOut
		// delete type over TEXT_FALLOUT_TIME (500).
		anime = MapAnimeManager.createMapAnimeObject<MapAnimeMoveDelete>(gameObject, false);
		if(anime != null)
		{
			anime.setAnimeInfo(new Vector3(0, -50, 0), TEXT_FALLOUT_TIME, MapAnimeDefine.DeleteType.FadeOut);
			anime.play(1, 0);
			animeList.Add(anime);
		}
	}
}
