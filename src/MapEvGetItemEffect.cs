/*
 * Drives a staged item-get effect: an icon drops in and bounces, a number appears beside it, then
 * the icon shrinks and bursts. Each call to updateAnimation moves step forward one stage, clears
 * animeList and queues that stage's animations. Update calls updateAnimation again once the base
 * reports nothing playing, so the stages chain from playEffectAnimation through to End. Bound also
 * schedules the digit display and the particle burst through callbacks, and Number holds until the
 * digits report done. initialize, which Start runs, resets the positions, scales and alpha left
 * over from an earlier run.
 */
using UnityEngine;

/// <summary>
/// マップイベント演出：アイテム取得表示
/// </summary>
public class MapEvGetItemEffect : MapEvAnime
{
	/// <summary>
	/// 演出ステップ
	/// </summary>
	public enum AnimeStep : int
	{
		Init = 0,		// アニメ開始
		Bound,			// 画像が飛んでくる
		Number,			// 数値表示
		BurstMin,		// 画像爆発
		BurstMax,		// 画像爆発
		BOMB,			// 画像爆発
		End,			// アニメ終了
	};

	/// <summary>
	/// Durations in frames; each one is multiplied by TIME_LINE_BASE when it is handed to an
	/// animation.
	/// </summary>
	protected const byte DOWN_FRAME = 7;                    // 下がり終わる位置
	protected const byte BOUND_UP1_FRAME = 1;               // 上がり始める位置
	protected const byte BOUND_UP2_FRAME = 6;               // 上がり終わる位置
	protected const byte BOUND_DOWN_FRAME = 5;              // 下がる位置(上がり終わりに行って欲しいのですがここじゃないとおかしくなる・・・。)
	protected const byte BOUND_PARTICLE_START_FRAME_INDEX = 10;     // 粒子演出開始フレーム
	protected const byte BOUND_PARTICLE_END_FRAME_INDEX = 19;       // 粒子演出終了フレーム
	protected const byte STOP_VIEW_START_FRAME_INDEX = 19;          // 画像表示を止める演出開始フレーム
	protected const byte STOP_VIEW_FRAME = 14;                      // 画像表示を止めるフレーム
	protected const byte BURST_START_FRAME_INDEX = 33;              // 画像爆ぜる演出開始フレーム
	protected const float BURST_MIN_SCALE = 0.75f;
	protected const byte BURST_MIN_FRAME = 3;                               // 画像爆ぜる演出開始フレーム
	protected const float BURST_MAX_SCALE = 1.1f;                           // 画像爆ぜる演出最大スケール
	protected const float BURST_BLUR_MIN_SCALE = 1.2f;
	protected const float BURST_BLUR_MAX_SCALE = 1.5f;
	protected const float BURST_SHINE_MIN_SCALE = 1.0f;
	protected const float BURST_SHINE_MAX_SCALE = 3.0f;
	protected const byte BURST_MAX_FRAME = 9;                               // 画像爆ぜる演出最大スケールフレーム

	/// <summary>
	/// Bounce offsets: after the startDownDistance drop the icon rises 100, then 24, then falls 48,
	/// a net 76 upward.
	/// </summary>
	protected const float BOUND_UP1_DISTANCE = 100.0f;
	protected const float BOUND_UP2_DISTANCE = 24.0f;
	protected const float BOUND_DOWN_DISTANCE = 48.0f;
	protected const float DOWN_PARTICLE_INIT_Y = 98.0f;

	[SerializeField] private MyUI2DSprite iconShine;
	[SerializeField] private GameObject boundObject;
	[SerializeField] private MyUI2DSprite downParticle;

	private MapEvBoundParticle boundParticle;
	[SerializeField] private MapEvGetItemValue valueObject;

	private int viewValue;
	private bool fPercentage;
	protected AnimeStep step = AnimeStep.Init;
	protected Vector3 initPosition = Vector3.zero;
	/// <summary>
	/// How far the icon drops before bouncing; createInstance overwrites this default.
	/// </summary>
	protected float startDownDistance = 240.0f;

	/********************************************************************/
	// 作成
	/********************************************************************/
	// インスタンスの生成
	public static MapEvGetItemEffect createInstance(MapAnimeDefine.EffectIconType iType, int value, Vector3 startPosition, float downDistance, bool fPer)
	{
		MapEvGetItemEffect ret = null;
		GameObject obj = MyUtils.loadResourcePrefab("MapEvGetItemEffect", "Prefab/Map/EventEffect/NormalEvent");
		if (obj != null) {
			ret = obj.GetComponent<MapEvGetItemEffect>();
			if (ret != null) {
				ret.viewValue = value;
				ret.fPercentage = fPer;
				ret.initPosition = startPosition;
				ret.startDownDistance = downDistance;
				ret.setIcon(iType);
			}
		}
		return ret;
	}

	/********************************************************************/
	// 通常処理
	/********************************************************************/
	protected override void Start()
	{
		base.Start();
		initialize();
	}
	/// <summary>
	/// Idle before play and after End; otherwise the next stage starts as soon as the base has
	/// nothing running.
	/// </summary>
	private void Update()
	{
		if (isPlaying() == false) {
			return;
		}

		if (base.isPlaying() == false) {
			updateAnimation();
		}
	}

	// 初期化
	public override void initialize()
	{
		base.initialize();
		step = AnimeStep.Init;

		// 初期位置にセット
		Vector3 pos = initPosition;
		// Places this object where the icon lands: y = init + 124 - (startDownDistance + 48), so
		// 240 gives init - 164.
		pos.y += (BOUND_UP1_DISTANCE + BOUND_UP2_DISTANCE) - (startDownDistance + BOUND_DOWN_DISTANCE); 
		gameObject.transform.localPosition = pos;

		if (boundObject != null) {
			pos = Vector3.zero;
			// Lifts the icon back by the same amount so it starts exactly at initPosition. The
			// four Bound offsets (-240, +100, +24, -48 with the default) add up to -164 and bring
			// it back to local y 0.
			pos.y = (startDownDistance + BOUND_DOWN_DISTANCE) - (BOUND_UP1_DISTANCE + BOUND_UP2_DISTANCE);
			boundObject.transform.localPosition = pos;

			// 跳ねる粒子演出
			if (boundParticle == null) {
				// Created once and kept across replays; it stays hidden until the Bound callback
				// activates it.
				boundParticle = MapEvBoundParticle.createInstance(boundObject.transform);
			}
		}

		// Undoes the scale, alpha and activity left by the burst stages of an earlier run.
		if (iconObj != null) {
			iconObj.transform.localScale = Vector3.one;
		}
		if (iconBlur != null) {
			iconBlur.setLocalScale(1.0f);
			iconBlur.setAlpha(0.0f);
		}
		if (iconShine != null) {
			iconShine.setLocalScale(1.0f);
			iconShine.gameObject.SetActive(false);
		}
		if (valueObject != null) {
			valueObject.clear();
		}

		// 粒子を下げた所に
		if (downParticle != null) {
			downParticle.setLocalPosition(0.0f, DOWN_PARTICLE_INIT_Y);
			downParticle.setAlpha(1.0f);
		}
	}

	// アニメーションの開始
	public override void playEffectAnimation(bool fNegative=false)
	{
		base.playEffectAnimation(fNegative);
		updateAnimation();
	}

	/// <summary>
	/// アニメーション
	/// </summary>
	public void updateAnimation()
	{
		// The digits are started by a callback rather than through animeList. Once the 560 wait
		// ends, Update calls this every frame, and the stage only moves on when the digits have
		// finished.
		if (step == AnimeStep.Number) {
			if (valueObject.isPlaying()) {      // 数値表示中だったら処理しない
				return;
			}
		}

		// Each call moves exactly one stage; the first call, from playEffectAnimation, moves Init
		// to Bound.
		step++;

		MapAnimeMovePath movePath = null;
		MapAnimeMove move = null;
		MapAnimeScalePath scalePath = null;
		MapAnimeScale scaleAnime = null;
		MapAnimeColorPath colorPath = null;
		MapAnimeColor colorAnime = null;
		MapAnimeWait animeWait = null;
		MapAnimeCallBack callBack = null;
		uint wait, time;

		// Only the new stage's animations are collected here.
		animeList.clear();

		switch (step) {
		case AnimeStep.Bound:		// 画像が跳ねる
			// 座標移動
			if (boundObject != null) {
				movePath = MapAnimeManager.createMapAnimeObject<MapAnimeMovePath>(boundObject);
				if (movePath != null) {
					movePath.setStartPosition(boundObject.transform.localPosition);
					movePath.addAnimeInfo(new Vector3(0.0f, -startDownDistance, 0.0f), 0, DOWN_FRAME * TIME_LINE_BASE);
					movePath.addAnimeInfo(new Vector3(0.0f, BOUND_UP1_DISTANCE, 0.0f), 0, BOUND_UP1_FRAME * TIME_LINE_BASE);
					movePath.addAnimeInfo(new Vector3(0.0f, BOUND_UP2_DISTANCE, 0.0f), 0, BOUND_UP2_FRAME * TIME_LINE_BASE);
					movePath.addAnimeInfo(new Vector3(0.0f, -BOUND_DOWN_DISTANCE, 0.0f), 0, BOUND_DOWN_FRAME * TIME_LINE_BASE);
					movePath.play();
					animeList.Add(movePath);
				}
			}
			// 数値出す
			if (valueObject != null) {
				valueObject.setValue(viewValue, fPercentage);
				callBack = MapAnimeManager.createMapAnimeObject<MapAnimeCallBack>(valueObject.gameObject);
				if (callBack != null) {
					// Starts the digit display by method name after 320 time units, partway
					// through the drop.
					callBack.setAnimeInfo("play", 320);
					callBack.play();
					animeList.Add(callBack);
				}
			}
			{
				// アイコンの点滅処理
				if (iconOrg != null) {
					colorPath = MapAnimeManager.createMapAnimeObject<MapAnimeColorPath>(iconOrg.gameObject);
					if (colorPath != null) {
						colorPath.setStartColor(new Color( 1.0f, 1.0f, 1.0f,0.2f));
						// The icon starts at alpha 0.2 and rises to 1 over the drop.
						colorPath.addAnimeInfo(0.2f, 1.0f, 0, DOWN_FRAME * TIME_LINE_BASE, false);
						colorPath.addAnimeInfo(new Color( 1.0f, 1.0f, 1.0f, 1.0f), new Color( 0.5f, 0.5f, 0.5f, 1.0f), BOUND_UP1_FRAME * TIME_LINE_BASE, BOUND_UP2_FRAME * TIME_LINE_BASE, false);
						colorPath.play();
						animeList.Add(colorPath);
					}
				
					// 待たに左右に伸びる・・
					const byte loopCnt = BURST_MIN_FRAME;
					scalePath = MapAnimeManager.createMapAnimeObject<MapAnimeScalePath>(iconOrg.gameObject);
					if (scalePath != null) {
						float scale = 1.0f;
						// The x scale flips between full and zero loopCnt times and always ends at
						// full width. With 3 it starts at 0 and goes 0→1→0→1; an even count starts
						// at 1 and goes 1→0→…→1.
						if ((loopCnt & 1) == 0) {
							scalePath.setStartScale(new Vector3(1.0f, 1.0f, 1.0f));
							scale = -1.0f;
						}
						else {
							scalePath.setStartScale(new Vector3(0.0f, 1.0f, 1.0f));
							scale = 1.0f;
						}
						for (int i = 0; i < loopCnt; i++) {
							if ((i & 1) == 0) {
							    scalePath.addAnimeInfo(new Vector3(scale, 0.0f, 0.0f), 0, 40);
							}
							else {
							    scalePath.addAnimeInfo(new Vector3(-scale, 0.0f, 0.0f), 0, 40);
							}
						}
						scalePath.play();
						animeList.Add(scalePath);
					}
				}
				// 下から波紋
				if (downParticle != null) {
					move = MapAnimeManager.createMapAnimeObject<MapAnimeMove>(downParticle.gameObject);
					if (move != null) {
						// Rises from y 98 to 0 and fades out, both over the drop.
						move.setAnimeInfo(new Vector3(0.0f, -DOWN_PARTICLE_INIT_Y, 0.0f), DOWN_FRAME * TIME_LINE_BASE);
						move.play();
						animeList.Add(move);
					}

					colorAnime = MapAnimeManager.createMapAnimeObject<MapAnimeColor>(downParticle.gameObject);
					if (colorAnime != null) {
						colorAnime.setAnimeInfo(new Color(Define.IGNORE_COLOR_VALUE, Define.IGNORE_COLOR_VALUE, Define.IGNORE_COLOR_VALUE, 1.0f), new Color(Define.IGNORE_COLOR_VALUE, Define.IGNORE_COLOR_VALUE, Define.IGNORE_COLOR_VALUE, 0.0f), 0, true);
						colorAnime.play(1, DOWN_FRAME * TIME_LINE_BASE);
						animeList.Add(colorAnime);
					}
				}
				// 粒子演出の開始
				if (boundParticle != null) {
					callBack = MapAnimeManager.createMapAnimeObject<MapAnimeCallBack>(gameObject);
					if (callBack != null) {
						// The call is made by method name, so OnBoundParticleStart must keep that
						// name; it fires after 10 frames.
						callBack.setAnimeInfo("OnBoundParticleStart", BOUND_PARTICLE_START_FRAME_INDEX * TIME_LINE_BASE);
						callBack.play();
						animeList.Add(callBack);
					}
					// Kept hidden until the callback fires.
					boundParticle.gameObject.SetActive(false);
				}
			}
			break;
		case AnimeStep.Number:
			// 数値出力が終わるのを待つ
			animeWait = MapAnimeManager.createMapAnimeObject<MapAnimeWait>(gameObject);
			if (animeWait != null) {
				// Minimum time before the digits are checked; the hold at the top of this method
				// does the rest.
				time = 560;
				animeWait.setAnimeInfo(time);
				animeWait.play();
				animeList.Add(animeWait);
			}
			break;
		case AnimeStep.BurstMin:
			// 画像の爆ぜる演出
			if (valueObject != null) {
				valueObject.clear();
			}
			if (iconOrg != null) {			// アイコンを暗っぽく・・
				colorAnime = MapAnimeManager.createMapAnimeObject<MapAnimeColor>(iconOrg.gameObject);
				if (colorAnime != null) {
					colorAnime.setAnimeInfo(Color.gray, Color.white, BURST_MIN_FRAME * TIME_LINE_BASE, true);
					colorAnime.play();
					animeList.Add(colorAnime);
				}
			}
			if (iconObj != null) {			// アイコンを小さく
				scaleAnime = MapAnimeManager.createMapAnimeObject<MapAnimeScale>(iconObj);
				if (scaleAnime != null) {
					// Scale animations take a delta: 0.75 - 1 = -0.25 shrinks the icon from 1 to
					// 0.75.
					float bms = BURST_MIN_SCALE - 1.0f;
					scaleAnime.setAnimeInfo(new Vector3(bms, bms, bms), BURST_MIN_FRAME * TIME_LINE_BASE);
					scaleAnime.play();
					animeList.Add(scaleAnime);
				}
			}
			break;
		case AnimeStep.BurstMax:
			if (iconShine != null) {		// アイコンをまばゆく表示
				iconShine.gameObject.SetActive(true);
			}
			wait = BURST_MAX_FRAME * TIME_LINE_BASE;
			if (iconObj != null) {			// アイコンを小さく
				// Undoes the BurstMin shrink; from here iconObj only fades from alpha 0.5 to 0,
				// and iconOrg takes over the scaling.
				iconObj.transform.localScale = Vector3.one;
				colorAnime = MapAnimeManager.createMapAnimeObject<MapAnimeColor>(iconObj);
				if (colorAnime != null) {
					colorAnime.setAnimeInfo(new Color(Define.IGNORE_COLOR_VALUE, Define.IGNORE_COLOR_VALUE, Define.IGNORE_COLOR_VALUE, 0.5f), new Color(Define.IGNORE_COLOR_VALUE, Define.IGNORE_COLOR_VALUE, Define.IGNORE_COLOR_VALUE, 0.0f), wait, true);
					colorAnime.play();
					animeList.Add(colorAnime);
				}
			}
			if (iconOrg) {					// アイコンを暗っぽく・・
				// Starts at the shrunken 0.75 and grows by 0.35 to 1.1, while the blur goes from
				// 1.2 to 1.5 and the shine from 1.0 to 3.0, all over the same wait.
				iconOrg.setLocalScale(BURST_MIN_SCALE);
				iconOrg.setColor(Color.gray);

				scaleAnime = MapAnimeManager.createMapAnimeObject<MapAnimeScale>(iconOrg.gameObject);
				if (scaleAnime != null) {
					float bms = BURST_MAX_SCALE-BURST_MIN_SCALE;
					scaleAnime.setAnimeInfo(new Vector3(bms, bms, bms), wait);
					scaleAnime.play();
					animeList.Add(scaleAnime);
				}
			}
			if (iconBlur != null) {			// ブラーを表示
				iconBlur.setAlpha(1.0f);
				iconBlur.setLocalScale(BURST_BLUR_MIN_SCALE);

				scaleAnime = MapAnimeManager.createMapAnimeObject<MapAnimeScale>(iconBlur.gameObject);
				if (scaleAnime != null) {
					float bms = BURST_BLUR_MAX_SCALE-BURST_BLUR_MIN_SCALE;
					scaleAnime.setAnimeInfo(new Vector3(bms, bms, bms), wait);
					scaleAnime.play();
					animeList.Add(scaleAnime);
				}
			}
			if (iconShine != null) {		// シャインを表示
				iconShine.setLocalScale(BURST_SHINE_MIN_SCALE);

				scaleAnime = MapAnimeManager.createMapAnimeObject<MapAnimeScale>(iconShine.gameObject);
				if (scaleAnime != null) {
					float bms = BURST_SHINE_MAX_SCALE-BURST_SHINE_MIN_SCALE;
					scaleAnime.setAnimeInfo(new Vector3(bms, bms, bms), wait);
					scaleAnime.play();
					animeList.Add(scaleAnime);
				}
			}
			break;
		case AnimeStep.BOMB:
			// The next call moves to End, where isPlaying turns false and Update stops.
			isPlayShine(0);
			break;
		}
	}
	/// <summary>
	/// Runs the particle burst and fades it out over 360 units. speed = 1/(360/1000) ≈ 2.78 per
	/// second, so the curves finish in 0.36 s, which matches the fade when the units are
	/// milliseconds.
	/// </summary>
	private void OnBoundParticleStart()
	{
		if (boundParticle == null) return;

		boundParticle.gameObject.SetActive(true);
		uint anime_wait = 360;
		boundParticle.play(1.0f/(anime_wait/1000.0f));

		// 徐々に消える
		MapAnimeColor colorAnime = null;
		colorAnime = MapAnimeManager.createMapAnimeObject<MapAnimeColor>(boundParticle.gameObject);
		if (colorAnime != null) {
			colorAnime.setAnimeInfo(new Color(Define.IGNORE_COLOR_VALUE, Define.IGNORE_COLOR_VALUE, Define.IGNORE_COLOR_VALUE, 1.0f), new Color(Define.IGNORE_COLOR_VALUE, Define.IGNORE_COLOR_VALUE, Define.IGNORE_COLOR_VALUE, 0.0f), 0, true);
			colorAnime.play(1, anime_wait);
			animeList.Add(colorAnime);
		}

	}

	/// <summary>
	/// 演出中か判定
	/// </summary>
	public override bool isPlaying()
	{
		// Both Init (0) and End count as not playing, which keeps Update idle before
		// playEffectAnimation and after the last stage.
		if (step == 0) {
			return false;
		}
		if (step == AnimeStep.End) {
			return false;
		}
		return true;
	}
	/// <summary>
	/// 奥行きの設定
	/// </summary>
	public override void setDepth(int d)
	{
		// The children are given the base's depth field rather than d.
		base.setDepth(d);

		if (iconShine != null) {
			iconShine.addDepth(depth);
		}
		if (downParticle != null) {
			downParticle.addDepth(depth);
		}
		if (boundParticle != null){
			boundParticle.setDepth(depth);
		}
		if (valueObject != null) {
			valueObject.setDepth(depth);
		}
	}
}
