/*
 * Shows a hit effect over three reels. plays() loads one effect prefab per reel, copies that
 * reel's local position to it, parents it under parent, stores its component in the static hits
 * array and starts its animation with no delay. The static hType and imgBlur set by plays() are
 * read in each instance's Awake to choose the light and blur sprites. isPlays() is true while any
 * stored effect animates, and deleteEvent() destroys the effects and empties the slots.
 */
using System;
using UnityEngine;

/// <summary>
/// MapEventHit7.
/// </summary>
[Serializable]
public class MapEvBonusHit7 : MonoBehaviour
{
/// <summary>	
/// HitType
/// </summary>
	public enum HitType : byte
	{
		Red = 0,
		Blue,
		Orb,
	}

	/// <summary>
	/// 定数
	/// </summary>
	private const uint LIGHT_UP_TIME       = 200;
	private const uint LIGHT_DOWN_TIME     = 400;
	private const uint BLUR_DOWN_WAIT_TIME = 200;
	
	private static HitType hType;
	[SerializeField] UI2DSprite sprBlur7;
	[SerializeField] UISprite sprLight;

	/// <summary>
	/// There is one slot per reel, and plays() reads reels[0] to reels[2], so the reels array must
	/// hold at least three entries.
	/// </summary>
	private static MapEvBonusHit7[] hits = new MapEvBonusHit7[3];
	private static Sprite imgBlur = null;

	private MapAnimeList animeList = new MapAnimeList();

		public static void plays(Transform parent, MapReel[] reels, HitType _hType, Sprite spr7)
		{
			if(reels == null)
			{
				return;
			}
			
			// These are set before the prefabs load so that each new instance's Awake picks them
			// up.
			hType = _hType;
			imgBlur = spr7;
			MapResPath.create();
			
			for(int reel_ix = 0; reel_ix < 3; ++reel_ix)
			{
				GameObject prefab = MapResPath.instance.loadPrefab("MapEvBonusHit7", MapResPath.PrefabKind.EffectBonus);
				if(prefab != null)
				{
					prefab.transform.localPosition = reels[reel_ix].gameObject.transform.localPosition;
					
					hits[reel_ix] = prefab.GetComponent<MapEvBonusHit7>();

					if(reels[reel_ix] != null)
					{
						MyUtils.setRelationShip(parent, prefab.transform, true);
					}

					if(hits[reel_ix] != null)
					{
						hits[reel_ix].play(0);
					}
				}
			}
		}

	public static void deleteEvent()
	{
		if(hits == null)
		{
			return;
		}

		// Walks from the last reel to the first and nulls each slot, so a later isPlays() or
		// deleteEvent() skips it.
		for(int reel_ix = 2; reel_ix >= 0; --reel_ix)
		{
			if (hits[ reel_ix ] == null) continue;
			GameObject.Destroy(hits[ reel_ix ].gameObject);
			hits[ reel_ix ] = null;
		}
	}
	
	public static bool isPlays()
	{
		if(hits == null) return false;
		foreach (var h in hits) {
			if (h == null) continue;
			if (h.isPlay()) return true;
		}
		return false;
	}

	
	/** Awake */
	void Awake()
	{
		if (sprBlur7 != null && imgBlur != null) sprBlur7.nextSprite = imgBlur;
		if (sprLight != null) {
			// Red keeps the sprite name set on the prefab; only Blue and Orb replace it.
			if (hType == HitType.Blue) sprLight.spriteName = "blue_seven_light";
			if (hType == HitType.Orb) sprLight.spriteName = "MapMenuOrbLight";
		}
	}
	
	/** OnDestroy */
	void OnDestroy()
	{
		if(animeList != null)
		{
			animeList.clear();
			animeList = null;
		}
	}
	
	/** Start */
	void Start()
	{
	}

	/** Update */
	void Update()
	{
	}

	/// <summary>
	/// Play the specified delay.
	/// </summary>
	/// <param name="delay">Delay.</param>
	public void play(uint delay)
	{
		// play() needs both sprites and a live animeList; after OnDestroy the list is null and
		// play() returns at once.
		if(sprLight == null)
		{
			return;
		}

		if (sprBlur7 == null)
		{
			return;
		}

		if(animeList == null)
		{
			return;
		}

		// 光のスケールアニメ
		MapAnimeScale animeLightScale = MapAnimeManager.createMapAnimeObject<MapAnimeScale>(sprLight.gameObject, false);
		if(animeLightScale != null)
		{
			animeLightScale.setAnimeInfo(new Vector3(1.0f, 1.0f, 1.0f), LIGHT_UP_TIME);
			animeLightScale.play((short)1, delay);
			animeList.Add(animeLightScale);
		}

		// alpha0→1→0 200/400msec
		MapAnimeColorPath animeColorPathLightBlendIn = MapAnimeManager.createMapAnimeObject<MapAnimeColorPath>(sprLight.gameObject, false);
		if(animeColorPathLightBlendIn != null)
		{
			animeColorPathLightBlendIn.setStartColor(new Color(-1.0f, -1.0f, -1.0f, 0.0f));
			// The light's alpha rises over LIGHT_UP_TIME (200) and falls over LIGHT_DOWN_TIME
			// (400), so it shows for 600 after delay. Its scale animation covers only the first
			// 200.
			animeColorPathLightBlendIn.addAnimeInfo(0f, 1.0f, 0, LIGHT_UP_TIME);
			animeColorPathLightBlendIn.addAnimeInfo(1f, 0.0f, 0, LIGHT_DOWN_TIME);
			animeColorPathLightBlendIn.play((short)1, delay);
			animeList.Add(animeColorPathLightBlendIn);
		}

		// scale +0.5→-1.0 200/400msec
		MapAnimeScalePath animeLightScalePath = MapAnimeManager.createMapAnimeObject<MapAnimeScalePath>(sprBlur7.gameObject, false);
		if(animeLightScalePath != null)
		{
			animeLightScalePath.setStartScale(sprBlur7.gameObject.transform.localScale);
			animeLightScalePath.addAnimeInfo(new Vector3(0.5f, 0.5f, 0.5f), 0      , LIGHT_UP_TIME);
			animeLightScalePath.addAnimeInfo(new Vector3(-1.0f, -1.0f, -1.0f), 0      , LIGHT_DOWN_TIME);

			// The blur waits until the light has finished rising. With delay 0 it begins at 200,
			// and its two steps end at 200 + 200 + 400 = 800.
			animeLightScalePath.play((short)1, LIGHT_UP_TIME + delay);
			animeList.Add(animeLightScalePath);
		}

		MapAnimeColor animeLightColor = MapAnimeManager.createMapAnimeObject<MapAnimeColor>(sprBlur7.gameObject, false);
		if(animeLightColor != null)
		{
			// Starts together with the blur scale path and fades the blur sprite's alpha from 1 to
			// 0 over LIGHT_DOWN_TIME.
			animeLightColor.setAnimeInfo(new Color(-1.0f, -1.0f, -1.0f, 1.0f), new Color(-1.0f, -1.0f, -1.0f, 0.0f), LIGHT_DOWN_TIME, true);
			
			animeLightColor.play((short)1, LIGHT_UP_TIME + delay);
			animeList.Add(animeLightColor);
		}
	}

	/// <summary>
	/// Determines whether this instance is play.
	/// </summary>
	/// <returns><c>true</c> if this instance is play; otherwise, <c>false</c>.</returns>
	public bool isPlay()
	{
		if(animeList == null)
		{
			return false;
		}

		return animeList.isPlay();
	}
}
