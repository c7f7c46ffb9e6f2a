/*
 * Shows the roulette result as a number sprite that pops up above a screen point, flies toward the
 * target transform and then vanishes, with a shine particle attached to it. The manager calls
 * setTarget first and then startAppear. startAppear picks the sprite, places the object and queues
 * timed animations, and returns them so the caller can poll whether they are still playing.
 * startShortAppear instead leaves the object active but scaled to zero and fully transparent.
 * startDisAppear just deactivates it, and Awake keeps the object hidden until one of these is
 * called.
 */
using System;
using UnityEngine;

[Serializable]
public class MapEffOnRouletteRemainValue : MonoBehaviour
{
	private const uint APPEAR_SCALE_IN_TIME = 300u;

	private const uint APPEAR_SCALE_OUT_TIME = 100u;

	private const uint MOVE_DELAY_TIME = 600u;

	private const uint MOVE_TIME = 200u;

	private const uint DISAPPEAR_SCALE_OUT_TIME = 0u;

	private const uint DISAPPEAR_FADE_OUT_TIME = 0u;

	public const uint ON_SKILL_C_PLAY_DELAY_TIME = 400u;

	/// <summary>
	/// Moment the number vanishes. The manager starts the player-side effect after this same delay,
	/// so one takes over as the other disappears.
	/// </summary>
	public const uint ON_PLAY_REMAIN_DELAY_TIME = 800u;

	private Transform targetTrans;

	private GameObject gObj;

	private Transform gObjTrans;

	private MapNumberSpriteTable spriteTable;

	[SerializeField]
	private SpriteRenderer valueSprite;

	private void Awake()
	{
		MapResPath.create();
		// Without a serialized sprite, gObj stays null and startAppear returns null without
		// showing anything.
		if (valueSprite != null)
		{
			this.gObj = valueSprite.gameObject;
			this.gObjTrans = this.gObj.transform;
		}
		this.setActive(false);
	}

	private void Update()
	{
	}

	private void LateUpdate()
	{
	}

	public void setTarget(Transform tTrans)
	{
		this.targetTrans = tTrans;
	}

	public void setActive(bool flag)
	{
		base.gameObject.SetActive(flag);
	}

	public MapAnimeBase[] startAppear(int value, Vector3 screenPoint, uint scDelay = 0u)
	{
		if (this.gObj == null)
		{
			return null;
		}
		// Slots are filled out of order. A slot stays null when its animation object cannot be
		// created, and callers still get the whole array.
		MapAnimeBase[] array = new MapAnimeBase[6];
		this.setActive(true);
		if (this.spriteTable == null)
		{
			this.spriteTable = MapNumberSpriteTable.createTable("RouletteBase", "RouletteValue00", MapResPath.ImageKind.Roulette);
		}
		this.valueSprite.sprite = this.spriteTable.getSprite(value);
		// Lifts the start point 64 pixels above the given screen point. The move offset below is
		// also measured from this lifted value.
		screenPoint.y += 64f;
		screenPoint.z = -1f;
		Vector3 worldPoint = UICamera.mainCamera.ScreenToWorldPoint(screenPoint);
		this.gObjTrans.position = worldPoint;
		MapColor mapColor = MapColor.attach(this.gObj, false);
		if (mapColor != null)
		{
			mapColor.setAlpha(1f, true);
			mapColor.forcedUpdate();
		}
		MapAnimeScalePath mapAnimeScalePath = MapAnimeManager.createMapAnimeObject<MapAnimeScalePath>(this.gObj, false);
		if (mapAnimeScalePath != null)
		{
			mapAnimeScalePath.setStartScale(0f);
			mapAnimeScalePath.addAnimeInfo(new Vector3(3.5f, 3.5f, 3.5f), 0u, APPEAR_SCALE_IN_TIME);
			mapAnimeScalePath.addAnimeInfo(new Vector3(-2.5f, -2.5f, -2.5f), 0u, APPEAR_SCALE_OUT_TIME);
			mapAnimeScalePath.play(1, 0u);
			array[0] = mapAnimeScalePath;
		}
		string prefabFilePath = MapResPath.instance.getPrefabFilePath("ParticleRemainShine", MapResPath.PrefabKind.Effect);
		MapEffectParticle mapEffectParticle = SingletonMonoBehaviour<MapEffectParticleManager>.Instance.createParticle(prefabFilePath, this.gObjTrans.localPosition, MapDefine.RenderLayer.MapEffect, 1f);
		if (mapEffectParticle != null)
		{
			mapEffectParticle.changeSortingLayer("UIFadeForward");
			MyUtils.setRelationShip(base.gameObject.transform, mapEffectParticle.gameObject.transform, true);
		}
		MapCamera camera = MapCameraManager.getInstance().getCamera(MapDefine.MapCameraId.MapMain);
		Vector3 vector = camera.camera.WorldToScreenPoint(this.targetTrans.position);
		vector.z = -1f;
		float pixelSizeAdjustment = UIRoot.GetPixelSizeAdjustment(UICamera.mainCamera.gameObject);
		// Screen-pixel distance to the target is scaled by 0.01 and the UI pixel adjustment, then
		// 1.5 is added upward. A target 200 pixels right of the lifted point with adjustment 1
		// gives an x of 2.
		Vector3 to = (vector - screenPoint) * 0.01f * pixelSizeAdjustment + new Vector3(0f, 1.5f, 0f);
		array[3] = MapAnimeManager.createMapAnimeObject<MapAnimeMove>(this.gObj, false);
		if (array[3] != null)
		{
			(array[3] as MapAnimeMove).setAnimeInfo(to, APPEAR_SCALE_IN_TIME);
			array[3].play(1, 0u);
		}
		// Starts when the first move ends, at APPEAR_SCALE_IN_TIME, and lasts as long as the scale
		// path's second step.
		array[5] = MapAnimeManager.createMapAnimeObject<MapAnimeMove>(this.gObj, false);
		if (array[5] != null)
		{
			(array[5] as MapAnimeMove).setAnimeInfo(new Vector3(0f, -1f, 0f), APPEAR_SCALE_OUT_TIME);
			array[5].play(1, APPEAR_SCALE_IN_TIME);
		}
		array[1] = MapAnimeManager.createMapAnimeObject<MapAnimeMove>(this.gObj, false);
		if (array[1] != null)
		{
			(array[1] as MapAnimeMove).setAnimeInfo(new Vector3(0f, -0.5f, 0f), MOVE_TIME);
			// scDelay shifts this move and the vanish steps together and leaves the appear steps
			// unchanged.
			array[1].play(1, MOVE_DELAY_TIME + scDelay);
		}
		array[2] = MapAnimeManager.createMapAnimeObject<MapAnimeScale>(this.gObj, false);
		if (array[2] != null)
		{
			(array[2] as MapAnimeScale).setAnimeInfo(new Vector3(-1f, -1f, -1f), DISAPPEAR_SCALE_OUT_TIME);
			// The zero-length scale and fade both fire at ON_PLAY_REMAIN_DELAY_TIME + scDelay, so
			// the number disappears at once.
			array[2].play(1, ON_PLAY_REMAIN_DELAY_TIME + scDelay);
		}
		array[4] = MapAnimeManager.createMapAnimeObject<MapAnimeColor>(this.gObj, false);
		if (array[4] != null)
		{
			(array[4] as MapAnimeColor).setAnimeInfo(new Color(-1f, -1f, -1f, 1f), new Color(-1f, -1f, -1f, 0f), DISAPPEAR_FADE_OUT_TIME, true);
			array[4].play(1, ON_PLAY_REMAIN_DELAY_TIME + scDelay);
		}
		return array;
	}

	public void startShortAppear()
	{
		this.setActive(true);
		this.gObjTrans.localScale = new Vector3(0f, 0f, 0f);
		MapColor mapColor = MapColor.attach(this.gObj, true);
		if (mapColor != null)
		{
			mapColor.setAlpha(0f, true);
			mapColor.forcedUpdate();
		}
		MapColor.detach(mapColor);
	}

	public MapAnimeBase[] startDisAppear()
	{
		// Returns null, so the manager adds nothing to its play list for the roulette side.
		this.setActive(false);
		return null;
	}
}
