/*
 * Plays a damage popup at a map position as a sequence of steps. createInstance loads the prefab
 * and stores the position, value and evasion flag, which Start passes through initialize to reset
 * every sprite. playEffectAnimation moves from Init to Appear, and Update advances one AnimeStep
 * whenever the evasion object is idle and base.isPlaying is false. A hit runs Appear, ShineTooth,
 * Bite, Number and NormalEnd, while an evasion goes from Appear to Evasion and EvasionEnd. Both
 * paths finish at End, where isPlaying turns false and Update stops advancing.
 */
using UnityEngine;

public class MapEvDamage : MapEvAnime {
	/// <summary>
	/// Order matters: updateAnimation advances by incrementing the step, so a hit walks these
	/// values in order. Evasion is reached only by the explicit jump from ShineTooth.
	/// </summary>
	public enum AnimeStep : int {
		Init = 0,
		Appear,
		ShineTooth,
		Bite,
		Number,
		NormalEnd,
		Evasion,
		EvasionEnd,
		End,
	}

	public bool fEvasion{
		get;
		private set;
	}

	[SerializeField] private MyUI2DSprite iconShine0;
	[SerializeField] private MyUI2DSprite iconShine1;

	[SerializeField] private GameObject boundObject;

	/// <summary>
	/// Created in initialize only when fEvasion is set. Update holds the sequence while it plays.
	/// </summary>
	protected MapEvEvasion evasionObject;

	[SerializeField] private GameObject labelHP;
	[SerializeField] private MapEvGetItemValue valueObject;

	/// <summary>
	/// Damage number handed to valueObject in the Bite step.
	/// </summary>
	private int viewValue;
	protected AnimeStep step;
	protected Vector3 initPosition = Vector3.zero;
	/// <summary>
	/// Main camera position saved before the Bite shake and restored in the Number step.
	/// </summary>
	protected Vector3 cameraPosition;

	protected const byte	SCALE_UP0_FRAME = 3;
	protected const byte	SCALE_DOWN_FRAME = 3;
	protected const byte	SCALE_UP1_FRAME = 3;
	protected const byte	EVASION_WAIT_FRAME = 4;
	protected const byte	SHINE_TOOTH_FRAME = 5;
	protected const byte	BITE_FRAME = 5;
	protected const byte	BITE_WAIT_FRAME = 1;
	protected const byte	BITE_OPEN_FRAME = 3;
	protected const byte	BITE_SHINE_FRAME = 7;
	protected const byte	STOP_VIEW_START_FRAME_INDEX = 10;
	protected const byte	STOP_VIEW_FRAME = 23;

	protected const float APPEAR_SCALE_MAX0 = 2.0f;
	protected const float APPEAR_SCALE_MAX1 = 2.5f;
	protected const float APPEAR_SCALE_MIN = 0.8f;
	protected const float BITE_DISTANCE = 100.0f;

	/// <summary>
	/// The fields are set before Start runs, so initialize sees the requested position, value and
	/// evasion flag.
	/// </summary>
	public static MapEvDamage createInstance(Vector3 position, int value, bool _fEvasion = false) {
		MapEvDamage instance = null;
		GameObject clone = MyUtils.loadResourcePrefab("MapEvDamage", "Prefab/Map/EventEffect");
		if (clone != null) {
			instance = clone.GetComponent<MapEvDamage>();
			if (instance != null) {
				instance.initPosition = position;
				instance.viewValue = value;
				instance.fEvasion = _fEvasion;
				instance.setIcon(MapAnimeDefine.EffectIconType.Damage);
			}
		}
		return instance;
	}

	protected override void Start () {
		base.Start();
		initialize();
	}

	void Update () {
		// isPlaying is false at Init, so nothing advances until playEffectAnimation moves the step
		// to Appear.
		if (isPlaying()) {
			if (evasionObject != null && evasionObject.isPlaying()) {
				return;
			}
			if (!base.isPlaying()) {
				updateAnimation();
			}
		}
	}

	public override void initialize() {
		base.initialize();
		// Returning to Init means isPlaying is false until playEffectAnimation is called again.
		step = AnimeStep.Init;
		gameObject.transform.localPosition = initPosition;
		if (boundObject != null) {
			boundObject.transform.localPosition = Vector3.zero;
		}
		if (iconObj != null) {
			iconObj.transform.localScale = Vector3.one;
		}
		if (iconOrg != null) {
			iconOrg.setLocalScale(1f);
			iconOrg.setColor(Color.gray);
		}
		if (iconBlur != null) {
			iconBlur.setLocalScale(1f);
			iconBlur.setAlpha(0.5f);
		}
		if (iconShine0 != null) {
			iconShine0.setLocalScale(1f);
			iconShine0.gameObject.SetActive(false);
		}
		if (iconShine1 != null) {
			iconShine1.setLocalScale(1f);
			iconShine1.gameObject.SetActive(false);
		}
		if (valueObject != null) {
			valueObject.clear();
			valueObject.setColor(Color.red);
			valueObject.gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
		}
		if (labelHP != null) {
			labelHP.SetActive(false);
		}
		if (evasionObject != null) {
			// Any earlier evasion object is destroyed first, so repeated initialize calls leave at
			// most one.
			GameObject.Destroy(evasionObject.gameObject);
			evasionObject = null;
		}
		if (fEvasion) {
			evasionObject =  MapEvEvasion.createInstance(iconOrg, depth, TIME_LINE_BASE);
		}
	}

	public override void playEffectAnimation(bool fNegative = false) {
		base.playEffectAnimation(fNegative);
		updateAnimation();
	}

	public void updateAnimation() {
		// The Number step is held until the value display stops, even after its own wait has
		// ended.
		if (step == AnimeStep.Number && valueObject.isPlaying()) {
			return;
		}
		++step;
		// With fEvasion, the tooth shine, bite and number are skipped, and Appear is followed
		// directly by Evasion.
		if (step == AnimeStep.ShineTooth && fEvasion) {
			step = AnimeStep.Evasion;
		}
		MapAnimeMove mam = null;
		MapAnimeScalePath masp = null;
		MapAnimeScale mas = null;
		MapAnimeColorPath macp = null;
		MapAnimeColor mac = null;
		MapAnimeWait maw = null;
		MapAnimeCallBack macb = null;

		uint timeBite = 0;

		// Each step starts from an empty animeList and queues only its own animations.
		animeList.clear();
		switch (step) {
		case AnimeStep.Appear:
		{
			// ふきだし
			if (iconOrg != null) {
				masp = MapAnimeManager.createMapAnimeObject<MapAnimeScalePath> (iconOrg.gameObject);
				if (masp != null) {
					// Starts flat on y. With scaleNrm = 1 − 0.8 = 0.2, the y values 0 + 2.0 − 1.2
					// + 0.2 come to 1.0, the scale initialize set.
					masp.setStartScale (new Vector3 (1f, 0f, 1f));
					float scaleBase = 1f;
					float scaleDown = -1.2f;
					float scaleNrm = 1f - APPEAR_SCALE_MIN;
					masp.addAnimeInfo (new Vector3 (scaleBase, APPEAR_SCALE_MAX0, scaleBase), 0, SCALE_UP0_FRAME * TIME_LINE_BASE);
					masp.addAnimeInfo (new Vector3 (scaleDown, scaleDown, scaleDown), 0, SCALE_DOWN_FRAME * TIME_LINE_BASE);
					masp.addAnimeInfo (new Vector3 (scaleNrm, scaleNrm, scaleNrm), 0, SCALE_UP1_FRAME * TIME_LINE_BASE);
					masp.play (1);
					animeList.Add (masp);
				}
			}

			// 影エフェクト
			if (iconBlur != null) {
				masp = MapAnimeManager.createMapAnimeObject<MapAnimeScalePath> (iconBlur.gameObject);
				if (masp != null) {
					// Same shape for the blur: x 1 + 1.5 − 1.7 + 0.2 and y 0 + 2.5 − 1.7 + 0.2
					// both come to 1.0.
					masp.setStartScale (new Vector3 (1f, 0f, 1f));
					float enlargeScale = 1.5f;
					float scaleDown = -1.7f;
					float scaleNrm = 1f - APPEAR_SCALE_MIN;
					masp.addAnimeInfo (new Vector3 (enlargeScale, APPEAR_SCALE_MAX1, enlargeScale), 0, SCALE_UP0_FRAME * TIME_LINE_BASE);
					masp.addAnimeInfo (new Vector3 (scaleDown, scaleDown, scaleDown), 0, SCALE_DOWN_FRAME * TIME_LINE_BASE);
					masp.addAnimeInfo (new Vector3 (scaleNrm, scaleNrm, scaleNrm), 0, SCALE_UP1_FRAME * TIME_LINE_BASE);
					masp.play (1);
					animeList.Add (masp);
				}
			}

			maw = MapAnimeManager.createMapAnimeObject<MapAnimeWait>(gameObject);
			if (maw != null) {
				maw.setAnimeInfo(EVASION_WAIT_FRAME * TIME_LINE_BASE);
				// The wait starts after the 3 + 3 + 3 scale frames and lasts EVASION_WAIT_FRAME
				// more, so the Appear step ends four frames after the pop settles.
				maw.play(1, (uint)((SCALE_UP0_FRAME + SCALE_DOWN_FRAME + SCALE_UP1_FRAME) * TIME_LINE_BASE));
				animeList.Add(maw);
			}
		}
			break;
		case AnimeStep.ShineTooth:
		{
			// 歯が光る
			if (iconShine0 != null) {
				iconShine0.gameObject.SetActive (true);
				macp = MapAnimeManager.createMapAnimeObject<MapAnimeColorPath> (iconShine0.gameObject);
				if (macp != null) {
					// Each half lasts 5 × 20 = 100: alpha rises to 1 and then falls back to 0.01.
					uint timeShine = SHINE_TOOTH_FRAME * 20;
					Color color = Color.white;
					color.a = 0f;
					macp.setStartColor(color);
					macp.addAnimeInfo (0.01f, 1f, 0, timeShine);
					macp.addAnimeInfo (1f, 0.01f, 0, timeShine);
					macp.play (1);
					animeList.Add (macp);
				}
			}
		}
			break;
		case AnimeStep.Bite:
		{
			SoundPlayer.playSoundSE(SoundDefine.SE.Actor_Damage);

			if (iconShine0 != null) {
				iconShine0.gameObject.SetActive (false);
			}

			// 歯が食い込む
			uint t = BITE_FRAME * TIME_LINE_BASE;
			// t is the bite duration, and later effects in this step are delayed relative to it.
			timeBite = t;
			if (iconBlur != null) {
				iconBlur.setAlpha (0.5f);
				// The blur starts BITE_DISTANCE above and the original icon the same distance
				// below. Each then gets a move vector opposite to its offset over t.
				iconBlur.setLocalPosition (0f, BITE_DISTANCE, (GraphicsDefine.Anchor)0xFF);
				mam = MapAnimeManager.createMapAnimeObject<MapAnimeMove>(iconBlur.gameObject);
				if (mam != null) {
					mam.setAnimeInfo(new Vector3(0f, -BITE_DISTANCE, 0f), t);
					mam.play (1);
					animeList.Add(mam);
				}
				mas = MapAnimeManager.createMapAnimeObject<MapAnimeScale>(iconBlur.gameObject);
				if (mas != null) {
					mas.setAnimeInfo (new Vector3 (0f, -0.5f, 0f), t);
					mas.play (1);
					animeList.Add(mas);
				}
				macp = MapAnimeManager.createMapAnimeObject<MapAnimeColorPath> (iconBlur.gameObject);
				if (macp != null) {
					Color color = Color.white;
					color.a = 0.5f;
					macp.setStartColor (color);
					macp.addAnimeInfo (color.a, 1f, 0, t);
					macp.addAnimeInfo (1f, 0.01f, 0, 0);
					macp.play (1);
					animeList.Add (macp);
				}
			}
			if (iconOrg != null) {
				iconOrg.setAlpha (0.5f);
				iconOrg.setLocalPosition (0f, -BITE_DISTANCE, (GraphicsDefine.Anchor)0xFF);
				mam = MapAnimeManager.createMapAnimeObject<MapAnimeMove>(iconOrg.gameObject);
				if (mam != null) {
					mam.setAnimeInfo(new Vector3(0f, BITE_DISTANCE, 0f), t);
					mam.play (1);
					animeList.Add(mam);
				}
				masp = MapAnimeManager.createMapAnimeObject<MapAnimeScalePath> (iconOrg.gameObject);
				if (masp != null) {
					masp.setStartScale (Vector3.one);
					masp.addAnimeInfo (new Vector3 (0, -0.5f, 0), 0, t);
					// After the bite, the y-scale entry of +0.5 follows a delay of (1 + 3) × 10 =
					// 40.
					masp.addAnimeInfo (new Vector3 (0, 0.5f, 0), (BITE_WAIT_FRAME+BITE_OPEN_FRAME)*10, SCALE_UP1_FRAME*TIME_LINE_BASE);
					masp.play (1);
					animeList.Add(masp);
				}
				macp = MapAnimeManager.createMapAnimeObject<MapAnimeColorPath> (iconOrg.gameObject);
				if (macp != null) {
					Color color = Color.gray;
					color.a = 0.5f;
					macp.setStartColor (color);
					macp.addAnimeInfo (color.a, 1f, 0, t);
					// Flashes from gray to white after the 40 delay, then back to gray over
					// SCALE_UP1_FRAME frames.
					macp.addAnimeInfo (Color.gray, Color.white, (BITE_WAIT_FRAME+BITE_OPEN_FRAME)*10, 0, true);
					macp.addAnimeInfo (Color.white, Color.gray, 0, SCALE_UP1_FRAME*TIME_LINE_BASE, true);
					macp.play (1);
					animeList.Add (macp);
				}
			}
			if (iconShine1 != null) {
				iconShine1.gameObject.SetActive (true);
				iconShine1.setLocalScale (0f);
				mas = MapAnimeManager.createMapAnimeObject<MapAnimeScale>(iconShine1.gameObject);
				if (mas != null) {
					mas.setAnimeInfo (new Vector3 (APPEAR_SCALE_MAX1, APPEAR_SCALE_MAX1, APPEAR_SCALE_MAX1), BITE_SHINE_FRAME*TIME_LINE_BASE);
					// The burst starts at t + 40, after the bite and the wait-and-open gap.
					mas.play (1, t + (BITE_WAIT_FRAME+BITE_OPEN_FRAME)*10);
					animeList.Add (mas);
				}
				mac = MapAnimeManager.createMapAnimeObject<MapAnimeColor> (iconShine1.gameObject);
				if (mac != null) {
					mac.setAnimeInfo (new Color (-1, -1, -1, 1.00f), new Color (-1, -1, -1, 0.01f), BITE_SHINE_FRAME*TIME_LINE_BASE, true);
					mac.play (1, t + (BITE_WAIT_FRAME+BITE_OPEN_FRAME)*10);
					animeList.Add (mac);
				}
			}
			if (valueObject != null) {
				valueObject.setValue(viewValue, false);
				macb = MapAnimeManager.createMapAnimeObject<MapAnimeCallBack> (valueObject.gameObject);
				if (macb != null) {
					// The number and the HP label are both triggered through callbacks at 400 from
					// the start of the Bite step.
					macb.setAnimeInfo("play", 400u);
					macb.play(1);
					animeList.Add(macb);
				}
			}
			if (labelHP != null) {
				macb = MapAnimeManager.createMapAnimeObject<MapAnimeCallBack> (gameObject);
				if (macb != null) {
					macb.setAnimeInfo("OnViewLabelHP", 400u);
					macb.play(1);
					animeList.Add(macb);
				}
			}
			MapCamera cam = MapCameraManager.getInstance().getCamera(MapDefine.MapCameraId.MapMain);
			if (cam != null) {
				// Saved so the Number step can put the camera back after the shake.
				cameraPosition = cam.getPosition();
				MapAnimeVibe mavb0 = null;
				// Two shakes, VibeType 0 and 1, each with amplitude 0.05 and length (1 + 3) × 20 =
				// 80, played 3 times starting at t + 40.
				for (int i = 0; i < 2; ++i) {
					mavb0 = MapAnimeManager.createMapAnimeObject<MapAnimeVibe>(cam.gameObject);
					if(mavb0 != null) {
						mavb0.setAnimeInfo(0.05f, (BITE_WAIT_FRAME + BITE_OPEN_FRAME)*20, (MapAnimeVibe.VibeType)i);
						mavb0.play(3, t + (BITE_WAIT_FRAME+BITE_OPEN_FRAME)*10);
						animeList.Add(mavb0);
					}
				}
			}
		}
			break;
		case AnimeStep.Number:
		{
			MapCamera cam = MapCameraManager.getInstance().getCamera(MapDefine.MapCameraId.MapMain);
			if (cam != null) {
				cam.setPosition(cameraPosition);
			}
			maw = MapAnimeManager.createMapAnimeObject<MapAnimeWait>(gameObject);
			if (maw != null) {
				// Holds the number on screen for STOP_VIEW_FRAME frames before NormalEnd.
				maw.setAnimeInfo(STOP_VIEW_FRAME*TIME_LINE_BASE);
				maw.play(1);
				animeList.Add(maw);
			}
		}
			break;
		case AnimeStep.Evasion:
		{
			SoundPlayer.playSoundSE(SoundDefine.SE.Actor_Miss);

			if (iconBlur != null) {
				// Drops the blur to alpha 0.01 while the evasion effect plays.
				iconBlur.setAlpha(0.01f);
			}
			if (evasionObject != null) {
				evasionObject.play();
			}
		}
			break;
		case AnimeStep.NormalEnd:
		case AnimeStep.EvasionEnd:
			// Both end steps jump to End, which makes isPlaying false and stops Update from
			// advancing.
			step = AnimeStep.End;
			break;
		}
	}

	public override bool isPlaying() {
		// True only between Init and End.
		if (step == AnimeStep.Init) {
			return false;
		}
		if (step == AnimeStep.End) {
			return false;
		}
		return true;
	}

	public override void setDepth(int d){
		base.setDepth(d);
		if (iconShine0 != null) {
			// The shine sprites get depth through addDepth, using the value after base.setDepth.
			// The evasion object and the number use setDepth.
			iconShine0.addDepth(depth);
		}
		if (iconShine1 != null) {
			iconShine1.addDepth(depth);
		}
		if (evasionObject != null) {
			evasionObject.setDepth(depth);
		}
		if (valueObject != null) {
			valueObject.setDepth(depth);
		}
	}

	/// <summary>
	/// Invoked by name through the MapAnimeCallBack queued in the Bite step.
	/// </summary>
	private void OnViewLabelHP() {
		if (labelHP != null) {
			labelHP.SetActive(true);
		}
	}

}
