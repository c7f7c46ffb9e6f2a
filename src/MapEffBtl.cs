/*
 * Defines map battle effects that share one contract. play() starts the effect and isPlay()
 * reports whether it is still running. Timings are given in "steps" and multiplied by
 * TIME_LINE_BASE_TIME before they are passed to the MapAnime* objects. Each subclass activates its
 * GameObject in play(). The two magic circles watch their MapAnimeList in Update and deactivate
 * once it stops playing. The fire effect instead uses a delayed callback and a coroutine that
 * clears its own fPlay flag.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

using UnityEngine;

public class MapEffBtlBase : MonoBehaviour
{
	/// <summary>
	/// Multiplier that turns each *_STEP field into the timeline values handed to the anime
	/// objects. For example, 6 steps become 540.
	/// </summary>
	public const uint TIME_LINE_BASE_TIME = 90u;

	protected virtual void Start()
	{
		// Every effect starts hidden and becomes visible only through play().
		base.gameObject.SetActive(false);
	}

	public virtual void play()
	{
	}

	public virtual bool isPlay()
	{
		return false;
	}
}
[Serializable]
public class MapEffBtlBossMagicCircle : MapEffBtlBase
{
	[SerializeField]
	private int FADE_OUT_DELAY_STEP;

	[SerializeField]
	private int START_DELAY_STEP = 6;

	[SerializeField]
	private int FADE_IN_STEP = 6;

	[SerializeField]
	private int FADE_OUT_STEP = 4;

	[SerializeField]
	private int END_DELAY_STEP = 13;

	[SerializeField]
	private int END_FADE_OUT_STEP = 4;

	private MapAnimeList animeList = new MapAnimeList();

	private void OnDestroy()
	{
		if (animeList != null)
		{
			animeList.clear();
			animeList = null;
		}
	}

	private void Update()
	{
		if (!isPlay())
		{
			base.gameObject.SetActive(false);
		}
	}

	public override void play()
	{
		base.gameObject.SetActive(true);
		MapAnimeColorPath mapAnimeColorPath = null;
		// The three colours differ only in alpha: 0, 0.5 and 1.
		Color color = new Color(-1f, -1f, -1f, 0f);
		Color color2 = new Color(-1f, -1f, -1f, 0.5f);
		Color color3 = new Color(-1f, -1f, -1f, 1f);
		mapAnimeColorPath = MapAnimeManager.createMapAnimeObject<MapAnimeColorPath>(base.gameObject, false);
		if (mapAnimeColorPath != null)
		{
			mapAnimeColorPath.setStartColor(color);
			// This builds three segments: fade to full alpha over FADE_IN_STEP (540), dim to half
			// over FADE_OUT_STEP (360), then fade out over END_FADE_OUT_STEP (360). The second and
			// third use FADE_OUT_DELAY_STEP (0 by default) and END_DELAY_STEP (1170) as their
			// delay values.
			mapAnimeColorPath.addAnimeInfo(color, color3, 0u, (uint)((long)this.FADE_IN_STEP * TIME_LINE_BASE_TIME), true);
			mapAnimeColorPath.addAnimeInfo(color3, color2, (uint)((long)this.FADE_OUT_DELAY_STEP * TIME_LINE_BASE_TIME), (uint)((long)this.FADE_OUT_STEP * TIME_LINE_BASE_TIME), true);
			mapAnimeColorPath.addAnimeInfo(color2, color, (uint)((long)this.END_DELAY_STEP * TIME_LINE_BASE_TIME), (uint)((long)this.END_FADE_OUT_STEP * TIME_LINE_BASE_TIME), true);
			// Runs the path once, starting after START_DELAY_STEP × 90 = 540.
			mapAnimeColorPath.play(1, (uint)((long)this.START_DELAY_STEP * TIME_LINE_BASE_TIME));
			this.animeList.Add(mapAnimeColorPath);
		}
	}

	public override bool isPlay()
	{
		return this.animeList != null && this.animeList.isPlay();
	}
}
public class MapEffBtlFire : MapEffBtlBase
{
	private ParticleEmitter[] emitters;

	private MapAnimeCallBack cbAnime;

	[SerializeField]
	private int FIRE_DELAY_STEP = 21;

	[SerializeField]
	private int FIRE_STEP = 6;

	private bool fPlay;

	/// <summary>
	/// Silences every emitter so nothing shows before the callback fires. fPlay starts true, so
	/// isPlay reports running from the moment the object wakes.
	/// </summary>
	private void Awake()
	{
		this.emitters = base.gameObject.GetComponentsInChildren<ParticleEmitter>();
		if (this.emitters != null)
		{
			ParticleEmitter[] array = this.emitters;
			for (int i = 0; i < array.Length; i++)
			{
				ParticleEmitter particleEmitter = array[i];
				if (!(particleEmitter == null))
				{
					particleEmitter.renderer.sortingLayerName = "Perticle";
					particleEmitter.emit = false;
				}
			}
		}
		this.cbAnime = null;
		this.fPlay = true;
	}

	private void OnDestroy()
	{
		if (this.cbAnime != null)
		{
			MapAnimeManager.deleteMapAnimeObject(this.cbAnime);
			this.cbAnime = null;
		}
	}

	/// <summary>
	/// After a 0.5 s wait, hides the object and clears fPlay. This is the only place isPlay becomes
	/// false.
	/// </summary>
	private IEnumerator SelfDestroy()
	{
		yield return new WaitForSeconds(0.5f);
		base.gameObject.SetActive(false);
		this.fPlay = false;
	}

	private void OnFirePlay()
	{
		if (this.emitters != null)
		{
			ParticleEmitter[] array = this.emitters;
			for (int i = 0; i < array.Length; i++)
			{
				ParticleEmitter particleEmitter = array[i];
				if (!(particleEmitter == null))
				{
					particleEmitter.emit = true;
				}
			}
		}
		base.StartCoroutine(this.SelfDestroy());
	}

	public override void play()
	{
		// The cbAnime guard lets only the first call schedule the callback.
		if (this.cbAnime != null)
		{
			return;
		}
		base.gameObject.SetActive(true);
		this.cbAnime = MapAnimeManager.createMapAnimeObject<MapAnimeCallBack>(base.gameObject, false);
		if (this.cbAnime != null)
		{
			// OnFirePlay is called by name after FIRE_DELAY_STEP × 90 = 1890.
			this.cbAnime.setAnimeInfo("OnFirePlay", (uint)((long)this.FIRE_DELAY_STEP * TIME_LINE_BASE_TIME));
			this.cbAnime.play(1, 0u);
		}
	}

	public override bool isPlay()
	{
		return this.fPlay;
	}
}
[Serializable]
public class MapEffBtlMagicCircle : MapEffBtlBase
{
	private const uint OUT_ROT_SPEED = 8000u;

	private const uint IN_ROT_SPEED = 4000u;

	[SerializeField]
	private Transform mcRed;

	[SerializeField]
	private Transform mcOrange;

	[SerializeField]
	private float maxScaleRed = 1f;

	[SerializeField]
	private float maxScaleOrange = 1f;

	[SerializeField]
	private int START_DELAY_STEP = 12;

	[SerializeField]
	private int SCALE_UP_STEP = 4;

	[SerializeField]
	private int END_DELAY_STEP = 29;

	[SerializeField]
	private int FADE_OUT_STEP = 4;

	private MapAnimeList animeList = new MapAnimeList();

	private MapAnimeList loopAnimeList = new MapAnimeList();

	/// <summary>
	/// Both rings start at zero scale and grow in play().
	/// </summary>
	private void Awake()
	{
		if (this.mcRed != null)
		{
			this.mcRed.localScale = new Vector3(0f, 0f, 0f);
		}
		if (this.mcOrange != null)
		{
			this.mcOrange.localScale = new Vector3(0f, 0f, 0f);
		}
	}

	private void OnDestroy()
	{
		if (this.loopAnimeList != null)
		{
			this.loopAnimeList.clear();
			this.loopAnimeList = null;
		}
		if (this.animeList != null)
		{
			this.animeList.clear();
			this.animeList = null;
		}
	}

	private void Update()
	{
		// isPlay checks only animeList. The endless rotations in loopAnimeList are cleared here
		// once the fade and scale animations finish.
		if (!isPlay())
		{
			base.gameObject.SetActive(false);
			if (this.loopAnimeList != null)
			{
				this.loopAnimeList.clear();
			}
		}
	}

	public override void play()
	{
		base.gameObject.SetActive(true);
		MapAnimeColorPath mapAnimeColorPath = null;
		Color color = new Color(-1f, -1f, -1f, 0f);
		Color color2 = new Color(-1f, -1f, -1f, 0.5f);
		mapAnimeColorPath = MapAnimeManager.createMapAnimeObject<MapAnimeColorPath>(base.gameObject, false);
		if (mapAnimeColorPath != null)
		{
			mapAnimeColorPath.setStartColor(color);
			mapAnimeColorPath.addAnimeInfo(color, color2, 0u, (uint)((long)this.SCALE_UP_STEP * TIME_LINE_BASE_TIME), true);
			// The fade-out delay is END_DELAY_STEP minus the start delay and scale-up. With the
			// defaults that is (29 - 16) × 90 = 1170, so END_DELAY_STEP counts from the same
			// origin as START_DELAY_STEP.
			mapAnimeColorPath.addAnimeInfo(color2, color, (uint)((long)(this.END_DELAY_STEP - (this.START_DELAY_STEP + this.SCALE_UP_STEP)) * TIME_LINE_BASE_TIME), (uint)((long)this.FADE_OUT_STEP * TIME_LINE_BASE_TIME), true);
			mapAnimeColorPath.play(1, (uint)((long)this.START_DELAY_STEP * TIME_LINE_BASE_TIME));
			this.animeList.Add(mapAnimeColorPath);
		}
		uint num = (uint)((long)this.START_DELAY_STEP * TIME_LINE_BASE_TIME);
		uint num2 = (uint)((long)this.SCALE_UP_STEP * TIME_LINE_BASE_TIME);
		MapAnimeScale mapAnimeScale = null;
		if (this.mcRed != null)
		{
			mapAnimeScale = MapAnimeManager.createMapAnimeObject<MapAnimeScale>(this.mcRed.gameObject, false);
			if (mapAnimeScale != null)
			{
				mapAnimeScale.setAnimeInfo(new Vector3(this.maxScaleRed, this.maxScaleRed, this.maxScaleRed), num2);
				mapAnimeScale.play(1, num);
			}
			this.animeList.Add(mapAnimeScale);
		}
		if (this.mcOrange != null)
		{
			mapAnimeScale = MapAnimeManager.createMapAnimeObject<MapAnimeScale>(this.mcOrange.gameObject, false);
			if (mapAnimeScale != null)
			{
				mapAnimeScale.setAnimeInfo(new Vector3(this.maxScaleOrange, this.maxScaleOrange, this.maxScaleOrange), num2);
				mapAnimeScale.play(1, num);
			}
			this.animeList.Add(mapAnimeScale);
		}
		// The rotations begin only when the scale-up is done: 1080 + 360 = 1440 with the defaults.
		num += num2;
		MapAnimeRotate mapAnimeRotate = null;
		if (this.mcRed != null)
		{
			mapAnimeRotate = MapAnimeManager.createMapAnimeObject<MapAnimeRotate>(this.mcRed.gameObject, false);
			if (mapAnimeRotate != null)
			{
				mapAnimeRotate.setAnimeInfo(new Vector3(0f, 0f, 360f), OUT_ROT_SPEED);
				// A play count of -1 is used for the rotations, which are kept in loopAnimeList
				// rather than animeList. The outer ring uses OUT_ROT_SPEED 8000 and the inner ring
				// IN_ROT_SPEED 4000.
				mapAnimeRotate.play(-1, num);
			}
			this.loopAnimeList.Add(mapAnimeRotate);
		}
		if (this.mcOrange != null)
		{
			mapAnimeRotate = MapAnimeManager.createMapAnimeObject<MapAnimeRotate>(this.mcOrange.gameObject, false);
			if (mapAnimeRotate != null)
			{
				mapAnimeRotate.setAnimeInfo(new Vector3(0f, 0f, 360f), IN_ROT_SPEED);
				mapAnimeRotate.play(-1, num);
			}
			this.loopAnimeList.Add(mapAnimeRotate);
		}
	}

	public override bool isPlay()
	{
		return this.animeList != null && this.animeList.isPlay();
	}
}
