/*
 * A death event effect on the map, built from a prefab and driven as a step machine. Each
 * updateAnimation call advances step and fills animeList with the animations for that step. Update
 * calls it again once the base animations have finished and no evasion animation is running. The
 * normal run goes Appear, Smoke, FadeOut, NormalEnd, End. With fEvasion set, the Smoke step is
 * replaced by Evasion and the run ends through EvasionEnd.
 */
using UnityEngine;

public class MapEvSpin : MapEvAnime {
	public enum AnimeStep {
		Init = 0,
		Appear,
		Smoke,
		FadeOut,
		NormalEnd,
		Evasion,
		EvasionEnd,
		End,
	}

	[SerializeField] MyUI2DSprite	iconDead;

	[SerializeField] MyUI2DSprite	sprFire;
	[SerializeField] Sprite[]		sprFires;

	[SerializeField] SpinSmoke		spinSmoke;

	protected MapEvEvasion		evasionObject;

	private AtlasSet effectAtlas = default(AtlasSet);

	protected Vector3 initPosition = Vector3.zero;
	protected MapEvSpin.AnimeStep step;

	protected const byte FADE_IN_FRAME = 8;
	protected const byte EVASION_WAIT_FRAME = 25;
	protected const byte SMOKE_BLACKOUT_FRAME = 4;
	protected const float SMOKE_SCALE_MIN = 0.8f;
	protected const byte FADEOUT_FRAME = 32;
	protected const byte TEXT_FADEIN_FRAME = 16;
	protected const byte TEXT_BLACKIN_FRAME = 16;
	protected const byte TEXT_WAIT_FRAME = 52;

	protected const float FADEOUT_SCALE0_MIN = 1.0f;
	protected const float FADEOUT_SCALE0_MAX = 1.5f;
	protected const float FADEOUT_SCALE1_MIN = 1.5f;
	protected const float FADEOUT_SCALE1_MAX = 3.0f;
	protected const float TEXT_SCALE_MIN = 1.0f;
	protected const float TEXT_SCALE_MAX = 1.5f;

	public bool fEvasion { get; private set; }

	/// <summary>
	/// initPosition and fEvasion are set here on the prefab's component before Start calls
	/// initialize, which reads both.
	/// </summary>
	public static MapEvSpin createInstance(Vector3 position, bool _fEvasion=false) {
		MapEvSpin evSpin = null;
		GameObject prefabEv = MyUtils.loadResourcePrefab ("MapEvSpin", "Prefab/Map/EventEffect");
		
		if (prefabEv != null) {
			evSpin = prefabEv.GetComponent<MapEvSpin> ();
			if (evSpin != null) {
				evSpin.initPosition = position;
				evSpin.fEvasion = _fEvasion;

				evSpin.setIcon (MapAnimeDefine.EffectIconType.Dead);
			}
		}
		return evSpin;
	}
	// Use this for initialization
	protected override void Start () {
		base.Start ();
		// The "smoke" and "dead" sprites used in FadeOut are taken from this sheet, so it must be
		// loaded before FadeOut runs.
		effectAtlas.spriteSheet	= MapResPath.instance.loadSprites("MapDeathEvent", MapResPath.ImageKind.Def);

		initialize ();
	}
	
	// Update is called once per frame
	void Update () {
		if (isPlaying ()) {
			// While the evasion object is playing, the step machine waits for it and does not
			// advance.
			if (evasionObject != null && evasionObject.isPlaying ())
				return;

			// The override isPlaying tracks the step (not Init or End), while base.isPlaying
			// covers the running animations. The next step starts only once those have finished.
			if (!base.isPlaying ()) {
				updateAnimation ();
			}
		}
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();

		effectAtlas.clear();
	}

	public override void initialize ()
	{
		base.initialize();
		step = AnimeStep.Init;
		Vector3 localPosition = initPosition;
		this.gameObject.transform.localPosition = localPosition;

		if( iconObj != null) {
			iconObj.transform.localScale = Vector3.one;
		}
		if(iconOrg != null) {
			iconOrg.setLocalScale(1f);
			iconOrg.setColor(Color.gray);
			iconOrg.setAlpha(0.01f);
		}
		if(iconBlur != null) {
			iconBlur.setLocalScale(1f);
			iconBlur.setAlpha(0.01f);
		}
		if(iconDead != null) {
			iconDead.setLocalScale(1f);
			iconDead.clearSprite();
			iconDead.gameObject.SetActive(false);
		}
		if(sprFire != null) {
			sprFire.clearSprite();
			sprFire.setAlpha(0.01f);
			sprFire.gameObject.SetActive(true);
		}
		if(spinSmoke != null) {
			spinSmoke.clear();
		}

		//--- 死亡回避発動用
		if(evasionObject != null) {
			Destroy(evasionObject.gameObject);
			evasionObject = null;
		}
		if(fEvasion) {
			evasionObject = MapEvEvasion.createInstance(iconOrg, depth, 40);
		}
	}

	public override void playEffectAnimation (bool fNegative = false)
	{
		base.playEffectAnimation(fNegative);
		// Moves step from Init to Appear and starts its animations.
		updateAnimation();
	}

	public void updateAnimation() {
		step++;
		// With fEvasion set, Appear is followed by Evasion, and the next advance leads to
		// EvasionEnd and then End.
		if(step== MapEvSpin.AnimeStep.Smoke && fEvasion) {
			// 死亡回避が発動される場合はスキップでエバッジョンアニメーションへ
			step = MapEvSpin.AnimeStep.Evasion;
		}

		MapAnimeScale anime = null;
		MapAnimeColorPath animeColPath = null;
		MapAnimeColor animeCol = null;
		MapAnimeWait animeWaitType = null;
		uint totalFrame = 0;

		// The list is emptied before each step, so only the current step's animations decide when
		// Update advances again.
		animeList.clear();
		switch(step) {
		case MapEvSpin.AnimeStep.Appear:
			if(iconOrg != null) {
				animeColPath = MapAnimeManager.createMapAnimeObject<MapAnimeColorPath>(iconOrg.gameObject, false);
				if(animeColPath != null) {
					Color col = Color.gray;
					col.a = 0.01f;
					totalFrame = FADE_IN_FRAME * TIME_LINE_BASE;
					// The icon fades in to alpha 0.4 over the first 60% of the fade-in time
					// (truncated to a whole number), then to 1 over the remainder.
					uint halfTime = (uint)(totalFrame * 0.6f);
					animeColPath.setStartColor(col);
					animeColPath.addAnimeInfo(0.01f, 0.4f, 0, halfTime, true);
					animeColPath.addAnimeInfo(0.4f , 1, 0, totalFrame - halfTime, true);
					animeColPath.play();
					animeList.Add(animeColPath);
				}
			}
			if(sprFire != null) {
				// Entries are indices into sprFires. At 40 per entry the 12 entries give a total
				// of 480.
				int[] animeFrames = {0,0,0,1,1,1,1,2,3,3,3,3};
				totalFrame = (uint)(40 * animeFrames.Length);
				MapSpriteAnimation ani = MapAnimeManager.createMapAnimeObject<MapSpriteAnimation>(sprFire.gameObject, false);
				if(ani != null) {
					ani.setAnimeInfo(animeFrames, sprFires, totalFrame);
					ani.play();
					animeList.Add(ani);
				}
				animeColPath = MapAnimeManager.createMapAnimeObject<MapAnimeColorPath>(sprFire.gameObject, false);
				if(animeColPath != null) {
					Color col = Color.white;
					col.a = 0.01f;
					animeColPath.setStartColor(col);
					// The fire fades in over 120, waits 200 and fades out over 160. That adds up
					// to 480, so the fade ends with the sprite animation.
					animeColPath.addAnimeInfo(0.01f, 1, 0, 120, true);
					animeColPath.addAnimeInfo(1, 0.01f, 200, 160, true);
					animeColPath.play();
					animeList.Add(animeColPath);
				}
			}
			//--- ウェイト
			animeWaitType = MapAnimeManager.createMapAnimeObject<MapAnimeWait>(this.gameObject, false);
			if(animeWaitType != null) {
				// This wait of 1000 outlasts the fire's 480, so the step lasts at least 1000.
				animeWaitType.setAnimeInfo(1000);
				animeWaitType.play();
				animeList.Add(animeWaitType);
			}
			break;
		case MapEvSpin.AnimeStep.Smoke:
			SoundPlayer.playSoundSE(SoundDefine.SE.Effect_Ubattari_02, false, false, false);
			if(sprFire != null) {
				sprFire.gameObject.SetActive(false);
			}

			totalFrame = SMOKE_BLACKOUT_FRAME * TIME_LINE_BASE;
			if(iconOrg != null) {

				animeColPath = MapAnimeManager.createMapAnimeObject<MapAnimeColorPath>(iconOrg.gameObject, false);
				if(animeColPath != null) {
					animeColPath.setStartColor(Color.gray);
					animeColPath.addAnimeInfo(Color.gray, Color.black, 0, totalFrame, true);
					animeColPath.play();
					animeList.Add(animeColPath);
				}

				iconOrg.setLocalScale(1f);

				// The icon is reset to scale 1 and the offset is 0.8 - 1 = -0.2, so the icon
				// shrinks from 1 to 0.8 while it darkens from gray to black.
				float scaleMin = SMOKE_SCALE_MIN - 1f;

				anime = MapAnimeManager.createMapAnimeObject<MapAnimeScale>(iconOrg.gameObject, false);
				if(anime != null) {
					anime.setAnimeInfo(new Vector3(scaleMin, scaleMin, scaleMin), totalFrame);
					anime.play();
					animeList.Add(anime);
				}
			}
			break;
		case MapEvSpin.AnimeStep.FadeOut:
			float scale = 0;
			totalFrame = FADEOUT_FRAME*TIME_LINE_BASE;
			if(spinSmoke != null) {
				spinSmoke.play(effectAtlas.getSprite("smoke"), 0, 40);
			}

			if(iconOrg != null) {
				animeColPath = MapAnimeManager.createMapAnimeObject<MapAnimeColorPath>(iconOrg.gameObject, false);
				if(animeColPath != null) {
					animeColPath.setStartColor(Color.gray);
					animeColPath.addAnimeInfo(1f, 0.01f, 0, totalFrame, true);
					animeColPath.play();
					animeList.Add(animeColPath);
				}
				iconOrg.setLocalScale(1f);
				// The icon grows from 1 to 1.5 (offset 0.5) while fading out. The blur below
				// starts at alpha 0.5 and grows from 1.5 to 3.0.
				scale = FADEOUT_SCALE0_MAX - FADEOUT_SCALE0_MIN;
				anime = MapAnimeManager.createMapAnimeObject<MapAnimeScale>(iconOrg.gameObject, false);
				if(anime != null) {
					anime.setAnimeInfo(new Vector3(scale, scale, scale), totalFrame);
					anime.play();
					animeList.Add(anime);
				}
			}
			if(iconBlur != null) {
				animeColPath = MapAnimeManager.createMapAnimeObject<MapAnimeColorPath>(iconBlur.gameObject, false);
				if(animeColPath != null) {
					animeColPath.setStartColor(Color.white);
					animeColPath.addAnimeInfo(FADEOUT_SCALE1_MIN-1, 0.01f, 0, totalFrame, true);
					animeColPath.play();
					animeList.Add(animeColPath);
				}

				iconBlur.setLocalScale(FADEOUT_SCALE1_MIN);
				scale = FADEOUT_SCALE1_MAX - FADEOUT_SCALE1_MIN;
				anime = MapAnimeManager.createMapAnimeObject<MapAnimeScale>(iconBlur.gameObject, false);
				if(anime != null) {
					anime.setAnimeInfo(new Vector3(scale, scale, scale), totalFrame);
					anime.play();
					animeList.Add(anime);
				}
			}
			if(iconDead != null) {
				iconDead.gameObject.SetActive(true);
				iconDead.setSprite(effectAtlas.getSprite("dead"), true);

				animeColPath = MapAnimeManager.createMapAnimeObject<MapAnimeColorPath>(iconDead.gameObject, false);
				if(animeColPath != null) {
					animeColPath.setStartColor(Color.black);
					animeColPath.addAnimeInfo(0.1f, 1f, 0, 640, true);
					animeColPath.addAnimeInfo(Color.black, Color.gray, 0, 640, true);
					animeColPath.play();
					animeList.Add(animeColPath);
				}

				// The text starts at scale 1.5 and the offset is 1.5 - 2 = -0.5, so it shrinks to
				// 1.0 over 40*32 = 1280. Meanwhile its alpha rises from 0.1 to 1 and its color
				// goes from black to gray.
				iconDead.setLocalScale(TEXT_SCALE_MIN + 0.5f);
				scale = 1.5f -2;

				anime = MapAnimeManager.createMapAnimeObject<MapAnimeScale>(iconDead.gameObject, false);
				if(anime != null) {
					anime.setAnimeInfo(new Vector3(scale, scale, scale), 40*32);
					anime.play();
					animeList.Add(anime);
				}
			}

			// 最後にウェイトを入れないと、イベントを見てないっぽいぜ！って感じに見えるので入れる
			animeWaitType = MapAnimeManager.createMapAnimeObject<MapAnimeWait>(this.gameObject, false);
			if(animeWaitType != null) {
				// The wait outlasts the fade by 20 time-line units, so the step does not end the
				// moment the fade finishes.
				animeWaitType.setAnimeInfo(totalFrame + 20*TIME_LINE_BASE);	// 演出後少し待つ
				animeWaitType.play();
				animeList.Add(animeWaitType);
			}

			break;
		case MapEvSpin.AnimeStep.Evasion:
			SoundPlayer.playSoundSE(SoundDefine.SE.EVENT_EVASION, false, false, false);
			if(iconBlur != null) {
				iconBlur.setAlpha(0.01f);
			}
			if(evasionObject != null) {
				// Update keeps the step machine paused while this object plays, then advances to
				// EvasionEnd.
				evasionObject.play ();
			}
			break;
		case MapEvSpin.AnimeStep.NormalEnd:
		case MapEvSpin.AnimeStep.EvasionEnd:
			// Both end steps go straight to End, after which isPlaying reports false and Update
			// stops advancing.
			step = MapEvSpin.AnimeStep.End;
			break;
		default:
			break;
		}
	}

	public override bool isPlaying() {
		if(step == MapEvSpin.AnimeStep.End || step == MapEvSpin.AnimeStep.Init) {
			return false;
		}
		return true;
	}

	public override void setDepth(int d) {
		base.setDepth (d);
		if(iconDead != null) {
			// The same depth value is passed on to each child sprite, the smoke and the evasion
			// object, so the whole effect stays layered together.
			iconDead.addDepth(depth);
		}
		if(sprFire != null) {
			sprFire.addDepth(depth);
		}
		if(spinSmoke != null) {
			spinSmoke.setDepth(depth);
		}
		if(evasionObject != null) {
			evasionObject.setDepth(depth);
		}
	}
}
