/*
 * Shows a got-item banner loaded from a prefab: createInstance stores the item id, amount and
 * blank flag, Start lays out the sprites and starts blur effects, and Update clears state once
 * they finish. With fBlank set, the item icon, the amount with spriteX and the get sprite appear
 * in sequence; otherwise only an enlarged get sprite shows. startDisAppear fades the object out,
 * and isPlayingAnime stays true until blurs and fades have been cleared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MapJpSlotAnimeGetItem : MonoBehaviour
{
	private const uint SLIDE_IN_TIME = 500;

	private const uint SLIDE_INT_DELAY = 200;

	private const uint FADE_OUT_TIME = 800;


	[SerializeField]
	private UI2DSprite spriteItem;

	[SerializeField]
	private MapJpSlotGetBlur blurItem;

	[SerializeField]
	private UI2DSprite spriteGet;

	[SerializeField]
	private MapJpSlotGetBlur blurGet;

	[SerializeField]
	private MapImageNumber2D evNumber;

	[SerializeField]
	private MapJpSlotGetBlur blurNumber;

	[SerializeField]
	private MyImageBase spriteX;


	[SerializeField]
	private MapReelData.IconType viewItemId;

	[SerializeField]
	private int viewItemValue;


	private bool fBlur;
	private bool fBlank;
	private List<MapAnimeBase> animeList = new List<MapAnimeBase>();


	/// <summary>
	/// Returns null when the prefab fails to load, and a missing component leaves the loaded object
	/// without these settings; Start reads them, so they must be set here.
	/// </summary>
	public static MapJpSlotAnimeGetItem createInstance(int value, MapReelData.IconType itemId, bool fBlank)
	{
		GameObject gObj = MapResPath.instance.loadPrefab("MapJPGetEffect", MapResPath.PrefabKind.Effect);
		if (gObj == null)
		{
			return null;
		}

		MapJpSlotAnimeGetItem instance = gObj.GetComponent<MapJpSlotAnimeGetItem>();
		if (instance != null)
		{
			instance.viewItemValue = value;
			instance.viewItemId = itemId;
			instance.fBlank = fBlank;
		}

		return instance;
	}

	private void Awake()
	{
		// Start uses these three sprites without null checks, so lacking any of them the object
		// destroys itself.
		if (this.spriteItem == null ||
		    this.spriteGet == null ||
		    this.evNumber == null)
		{
			GameObject.Destroy(this.gameObject);
			return;
		}
	}

	private void Start()
	{
		Sprite[] resImages = MapResPath.instance.loadSprites("ItemSlot", MapResPath.ImageKind.Slot);
		if (resImages != null)
		{
			// The sprite is looked up by the numeric value of the item id, so IconType 5 searches
			// for a sprite named 5.
			this.spriteItem.nextSprite = MyUtils.searchSprite(resImages, ((int)this.viewItemId).ToString());
			resImages = null;
		}

		Vector2 viewSize = MapUIViewPoint.getUIScreenSize();

		if (this.fBlank)
		{
			this.evNumber.initialize(null, 0, this.viewItemValue);
			if (this.evNumber.textSprite != null)
			{
				this.evNumber.textSprite.setViewOffsetX(-50);
			}
			this.evNumber.setPosition(0f, 0f, GraphicsDefine.Anchor.Center);
			this.evNumber.setValue(this.viewItemValue);
			
			if (this.spriteX != null)
			{
				// spriteX sits left of the number by half the number width plus 0.4 of its own
				// width, then is parented to the number's text sprite.
				this.spriteX.setLocalPosition(-((this.evNumber.getWidth() + this.spriteX.getWidth() * 0.8f) * 0.5f), 0f, GraphicsDefine.Anchor.None);
				MyUtils.setRelationShip(this.evNumber.textSprite.gObjTrans, this.spriteX.gameObject.transform, true);
			}

			Vector3 pos = this.spriteItem.transform.localPosition;
			// The item icon goes left of the number, is clamped to the left screen edge, then
			// pushed 28 inward; with a 720 wide view, number 200 and icon 300, -400 clamps to -360
			// and ends at -332.
			pos.x = -(this.evNumber.getWidth() * 0.5f + this.spriteItem.width);
			if (pos.x < -(viewSize.x * 0.5f))
			{
				pos.x = -(viewSize.x * 0.5f);
			}
			pos.x += 28f;
			this.spriteItem.transform.localPosition = pos;
			this.spriteItem.pivot = UIWidget.Pivot.Center;

			pos = this.spriteGet.transform.localPosition;
			pos.x = this.evNumber.getWidth() * 0.5f + this.spriteGet.width;
			if (pos.x > viewSize.x * 0.5f)
			{
				pos.x = viewSize.x * 0.5f;
			}
			pos.x -= 28f;
			this.spriteGet.transform.localPosition = pos;
			this.spriteGet.pivot = UIWidget.Pivot.Center;
		}
		else
		{
			// Without fBlank only the get sprite stays, grown by 1.2 and rounded up, so a width of
			// 101 becomes 122.
			this.evNumber.setActive(false);
			if (this.spriteX != null)
			{
				this.spriteX.gameObject.SetActive(false);
			}
			this.spriteItem.gameObject.SetActive(false);

			this.spriteGet.width = Mathf.CeilToInt(this.spriteGet.width * 1.2f);
			this.spriteGet.height = Mathf.CeilToInt(this.spriteGet.height * 1.2f);

			Vector3 pos = this.spriteGet.transform.localPosition;
			// Here x is the full width rather than half, clamped and pulled in as in the other
			// branch.
			pos.x = this.spriteGet.width;
			if (pos.x > viewSize.x * 0.5f)
			{
				pos.x = viewSize.x * 0.5f;
			}
			pos.x -= 28f;
			this.spriteGet.transform.localPosition = pos;
			this.spriteGet.pivot = UIWidget.Pivot.Center;
		}

		this.startAppear();
	}

	private void OnDestroy()
	{
		this.clearAnime();
		this.animeList = null;
	}

	private void Update()
	{
		// While any blur is running nothing else is checked; once all have stopped, clearAnime
		// resets fBlur and empties the list.
		if (this.fBlur)
		{
			if (this.blurItem != null &&
			    this.blurItem.isPlaying())
			{
				return;
			}
			if (this.blurNumber != null &&
			    this.blurNumber.isPlaying())
			{
				return;
			}
			if (this.blurGet != null &&
			    this.blurGet.isPlaying())
			{
				return;
			}

			this.clearAnime();
		}

		if (this.animeList == null)
		{
			return;
		}
		if (this.animeList.Count <= 0)
		{
			return;
		}

		// Null entries are skipped; any running animation keeps the list, and once all have
		// stopped it is cleared.
		foreach (MapAnimeBase anime in this.animeList)
		{
			if (anime == null)
			{
			}
			else if (anime.isPlay())
			{
				return;
			}
		}

		this.clearAnime();
	}

	public void startAppear()
	{
		this.clearAnime();

		// Without fBlank only the get blur plays, after 200; with it, item starts at 0, number at
		// 400 and get at 800, reusing the fade time as a delay.
		uint animeDelay = SLIDE_INT_DELAY;

		if (fBlank)
		{
			if (this.blurItem != null)
			{
				this.blurItem.play(0u);
			}
			if (this.blurNumber != null)
			{
				this.blurNumber.play(400u);
			}

			animeDelay = FADE_OUT_TIME;
		}

		if (this.blurGet != null)
		{
			this.blurGet.play(animeDelay);
		}
		this.fBlur = true;

	}

	public void startDisAppear()
	{
		this.clearAnime();

		MapAnimeColor animeCol = MapAnimeManager.createMapAnimeObject<MapAnimeColor>(this.gameObject, true);
		if (animeCol != null)
		{
			// Alpha goes from 1 to 0 over FADE_OUT_TIME; Update empties the list once it stops.
			animeCol.setAnimeInfo(new Color(-1f, -1f, -1f, 1f), new Color(-1f, -1f, -1f, 0f), FADE_OUT_TIME, true);
			animeCol.play(1, 0);
			this.animeList.Add(animeCol);
		}
	}

	/// <summary>
	/// Deletes every non-null animation through the manager and stops all three blurs, so each
	/// start method begins with nothing running.
	/// </summary>
	public void clearAnime()
	{
		if (this.animeList != null &&
		    this.animeList.Count > 0)
		{
			foreach (MapAnimeBase anime in this.animeList)
			{
				if (anime == null)
				{
					continue;
				}

                MapAnimeManager.deleteMapAnimeObject(anime);
			}
			this.animeList.Clear();
		}

		if (this.blurItem != null)
		{
			this.blurItem.stop();
		}
		if (this.blurNumber != null)
		{
			this.blurNumber.stop();
		}
		if (this.blurGet != null)
		{
			this.blurGet.stop();
		}
		this.fBlur = false;
	}

	/// <summary>
	/// A non-empty list counts as playing even after its animations end, until Update clears it.
	/// </summary>
	public bool isPlayingAnime()
	{
		if (this.fBlur)
		{
			return true;
		}

		if (this.animeList == null)
		{
			return false;
		}
		if (this.animeList.Count <= 0)
		{
			return false;
		}

		return true;
	}
}
