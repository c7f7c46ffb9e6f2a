/*
 * Blinks an orb's light sprite in two modes tracked by flushStatus. waitingFlush() either loops a
 * slow alpha fade or copies another orb's light alpha each frame. activeFlush() blinks a fixed
 * number of times after a delay. Update() clears and hides the light once its own animation stops,
 * which sets the status back to None. clearAnime() resets the animation, the sync link, the status
 * and the light, so each mode switch starts from a hidden light at zero alpha.
 */
using UnityEngine;

/// <summary>
/// マップ回転演出　オーブ点滅アニメーション
/// </summary>
[System.Serializable]
public class MapEvOrbFlush : MonoBehaviour {
	public const uint WAIT_TIME = 0;
	
	protected enum FlushStatus : byte
	{
		None = 0,
		Wait,
		Active,
	}
	
	[SerializeField]
	protected  UISprite sprLight;
	
	protected MapColor mColor = null;
	
	protected 	UISprite syncSprLight;
	protected 	MapAnimeColorRepeat animeFlush;
	protected 	FlushStatus flushStatus;
	
	/** Awake */
	void Awake()
	{
		if(sprLight != null)
		{
			// MapColor is attached here and detached in OnDestroy, so the two calls stay paired.
			mColor = MapColor.attach(sprLight.gameObject, true);
			sprLight.gameObject.SetActive(false);
		}
		
		flushStatus = FlushStatus.None;
	}
	
	/** OnDestroy */
	void OnDestroy()
	{
		clearAnime();
		
		if(mColor != null)
		{
			MapColor.detach(mColor);
			mColor = null;
		}
	}
	
	/** Update */
	void Update()
	{
		// ほかオーブと同期
		if(syncSprLight != null)
		{
			// While synced, this orb runs no animation of its own and only mirrors the other
			// light's alpha.
			if(sprLight != null)
			{
				sprLight.alpha = syncSprLight.alpha;
			}

			return;
		}
		
		// アニメなし
		if(animeFlush == null)
		{
			return;
		}
		
		// アニメ継続
		if(animeFlush.isPlay())
		{
			return;
		}
		
		// アニメクリア
		clearAnime();
		
		if(sprLight != null)
		{
			sprLight.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Waitings the flush.
	/// </summary>
	/// <param name="syncFlush">Sync flush.</param>
	public void waitingFlush(MapEvOrbFlush syncFlush)
	{
		// 待機状態
		if(flushStatus == FlushStatus.Wait)
		{
			return;
		}
		// This must run before the new status is set, because clearAnime() resets flushStatus to
		// None.
		clearAnime();
		
		// 同期あり
		if(syncFlush != null)
		{
			// Only the other orb's sprite is kept, so this light follows whatever alpha that orb
			// currently shows.
			syncSprLight = syncFlush.sprLight;
		}
		// 同期なし
		else
		{
			sprLight.alpha = 0;
			
			animeFlush = MapAnimeManager.createMapAnimeObject<MapAnimeColorRepeat>(sprLight.gameObject, false);
			if(animeFlush != null)
			{
				// アルファ 0→1
				animeFlush.setAnimeInfo(new Color(-1.0f, -1.0f, -1.0f, 0.0f), new Color(-1.0f, -1.0f, -1.0f, 1.0f), 1000, true, true);
				animeFlush.play((short)-1, 0);
			}
		}
		
		sprLight.gameObject.SetActive(true);
		
		flushStatus = FlushStatus.Wait;
	}
	
	/// <summary>
	/// Activeds the flush.
	/// </summary>
	/// <param name="delay">Delay.</param>
	public void activeFlush(uint delay)
	{
		// 演出状態
		if(flushStatus == FlushStatus.Active)
		{
			return;
		}
		clearAnime();
		
		// 表示設定
		sprLight.gameObject.SetActive(true);

		flushStatus = FlushStatus.Active;

		// 点滅
		sprLight.alpha = 0;
		
		animeFlush = MapAnimeManager.createMapAnimeObject<MapAnimeColorRepeat>(sprLight.gameObject, false);
		if(animeFlush != null)
		{
			animeFlush.setAnimeInfo(new Color(-1.0f, -1.0f, -1.0f, 0.0f), new Color(-1.0f, -1.0f, -1.0f, 1.0f), 300,   true, true);	// アルファ 0→1

			// Fades alpha from 0 to 1 over 300 with a play count of 3, after delay. When it ends,
			// Update() clears it and isActiveFlush() turns false.
			animeFlush.play((short)3, delay);
		}
	}
	
	/// <summary>
	/// Determines whether this instance is active flush.
	/// </summary>
	/// <returns><c>true</c> if this instance is active flush; otherwise, <c>false</c>.</returns>
	public bool isActiveFlush()
	{
		return flushStatus == FlushStatus.Active;
	}
	
	/// <summary>
	/// Clears the anime.
	/// </summary>
	public void clearAnime()
	{
		if(animeFlush != null)
		{
			MapAnimeManager.deleteMapAnimeObject(animeFlush);
			animeFlush = null;
		}

		syncSprLight = null;
		
		flushStatus = FlushStatus.None;
		
		if(sprLight != null)
		{
			sprLight.alpha = 0;
			sprLight.gameObject.SetActive(false);
		}
	}
}
