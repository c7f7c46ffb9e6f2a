/*
 * Animates a slot title built from a frame sprite and a row of letter sprites. initializeAppear
 * places each letter above the top of the screen and stores in vecFallTexts the offset back to its
 * layout position. playAppear fades the frame in, drops the letters one after another by those
 * offsets, and picks the normal jackpot BGM for exactly nine letters and the Super one otherwise.
 * playDisAppear puts the letters at y 0 and moves frame and letters by (0, -50, 0) with a
 * fade-out. One static SoundPlayer is shared by all instances.
 */
using System;
using UnityEngine;

/// <summary>
/// スロット タイトルアニメ.
/// </summary>
[System.Serializable]
public class MapSlotAnimeTitle : MapSlotAnimeBase
{
	/// <summary>
	/// 枠アニメ フェードイン時間
	/// </summary>
	public const uint TITLE_FADEIN_TIME = 400;
	/// <summary>
	/// 文字アニメ 落下トータル時間
	/// </summary>
	public const uint TEXT_FALL_TOTAL_TIME = 600;
	/// <summary>
	/// 文字アニメ 落下時間
	/// </summary>
	public const uint TEXT_FALL_TIME = 400;
	/// <summary>
	/// 文字アニメ 落下消滅時間
	/// </summary>
	public const uint TEXT_FALLOUT_TIME = 500;

	/// <summary>
	/// 親オブジェクトのTransform
	/// </summary>
	[SerializeField]
	protected Transform parentTransform = null;
	/// <summary>
	/// フレームのスプライト.
	/// </summary>
	[SerializeField]
	protected UISprite spriteFrame = null;
	/// <summary>
	/// 文字のスプライト.
	/// </summary>
	[SerializeField] protected UISprite[] spriteTexts = null;

	/// <summary>
	/// 文字を落下して行かせれる用座標.
	/// </summary>
	protected Vector3[] vecFallTexts = null;

	/// <summary>
	/// BGM再生用.
	/// </summary>
	private static SoundPlayer soundBGM = null;
	
	/// <summary>
	/// 停止BGM.
	/// </summary>
	public static void stopBGM()
	{
		if(null != soundBGM)
		{
			soundBGM.stop(true);
		}
	}
	/// <summary>
	/// 再生BGM.
	/// </summary>
	public static void playBGM(bool fSuper)
	{
		// Nothing plays unless an Awake has created soundBGM; the track itself is started through
		// the static SoundPlayer.playSoundBGM.
		if(null != soundBGM)
		{
			if(fSuper)
			{
				SoundPlayer.playSoundBGM(SoundDefine.BGM.JP_TITLE_S, true);//ジャックポット(Super)
			}
			else
			{
				SoundPlayer.playSoundBGM(SoundDefine.BGM.JP_TITLE, true);//ジャックポット
			}
		}
	}

	//--------------------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		// Without letter sprites the component removes itself and returns before base.Awake, so
		// nothing else here runs.
		if(null == spriteTexts || spriteTexts.Length <= 0)
		{
			Destroy(this);
			return;
		}

		if(null == parentTransform)
		{
			// Default stop point for the parent walk in initializeAppear.
			parentTransform = this.gameObject.transform;
		}
		// A new title deletes any player left by an earlier instance before creating its own, so
		// only one soundBGM exists at a time.
		if(null != soundBGM)
		{
			soundBGM.delete();
			soundBGM = null;
		}
		soundBGM = SoundPlayer.create(this.gameObject);
		//BGMリソースが重たいし長いので残しておく
		soundBGM.fAutoRelease = false;

		base.Awake();
	}

	/// <summary>
	/// メモリ開放時の処理
	/// </summary>
	protected override void OnDestroy()
	{
		// Deletes the shared player even if another instance created it, which leaves playBGM
		// silent until the next Awake.
		if(null != soundBGM)
		{
			soundBGM.delete();
			soundBGM = null;
		}
		base.OnDestroy();
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	protected virtual void Update()
	{
	}


	/// <summary>
	/// 出現演出の初期化
	/// </summary>
	/// <returns><c>true</c>, 初期化が行われた時, <c>false</c> それ以外.</returns>
	public override bool initializeAppear()
	{
		if(!base.initializeAppear())
		{
			return(false);
		}
		
		Vector2 viewSize = MapUIViewPoint.getUIScreenSize();
		
		Vector3 parentScale = new Vector3(0,0,0);
		float parentScaleY = 1.0f;
		// Walks up from the first letter's parent to parentTransform (or to the root), multiplying
		// y scales and subtracting each local position divided by the product so far; every letter
		// uses these values. Example: one parent at y 100 with y scale 2 gives parentScaleY 2 and
		// parentScale.y -50.
		if(null != spriteTexts[0])
		{
			Transform trans = spriteTexts[0].gameObject.transform.parent;
			while(null != trans)
			{
				parentScaleY *= trans.localScale.y;
				parentScale -= (trans.localPosition / parentScaleY);
				if(trans.Equals(parentTransform))
				{
					break;
				}
				trans = trans.parent;
			}
		}
		vecFallTexts = new Vector3[spriteTexts.Length];
		
		//表示位置調整
		for(int ii = 0, max = spriteTexts.Length ; ii < max ; ii++)
		{
			UISprite spriteTextOne = spriteTexts[ii];
			if(null == spriteTextOne){ continue; }
			
			// Each letter's layout position is saved, the letter is moved to the start height, and
			// only the y difference is kept. Example: screen 1280, scale 1, offset 0 and a letter
			// 100 high at y 20 start at 690 and fall by -670. Null letters keep a zero offset.
			Vector3 vec = spriteTextOne.gameObject.transform.localPosition;
			vecFallTexts[ii] = vec;
			
			vec.y = viewSize.y/2/(parentScaleY) + (spriteTextOne.height * 0.5f) + parentScale.y;
			spriteTextOne.gameObject.transform.localPosition = vec;
			vecFallTexts[ii].x = 0.0f;
			vecFallTexts[ii].z = 0.0f;
			vecFallTexts[ii].y = vecFallTexts[ii].y - vec.y;
		}

		if(null != spriteTexts)
		{
			// The frame starts at alpha 0 so the fade in playAppear begins invisible.
			spriteFrame.alpha = 0.0f;
		}
		return(true);
	}
	
	/// <summary>
	/// 出現演出の再生
	/// </summary>
	public override void playAppear()
	{
		initializeAppear();
		clearAnime();
		
		//フレームフェードイン
		MapAnimeColor anime = MapAnimeManager.createMapAnimeObject<MapAnimeColor>(spriteFrame.gameObject, false);
		if(anime != null)
		{
			anime.setAnimeInfo(new Color(-1.0f, -1.0f, -1.0f, 0.0f), new Color(-1.0f, -1.0f, -1.0f, 1.0f), TITLE_FADEIN_TIME, true);
			anime.play(1, 0);
			animeList.Add(anime);
		}
		
		//文字落下
		MapAnimeMove move = null;
		int maxText = spriteTexts.Length;

		// Gap between letter starts: 400 - (400 * n - 600) / n, computed in long so the
		// subtraction cannot wrap as uint. With 9 letters this is 400 - 333 = 67, so the last
		// letter starts at 536. n is at least 1 because Awake removes the component otherwise.
		uint fallDelay = (uint)(TITLE_FADEIN_TIME - ((long)TITLE_FADEIN_TIME * maxText - TEXT_FALL_TOTAL_TIME)  / maxText);
		uint playTime = 0;
		for(int ii = 0 ; ii < maxText ; ii++)
		{
			UISprite spriteTextOne = spriteTexts[ii];
			if(null == spriteTextOne){ continue; }
			
			move = MapAnimeManager.createMapAnimeObject<MapAnimeMove>(spriteTextOne.gameObject, false);
			if(move != null)
			{
				move.setAnimeInfo(vecFallTexts[ii], TEXT_FALL_TIME);
				move.play(1, playTime);
				animeList.Add(move);
				// playTime advances only when an animation was created, so skipped letters leave
				// no gap in the cascade.
				playTime += fallDelay;
			}
		}

		//BGM
		playBGM(maxText != 9);
	}

	/// <summary>
	/// 消去演出の初期化
	/// </summary>
	/// <returns><c>true</c>, 初期化が行われた時, <c>false</c> それ以外.</returns>
	protected override bool initializeDisAppear()
	{
		if(!base.initializeDisAppear())
		{
			return(false);
		}
		//座標を0にして消去演出で落とすのに備える
		foreach(UISprite spriteTextOne in spriteTexts)
		{
			if(null == spriteTextOne){ continue; }
			
			// Only y is reset, keeping each letter's x, so the fall-out starts from y 0 whatever
			// point the drop had reached.
			Vector3 vec = spriteTextOne.gameObject.transform.localPosition;
			vec.y = 0;
			spriteTextOne.gameObject.transform.localPosition = vec;
		}
		
		if(null != spriteTexts)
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
		MapAnimeMoveDelete move = null;

		// fBlank holds back the frame and all letters by 550, the same value MapSlotAnimeFrame
		// uses before its fBlank move.
		uint delay = 0;
		if(fBlank)
		{
			delay = 550;
		}
		
		//フレームフェードアウトで消去
		move = MapAnimeManager.createMapAnimeObject<MapAnimeMoveDelete>(spriteFrame.gameObject, false);
		if(move != null)
		{
			move.setAnimeInfo(new Vector3(0, -50, 0), TEXT_FALLOUT_TIME, MapAnimeDefine.DeleteType.FadeOut);
			move.play(1, delay);
			animeList.Add(move);
		}
		
		//文字落下
		for(int ii = 0, max = spriteTexts.Length ; ii < max ; ii++)
		{
			UISprite spriteTextOne = spriteTexts[ii];
			if(null == spriteTextOne){ continue; }
			
			// Every non-null letter gets the same move, fade and delay as the frame, so the
			// letters leave together rather than one after another.
			move = MapAnimeManager.createMapAnimeObject<MapAnimeMoveDelete>(spriteTextOne.gameObject, false);
			if(move != null)
			{
				move.setAnimeInfo(new Vector3(0, -50, 0), TEXT_FALLOUT_TIME, MapAnimeDefine.DeleteType.FadeOut);
				move.play(1, delay);
				animeList.Add(move);
			}
		}
	}
}
