/*
 * Shows the boss-encounter effect on the map through a single shared instance. createIntstance
 * loads the prefab, picks the boss silhouette, starts a screen fade and parents the effect under
 * the fade manager. On the first Update, playEffectAnimation starts every child MapEffBtlBase and
 * queues timed animations for the silhouette, stage sprite, stick sprite and moveObj, plus a
 * callback that starts a second fade. All timings are step counts multiplied by 90. isPlaying
 * stays true while the queued animations or child effects run, and deleteInstance destroys the
 * object.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapEvBossBattle : MapEvEffect {

	/// <summary>
	/// Filled in Awake with every MapEffBtlBase on this object and its children. Each is started
	/// once in playEffectAnimation and polled by isPlaying.
	/// </summary>
	private MapEffBtlBase[] effects;

	[SerializeField]
	private UI2DSprite sprSilhouette;
	[SerializeField]
	protected ushort	SIL_FADE_DELAY_STEP;
	[SerializeField] protected ushort	FADE_DELAY_STEP = 29;
	[SerializeField] protected ushort	FADE_OUT_STEP = 6;
	[SerializeField] protected ushort	SIL_FADE_IN_STEP = 8;
	[SerializeField] protected ushort	STG_FADE_IN_DELAY_STEP = 12;
	[SerializeField] protected ushort	STG_FADE_OUT_DELAY_STEP = 29;
	[SerializeField] protected ushort	STG_FADE_STEP = 4;
	[SerializeField] protected ushort STICK_SLIDE_IN_DELAY_STEP = 17;
	[SerializeField] protected ushort STICK_SLIDE_IN_STEP = 3;
	[SerializeField] protected ushort STICK_FADE_OUT_DELAY_STEP = 33;
	[SerializeField] protected ushort MOVE_SLIDE_DELAY_STEP = 20;
	[SerializeField] protected ushort MOVE_SLIDE_STEP = 1;
	[SerializeField]
	private UI2DSprite	sprStage;
	[SerializeField]
	private UI2DSprite	sprStick;
	/// <summary>
	/// Distance the stick sprite is pushed off screen in Start and slid back in
	/// playEffectAnimation. It stays 0 when sprStick is unset.
	/// </summary>
	private float stickOffset;
	[SerializeField]
	private GameObject moveObj;
	
	public static MapEvBossBattle	instance{ get; private set; }

	/// <summary>
	/// When an instance already exists it is only moved, so a second call neither reloads the
	/// prefab nor restarts the fade. If the prefab fails to load, instance stays null and null is
	/// returned.
	/// </summary>
	public static MapEvBossBattle createIntstance(Vector3 position,int bossId){
		if (instance == null) {
			GameObject clone = MapResPath.instance.loadPrefab("Battle/MapEvBossBattle", MapResPath.PrefabKind.Effect);
			MapEvBossBattle c = null;
			if (clone != null) {
				clone.transform.localPosition = position;
				c = clone.GetComponent<MapEvBossBattle>();
				// Runs before Start and before the first Update, so the silhouette sprite is
				// chosen before playEffectAnimation checks sprSilhouette.nextSprite.
				c.setSilhouette(bossId);
				var manager = MapUIFadeManager.Instance;
				manager.fadeOut(0.72f, 0f, 0.75f, Color.black, MapUIFadeManager.FadeRenderLayer.Forward);
				MyUtils.setRelationShip(manager.gameObject.transform, clone.transform, true);
			}
			instance = c;
		} else {
			instance.gameObject.transform.localPosition = position;
		}
		return instance;
	}

	/// <summary>
	/// Clears the static reference as well, so the next createIntstance loads a fresh prefab.
	/// </summary>
	public static void deleteInstance(){
		if (instance != null) {
			GameObject.Destroy(instance.gameObject);
			instance = null;
		}
	}

	public static MapEvBossBattle getInstance(){
		return instance;
	}

	void Awake(){
		effects = gameObject.GetComponentsInChildren<MapEffBtlBase> ();
	}

	protected override void Start () {
		base.Start();
		if (sprStick != null) {
			Vector2 mapScreenSize = MapUIViewPoint.getUIScreenSize();
			// Half the UI screen width plus half the stick width. For example, a 1136-wide screen
			// and a 200-wide stick give 668, and the stick is moved that far left and up.
			stickOffset = (mapScreenSize.x + sprStick.width) * 0.5f;
			var position = sprStick.gameObject.transform.localPosition;
			position.x -= stickOffset;
			position.y += stickOffset;
			sprStick.gameObject.transform.localPosition = position;
		}
		if (sprSilhouette != null) {
			// Silhouette and stage start hidden. Only the color animations queued in
			// playEffectAnimation raise their alpha.
			sprSilhouette.alpha = 0f;
		}
		if (sprStage != null) {
			sprStage.alpha = 0f;
		}
	}

	protected override void OnDestroy(){
		effects = null;
		base.OnDestroy();
	}

	void Update () {
		// Called every frame, but only the first call does any work because of the effectPlayList
		// check.
		playEffectAnimation (false);
	}

	public override void playEffectAnimation(bool fNegative = false) {
		// effectPlayList is created by base.playEffectAnimation, so this guard makes the whole
		// setup run only once.
		if (effectPlayList != null) {
			return;
		}
		base.playEffectAnimation (fNegative);

		if (effects != null) {
			foreach (MapEffBtlBase eff in effects) {
				if (eff == null) {
					continue;
				}
				eff.play ();
			}
		}
		MapAnimeCallBack macb = MapAnimeManager.createMapAnimeObject<MapAnimeCallBack> (gameObject);
		if (macb != null) {
			// OnFadeOut is invoked by name after FADE_DELAY_STEP steps, which is 29 × 90 = 2610
			// with the default.
			macb.setAnimeInfo ("OnFadeOut", FADE_DELAY_STEP * 90u);
			macb.play (1);
			effectPlayList.Add (macb);
		}
		MapAnimeColor mac = null;
		MapAnimeColorPath macp = null;

		{
			// Only alpha differs between the two colors: 0 for clear and 1 for shown.
			Color colorClear = new Color (-1f, -1f, -1f, 0f);
			Color colorExecute = new Color (-1f, -1f, -1f, 1f);

			// Skipped when setSilhouette found no image, so without a boss image the silhouette
			// stays at the alpha 0 set in Start.
			if (sprSilhouette != null && sprSilhouette.nextSprite != null) {
				mac = MapAnimeManager.createMapAnimeObject<MapAnimeColor> (sprSilhouette.gameObject);
				if (mac != null) {
					mac.setAnimeInfo (colorClear, colorExecute, SIL_FADE_IN_STEP * 90u, true);
					mac.play (1, SIL_FADE_DELAY_STEP * 90u);
					effectPlayList.Add (mac);
				}
			}
			if (sprStage != null) {
				macp = MapAnimeManager.createMapAnimeObject<MapAnimeColorPath> (sprStage.gameObject, true);
				if (macp != null) {
					macp.setStartColor (colorClear);
					macp.addAnimeInfo (colorClear, colorExecute, 0, STG_FADE_STEP * 90u, true);
					// The fade-out delay is counted from the end of the fade-in. With the
					// defaults, (29 − (12 + 4)) × 90 = 1170, so fading out begins at step 29. The
					// difference is computed as int and cast to uint, so STG_FADE_OUT_DELAY_STEP
					// must be at least STG_FADE_IN_DELAY_STEP + STG_FADE_STEP.
					macp.addAnimeInfo (colorExecute, colorClear, (uint)((STG_FADE_OUT_DELAY_STEP - (STG_FADE_IN_DELAY_STEP + STG_FADE_STEP)) * 90), STG_FADE_STEP * 90u, true);
					macp.play (1, STG_FADE_IN_DELAY_STEP * 90u);
					effectPlayList.Add (macp);
				}
				sprStage = null;
			}
			if (sprStick != null) {
				mac = MapAnimeManager.createMapAnimeObject<MapAnimeColor> (sprStick.gameObject, true);
				if (mac != null) {
					// Zero duration, so the stick switches from shown to clear at once at step 33
					// instead of fading.
					mac.setAnimeInfo (colorExecute, colorClear, 0, true);
					mac.play (1, STICK_FADE_OUT_DELAY_STEP * 90u);
					effectPlayList.Add (mac);
				}
				MapAnimeMoveAppear mama = MapAnimeManager.createMapAnimeObject<MapAnimeMoveAppear> (sprStick.gameObject);
				if (mama != null) {
					// The vector (+stickOffset, −stickOffset) is the reverse of the offset applied
					// in Start.
					mama.setAnimeInfo (new Vector3 (stickOffset, -stickOffset, 0f), STICK_SLIDE_IN_STEP * 90u);
					mama.play (1, STICK_SLIDE_IN_DELAY_STEP * 90u);
					effectPlayList.Add (mama);
				}
				sprStick = null;
			}
		}

		if (moveObj != null) {
			const float BASE_POS = 24f;
			MapAnimeMove mam1 = MapAnimeManager.createMapAnimeObject<MapAnimeMove>(moveObj);
			if (mam1 != null) {
				// Two opposite 24-unit moves. The first runs at step 20 and the second at step 22
				// (20 + 1 + 1), with the two vectors summing to zero.
				mam1.setAnimeInfo(new Vector3(BASE_POS, -BASE_POS, 0f), MOVE_SLIDE_STEP * 90u);
				mam1.play(1, MOVE_SLIDE_DELAY_STEP * 90u);
				effectPlayList.Add(mam1);
			}
			MapAnimeMove mam2 = MapAnimeManager.createMapAnimeObject<MapAnimeMove>(moveObj);
			if (mam2 != null) {
				mam2.setAnimeInfo(new Vector3(-BASE_POS, BASE_POS, 0f), MOVE_SLIDE_STEP * 90u);
				mam2.play(1, (uint)((MOVE_SLIDE_DELAY_STEP + MOVE_SLIDE_STEP + 1) * 90));
				effectPlayList.Add(mam2);
			}
		}
	}

	public override bool isPlaying() {
		// Returns false until playEffectAnimation has created effectPlayList.
		if (effects == null) {
			return false;
		}
		if (effectPlayList == null) {
			return false;
		}
		if (base.isPlaying()) {
			return true;
		}
		foreach (MapEffBtlBase eff in effects) {
			if (eff == null) {
				continue;
			}
			if (eff.isPlay ()) {
				return true;
			}
		}
		return false;
	}

	void OnFadeOut() {
		var manager = MapUIFadeManager.Instance;
		// FADE_OUT_STEP × 90 is scaled by 0.001 here, so the default 6 gives 0.54. The 0.75
		// matches the last value passed to fadeOut in createIntstance.
		manager.fadeOut( (FADE_OUT_STEP * 90) * 0.001f, 0.75f, 1f, MapUIFadeManager.FadeRenderLayer.Forward);
	}

	void setSilhouette(int bossId) {
		if (sprSilhouette == null) {
			return;
		}
		// Cleared first, so any early return leaves no silhouette to fade in.
		sprSilhouette.nextSprite = null;
		if (bossId <= 0) {
			return;
		}
		int cardId = 1;
		// During the tutorial's stage 0, a fixed card id is used instead of the enemy table.
		if (GlobalTutorial.IsTutorial && SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Stage == 0) {
			cardId = 217;
		} else {
			GameObject apiBroker = GameObject.Find("EnemyApiBroker");
			if (apiBroker == null) {
				return;
			}
			List<Sugoroku.Api.Db.Master.EnemyTableEntity> enemies = apiBroker.GetComponent<EnemyApiBroker>().EnemyList;
			if (enemies == null) {
				return;
			}
			// bossId is 1-based: boss 1 reads EnemyList[0].
			cardId = enemies[bossId - 1].CardId;
		}

		Texture2D texIcon = Sugoroku.Card.CardUtility.LoadCharacterImage(cardId);
		if (texIcon != null) {
			sprSilhouette.width = texIcon.width;
			sprSilhouette.height = texIcon.height;
			// The sprite covers the whole texture with a bottom-left pivot, and the widget is
			// sized to match the texture.
			sprSilhouette.nextSprite = Sprite.Create(texIcon, new Rect(0, 0, texIcon.width, texIcon.height), new Vector2(0, 0), 100, 1, SpriteMeshType.FullRect);
		}
	}
}
