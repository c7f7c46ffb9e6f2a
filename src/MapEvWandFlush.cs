/*
 * Shows a wand light on a character through a single instance that is created lazily. Instance and
 * createInstance() load the prefab when none exists, and Awake destroys any second copy. flush()
 * and flush_reverse() attach the light to the given character, move it forward in sorting and fill
 * animeList with scale steps. Either call is ignored while animeList is set. Update() turns the
 * background light and calls clearAnime() once all animations end, which makes isFlush() false and
 * allows the next flush.
 */
using UnityEngine;

/// <summary>
/// 魔法陣ボーナス演出 ワンドフラッシュ
/// </summary>
public class MapEvWandFlush : MonoBehaviour {
	public const uint SCALE_UP_1 = 300;
	public const uint SCALE_DOWN_1 = 300;
	public const uint SCALE_UP_2 = 800;

	const float wandOffsetX = 20.0f;
	const float wandOffsetY = 228.0f;
	
	Transform gObjTrans;
	SpriteRenderer sprLight;
	[SerializeField] SpriteRenderer sprBgLight;
	public Transform charaTrans;			// ワンドフラッシュの基準とするキャラクタのTransform

	private MapAnimeList animeList;

	private static MapEvWandFlush instance = null;
	public static MapEvWandFlush Instance {
		// Reading Instance loads the prefab if no instance exists, so it returns null only when
		// loading fails.
		get { return createInstance(); }
	}
	
	public static MapEvWandFlush createInstance()
	{
		if(instance == null)
		{
			GameObject prefab = MapResPath.instance.loadPrefab("MapEvWandLight", MapResPath.PrefabKind.EffectBonus);
			if(prefab == null) return null;

			instance = prefab.GetComponent<MapEvWandFlush>();
		}
		
		return instance;
	}

	public static void deleteInstance()
	{
		if(instance == null)
		{
			return;
		}

		GameObject.Destroy(instance.gameObject);
		instance = null;
	}

	/** Awake */
	void Awake()
	{
		// Keeps the first instance and destroys any later copy before it caches components.
		if (instance == null) {
			instance = this;
		}
		if (instance != this) {
			GameObject.Destroy(gameObject);
			return;
		}
		gObjTrans = gameObject.transform;
		sprLight = gameObject.GetComponent<SpriteRenderer>();
		// The light stays hidden until flush() or flush_reverse() activates it.
		gameObject.SetActive(false);
	}
	
	/** OnDestroy */
	void OnDestroy()
	{
		clearAnime();
		if (instance == this) {
			instance = null;
		}
	}

	/** Start */
	void Start()
	{
	}

	/** Update */
	void Update()
	{
		if (animeList == null) {
			return;
		}
		// 背景の光
		if (sprBgLight && sprBgLight.gameObject.activeSelf) {
			Vector3 r = sprBgLight.gameObject.transform.localEulerAngles;
			// Turns the background light by 90 degrees per second of frame time and resets z to 0
			// once it reaches -360.
			r.z -= 90.0f * Time.deltaTime;
			if (r.z <= -360.0f) {
				r.z = 0.0f;
			}
			sprBgLight.gameObject.transform.localEulerAngles = r;
		}

		if (animeList.isPlay()) {
			return;
		}

		clearAnime();
	}

	/// <summary>
	/// Flush the specified _charaTrans, delay and fShort.
	/// </summary>
	/// <param name="_charaTrans">Characara trans.</param>
	/// <param name="delay">Delay.</param>
	/// <param name="fShort">If set to <c>true</c> f short.</param>
	public void flush(Transform _charaTrans, uint delay = 0, bool fShort = false)
	{
		if (animeList != null) {
			return;
		}
		animeList = new MapAnimeList();
		MyUtils.setRelationShip(_charaTrans, gObjTrans, true);
		sprLight.sortingLayerName = "UIFadeForward";
		sprLight.sortingOrder = 6000;
		if (sprBgLight != null) {
			// The background light goes in the same layer, one order below the wand light, so it
			// is drawn behind it.
			sprBgLight.sortingLayerName = sprLight.sortingLayerName;
			sprBgLight.sortingOrder = sprLight.sortingOrder - 1;
		}

		gameObject.SetActive(true);

		int fReturnCount = 3;

		MapAnimeScalePath animeScalePath = null;
		if (sprLight != null) {
			Color c = sprLight.color;
			c.a = 0.5f;
			sprLight.color = c;
		}
		float scl = 5.0f;
		float scl_min = -scl;
		float delta_add = wandOffsetX;
		
		// ステップ0
		animeScalePath = MapAnimeManager.createMapAnimeObject<MapAnimeScalePath>(gameObject, false);
		if(animeScalePath != null)
		{
			animeScalePath.setStartScale(0);
			// ステップ1-2(加算発光)
			// キャンバス効果をさせるため、上下にバウンドさせる
			for(int i = 0; i < fReturnCount; ++i)
			{
				// Three up/down pairs of +5 then -5, each step 300 long, take 3 × 600 = 1800
				// before the final step.
				animeScalePath.addAnimeInfo(new Vector3(scl, scl, scl), 0, SCALE_UP_1);
				animeScalePath.addAnimeInfo(new Vector3(scl_min, scl_min, scl_min), 0, SCALE_DOWN_1);
			}
			
			// ステップ2-2(広がりながら消滅)
			if (!fShort) {
				// This step is skipped when fShort is set, so a short flush ends right after the
				// bounces.
				animeScalePath.addAnimeInfo(new Vector3(delta_add, delta_add, delta_add), 0, SCALE_UP_2);
			}
			animeScalePath.play((short)1, delay);
			animeList.Add(animeScalePath);
			// アニメーション終了タイミング
			delay += (SCALE_UP_1 + SCALE_DOWN_1) * (uint)fReturnCount;
		}
		if (!fShort) {
			if (sprBgLight != null) {
				sprBgLight.gameObject.SetActive(true);
				MapAnimeColor animeBgColor = MapAnimeManager.createMapAnimeObject<MapAnimeColor>(sprBgLight.gameObject, false);
				if(animeBgColor != null)
				{
					// With delay 0 this starts at 1800, when the bounces end. It raises the
					// background alpha from 0 to 0.5 with a duration of 0 while the final 800 step
					// is still running.
					animeBgColor.setAnimeInfo(new Color(-1.0f, -1.0f, -1.0f, 0.0f), new Color(-1.0f, -1.0f, -1.0f, 0.5f), 0, true);
					animeBgColor.play((short)1, delay);
					animeList.Add(animeBgColor);
				}
			}
		}
		else if (sprBgLight != null) {
			// A short flush keeps the background light hidden.
			sprBgLight.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Flush the specified _charaTrans, delay and fShort.
	/// </summary>
	/// <param name="_charaTrans">Characara trans.</param>
	/// <param name="delay">Delay.</param>
	/// <param name="fShort">If set to <c>true</c> f short.</param>
	public void flush_reverse(Transform _charaTrans, uint delay = 0, bool fShort = false)
	{
		if (animeList != null) {
			return;
		}
		animeList = new MapAnimeList();
		MyUtils.setRelationShip(_charaTrans, gObjTrans, true);
		sprLight.sortingLayerName = "UIFadeForward";
		sprLight.sortingOrder = 6000;
		if (sprBgLight != null) {
			sprBgLight.sortingLayerName = sprLight.sortingLayerName;
			sprBgLight.sortingOrder = sprLight.sortingOrder - 1;
		}
		
		gameObject.SetActive(true);
		
		int fReturnCount = 1;
		
		MapAnimeScalePath animeScalePath = null;
		if (sprLight != null) {
			Color c = sprLight.color;
			c.a = 0.5f;
			sprLight.color = c;
		}
		float scl = 5.0f;
		float scl_min = -scl;
		float delta_add = wandOffsetX;

		// ブラーは動かさない
		if (sprBgLight != null) {
			sprBgLight.gameObject.SetActive(false);
		}
		
		// 逆再生してほしいのでスケールでアニメーションをはじめる
		animeScalePath = MapAnimeManager.createMapAnimeObject<MapAnimeScalePath>(gameObject, false);
		
		if(animeScalePath != null)
		{
			// Starts at delta_add (20), and the steps that follow are -15, -5, +5 and -5, so the
			// start and the steps sum to 0. Each step lasts 300, giving 1200 in total.
			animeScalePath.setStartScale(delta_add);
			animeScalePath.addAnimeInfo(new Vector3(-15, -15, -15), 0, SCALE_UP_1);
			// ステップ0
			// ステップ1-2(加算発光)
			// キャンバス効果をさせるため、上下にバウンドさせる
			for(int i = 0; i < fReturnCount; ++i)
			{
				animeScalePath.addAnimeInfo(new Vector3(scl_min, scl_min, scl_min), 0, SCALE_UP_1);
				animeScalePath.addAnimeInfo(new Vector3(scl, scl, scl), 0, SCALE_DOWN_1);
			}
			
			// ステップ2-2(広がりながら消滅)
			animeScalePath.addAnimeInfo(new Vector3(scl_min, scl_min, scl_min), 0, SCALE_UP_1);
			animeScalePath.play((short)1, delay);
			animeList.Add(animeScalePath);
			// アニメーション終了タイミング
			delay += (SCALE_UP_1 + SCALE_DOWN_1) * (uint)fReturnCount;
		}
	}

	/// <summary>
	/// Determines whether this instance is flush.
	/// </summary>
	/// <returns><c>true</c> if this instance is flush; otherwise, <c>false</c>.</returns>
	public bool isFlush()
	{
		// True from a flush call until Update() or clearAnime() drops the list.
		return animeList != null;
	}

	/// <summary>
	/// Clears the anime.
	/// </summary>
	public void clearAnime()
	{
		if(animeList == null)
		{
			return;
		}
		// Clears the animations but leaves the object's active state and parent unchanged.
		animeList.clear();
		animeList = null;
	}
}
