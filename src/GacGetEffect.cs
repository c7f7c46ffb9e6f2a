/*
 * Plays the card-reveal animation of a gacha draw as a frame-driven state machine. Update runs the
 * sparkle cross-fade and then ProcPhase. ProcPhase advances through GAC_ANIME_PHASE using the
 * shared wait_time timer, firing iTween moves, scales and value tweens, sound effects, and the
 * wing, wave, blur and Kel components. Callers create the object with one of the factory methods,
 * call SetGachaInfo to store the cards and draw a cut-in pattern, then call Play. After the mirror
 * intro, the CHARA_INIT → CHARA_IN_WAIT → CHARA_IN → WAIT → CHARA_OUT loop repeats once per card,
 * and IsPlay turns false on the first frame spent in PHASE_END.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Card;
using Sugoroku;

public class GacGetEffect : MonoBehaviour {
	/// <summary>
	/// Each value is cast to an int that selects a row of cutinRarityTable in LottelyCutin, so FREE
	/// reads row 0 and STONE reads row 1.
	/// </summary>
	public enum GACHA_TYPE {
		FREE = 0,
		STONE,
	}// GACHTYPE

	/// <summary>
	/// One drawn card; rarity picks the reveal sound and emblem and drives the cut-in lottery, and
	/// attribute is narrowed to sbyte for the emblem lookup.
	/// </summary>
	public struct GACHA_INFO {
		public int  cardId;
		public int  rarity;
		public int  attribute;
		public bool newFlag;
	}// GACHA_INFO

	/// <summary>
	/// Steps of the reveal in the order ProcPhase normally visits them; PHASE_END is also the idle
	/// state that Init leaves the object in.
	/// </summary>
	enum GAC_ANIME_PHASE {
		PHASE_INIT = 0,
		PHASE_READY,			//モニターIN前ステップ
		PHASE_MIRROR_IN_INIT,	//モニターIN初期化ステップ
		PHASE_MIRROR_IN,		//モニターIN
		PHASE_MIRROR_WHITE_OUT,	//ホワイトアウト
		PHASE_MIRROR_INIT,		//モニターワイプ初期化
		PHASE_STONE_FLASH,		//石採掘フラッシュ
		PHASE_WING_OPEN,		//インセクトウィング開く1
		PHASE_WING_CLOSE_INIT,	//インセクトウィング開く閉じる前処理
		PHASE_WING_CLOSE,		//インセクトウィング開く閉じる
		PHASE_MIRROR_BLUR,		//ウィング閉じてモザイク＆魔方陣
		PHASE_MIRROR_VIBE_INIT,	//モニター振動戻し
		PHASE_MIRROR_VIBE,		//モニター振動
		PHASE_MIRROR_OPEN2_INIT,//青スクリーン＋ウィング開く２
		PHASE_WING_OPEN2,		//インセクトウィング開く2
		PHASE_FLASH,			//フラッシュ＆魔方陣停止モニター開く
		PHASE_CHARA_INIT,		//キャラクター初期配置
		PHASE_CHARA_IN_WAIT,	//キャラクター開始待ち
		PHASE_CHARA_IN,			//キャラクターIN
		PHASE_WAIT,				//キャラクター待ち
		PHASE_CHARA_OUT,		//キャラクターOUT
		PHASE_END,				//終了処理
	}// GAC_ANIME_PHASE

	/// <summary>
	/// Read from columns 0 and 2 of the chosen cutinPatternTable row to pick the mirror background
	/// sprite and wave colour.
	/// </summary>
	enum MIRROR_TYPE {
		BLUE = 0,
		GOLD,
		RAINBOW
	}// MirrorType

	/// <summary>
	/// A value of zero means PHASE_INIT moves on during the first frame after Play.
	/// </summary>
	private const float READY_TIME = 0.000f;				//準備時間
	private const float MIRROR_IN_TIME = 0.500f;			//モニターINにかかる時間（セミー→モニター）
	private const float STONE_FLASH_TIME = 3.250f;			//セミー1残光消すまでSE＆LaserBeam
	private const float WING_OPEN1_1_TIME = 0.325f;
	private const float WING_OPEN1_2_TIME = 0.700f;
	private const float MIRROR_TIME = 1.800f;				//フレーム表示後「1.5回点滅」＆昆布ウィング開く1：閉鎖
	private const float WING_CLOSE_INIT_TIME = 0.100f;		//ウィング閉じる時間（０．１秒前でSE）
	private const float WING_CLOSE_TIME = 0.400f;			//ウィング閉じてから朱雀イリュージョン
	private const float WING_CLOSE_WAIT_TIME = 0.800f;		//昆布待ち時間（昆布止まって白くなる間）
	private const float MIRROR_VIBE_TIME = 0.400f;			//１からから２へ増大（添付内容でSE設定）
	private const float MIRROR_VIBE_WAIT_TIME = 0.450f;		//止まってる時間
	private const float WING_OPEN2_INIT_TIME = 1.300f;		//セミー→白館開く2、SE（イリュージョン止め＆セミーに近づいて行く積もりで）
	private const float WING_OPEN2_1_TIME = 0.300f;			//昆布ウィング開く1：開ける
	private const float WING_OPEN2_2_TIME = 0.250f;			//昆布ウィング開く1：開め
	private const float WING_OPEN2_WAIT_TIME = 1.000f;		//昆布ウィング開く1：ディレイ
	private const float MIRROR_SCALEUP_TIME = 0.450f;		//１.５まで増大（昆布ウィング開く２：SE設定）
	private const float MIRROR_SCALEUP_DELAY_TIME = 0.100f;	//モニター１.８まで増大ディレイ時間
	private const float FLASH_MIRROR_TIME = 0.250f;			//ホワイトアウトして、キャラ背景のフラッシュ
	private const float WHITE_OUT_TIME = 1.400f;			//フラッシュ＆（キャラ背景を出すように）モニター消えるまでにかかる時間
	private const float CHARA_IN_WAIT_TIME = 0.150f;		//キャラクター開始待ち時間
	private const float CHARA_IN_TIME = 0.300f;				//キャラクターINにかかる時間
	private const float CHARA_SCALEUP_TIME = 1.350f;		//キャラの演出終わる前でレアリティ出る
	private const float WAIT_TIME = 1.800f;					//キャラ演出終わって先に進む時間
	private const float RARITY_IN_TIME = 0.500f;			//レアリティINにかかる時間
	private const float RARITY_MOVE_TIME = 0.400f;			//レアリティ動く時間
	private const float CHARA_OUT_TIME = 0.350f;			//レアリティ動き終わった時間、キャラクターアウトにかかる時間
	private const float NOTICE_TIME = 0.800f;				//レアリティ動き終わった時間、文言INにかかる時間
	private const float KIRA_TIME = 0.400f;					//キラが動く時間（一回分）
	private const float WING_ROTATE_ANGLE = 80f;

	//モニター
	GameObject	mirrorRoot;
	GameObject	mirrorFrame;
	GameObject	mirrorInner;
	GameObject	wingLeft;
	GameObject	wingRight;
	GameObject	mirrorLight;
	GameObject	mirrorMask;

	GameObject charaImage;					//キャラクターイメージ用のGameObject
	GameObject flashEffect;					//フラッシュ時に光らせるシルエットエフェクト
	GameObject rarity; 						//レアリティイメージ
	GameObject mirrorWhite;
	GameObject noticeLabel;					//機能通りましたー
	GameObject newGet;						//new get表示物体
	GameObject wave;						//波
	GameObject kira;						//きらびやかエフェクト

	GacCircle	cCircle;
	GacWave[]	cWave;
	GacKel		cKel;
	GacNewGet	cNewGet;
	GacMirrorBlur		cBlur;		//ブラーエフェクト
	GacBlueLight[]		cBlueLights;//両サイドライト
	GacWing		cWingLeft;
	GacWing		cWingRight;

	UI2DSprite 	cCharaImage;
	UI2DSprite	cFlashLight;
	UITexture	cWhiteFlash;					// ガチャ演出時ホワイトフラッシュスプライト
	UISprite	cRarity;
	UI2DSprite	cMirrorWhite;
	UI2DSprite	cNoticeLabel;
	UISprite	cMirrorBg;
	UI2DSprite[] cKira;
	UI2DSprite[] cMirrorImages;		//色付けするアトラスの配列

	/// <summary>
	/// Set when a card's rarity appears; Update then cross-fades the four sparkle sprites in turns
	/// of KIRA_TIME.
	/// </summary>
	bool		isKira;				//キラ動いてるかフラグ
	float		kiraTime;			//表示切り替え表示時間
	bool		kiraTurn;			//表示切り替えフラグ

	/// <summary>
	/// Cards to reveal in order, set by SetGachaInfo; the phases index it with nowCard, so it needs
	/// at least one entry before Play.
	/// </summary>
	List<GACHA_INFO> cardList;

	GAC_ANIME_PHASE phase;
	public GacGetEffect.GACHA_TYPE gachaType;

	/// <summary>
	/// Per-phase timer, accumulated from Time.deltaTime and reset to zero on most phase
	/// transitions.
	/// </summary>
	float	wait_time;

	/// <summary>
	/// Multiplies the rarity emblem path offsets; Awake sets it to 1.
	/// </summary>
	float 	rootScale;
	float	noticeAlpha;
	/// <summary>
	/// Index into cardList of the card on screen, incremented in PHASE_WAIT.
	/// </summary>
	int		nowCard;

	/// <summary>
	/// Init sets this true and PHASE_END sets it false, so it stays true for the whole run that
	/// Play starts.
	/// </summary>
	bool	isPlay		= false;

	float   topPos      = 0.0f;

	int		nowWave		= 0;

	int		vibeCount	= 0;				//振動回数
	bool	isVibeSE	= false;			//振動SE再生判定

	/// <summary>
	/// Set only by OnSkipButtonClicked and read only by IsSkip; ProcPhase does not consult it.
	/// </summary>
	bool	isSkip;

	/// <summary>
	/// Row of cutinPatternTable picked by LottelyCutin; a row holds the first mirror type, the Kel
	/// type (-1 plays no Kel) and the second mirror type.
	/// </summary>
	int 	cutinIndex;
	// MirrorType, KelType, MirrorWaveType
	readonly int[][] cutinPatternTable = new int[][] {
			new int[] {0, -1, 0},
			new int[] {0, -1, 1},
			new int[] {0, -1, 2, 4},
			new int[] {0,  1, 1},
			new int[] {0,  0, 2, 4},
			new int[] {0,  1, 2, 4},
			new int[] {1, -1, 1},
			new int[] {1, -1, 2},
			new int[] {1,  0, 2},
			new int[] {1,  1, 2},
			new int[] {2,  1, 2},
		};
	// free, stone
	readonly int[][] cutinRarityTable = new int[][] {
			new int[] {1,2,4,2,4,4,2,4,4,4,4},
			new int[] {2,3,4,3,4,4,3,4,4,4,4},
		};

	/// <summary>
	/// Resolves every child by its hierarchy path and caches the components, hides the notice
	/// label, sparkles and blue lights, then calls Init so the object idles in PHASE_END until
	/// Play.
	/// </summary>
	void Awake () {
		mirrorRoot     = gameObject.transform.Find("Mirror").gameObject;
		mirrorFrame = gameObject.transform.Find("Mirror/MirrorFrame").gameObject;
		mirrorInner = gameObject.transform.Find("MirrorInner").gameObject;
		wingLeft       = gameObject.transform.Find("Mirror/wing_left").gameObject;
		wingRight       = gameObject.transform.Find("Mirror/wing_right").gameObject;
		mirrorLight = gameObject.transform.Find("MirrorInner/Light").gameObject;
		mirrorMask = gameObject.transform.Find("MirrorInner/Mask").gameObject;

		charaImage  = gameObject.transform.Find("Character").gameObject;
		cCharaImage = charaImage.GetComponent<UI2DSprite>();

		cFlashLight = gameObject.transform.Find("Flash/Light").GetComponent<UI2DSprite>();
		cWhiteFlash = gameObject.transform.Find("Flash/WhiteFlash").GetComponent<UITexture>();
		flashEffect = gameObject.transform.Find("Flash/Effect").gameObject;

		rarity = gameObject.transform.Find("Rarity").gameObject;
		cRarity = rarity.GetComponent<UISprite>();

		mirrorWhite= gameObject.transform.Find("Mirror/White").gameObject;
		cMirrorWhite = mirrorWhite.GetComponent<UI2DSprite>();

		cBlur  = mirrorWhite.GetComponent<GacMirrorBlur>();

		// This collects every UI2DSprite under Mirror, White included, which is why SetMirrorColor
		// has to skip cMirrorWhite.
		cMirrorImages = mirrorRoot.GetComponentsInChildren<UI2DSprite>();

		cMirrorBg = gameObject.transform.Find("MirrorInner/Background").GetComponent<UISprite>();

		noticeLabel     = gameObject.transform.Find("NoticeLabel").gameObject;
		cNoticeLabel = noticeLabel.GetComponent<UI2DSprite>();
		noticeAlpha = 1.0f;
		noticeLabel.SetActive(false);

		newGet = gameObject.transform.Find("GacNewGet").gameObject;
		cNewGet = newGet.GetComponent<GacNewGet>();

		cWave = new GacWave[3];
		for(int no=0; no<3; no++ ){
			cWave[no] = gameObject.transform.Find("MirrorInner/Wave/"+no).GetComponent<GacWave>();
		}

		cKel = gameObject.transform.Find("Kel").GetComponent<GacKel>();

		kira      = gameObject.transform.Find("Character/Kira").gameObject;
		cKira     = new UI2DSprite[4];
		cKira[0]  = kira.transform.Find("0").GetComponent<UI2DSprite>();
		cKira[1]  = kira.transform.Find("1").GetComponent<UI2DSprite>();
		cKira[2]  = kira.transform.Find("2").GetComponent<UI2DSprite>();
		cKira[3]  = kira.transform.Find("3").GetComponent<UI2DSprite>();
		kira.SetActive(false);

		cBlueLights = mirrorFrame.GetComponentsInChildren<GacBlueLight>();
		if(cBlueLights != null && cBlueLights.Length > 0){
			for(int i = 0, max = cBlueLights.Length; i < max ; i++){
				cBlueLights[i].gameObject.SetActive(false);
			}
		}

		rootScale = 1.0f;

		cWingLeft = wingLeft.GetComponent<GacWing>();
		cWingRight = wingRight.GetComponent<GacWing>();

		Init();

	}

	void Start() {
	}// Start()


	/// <summary>
	/// Runs the sparkle cross-fade independently of the phase, then advances the state machine once
	/// per frame.
	/// </summary>
	void Update() {
		if(isKira){		//キラ動作
			kiraTime += Time.deltaTime;
			// Sprites 0 and 2 fade opposite to 1 and 3; for example, at kiraTime 0.1 the ratio is
			// 0.25, so on a non-turned pass sprites 0 and 2 are at 0.25 and sprites 1 and 3 at
			// 0.75.
			float ratio = kiraTime/KIRA_TIME;
			if(kiraTurn == false){
				cKira[0].alpha = ratio;
				cKira[1].alpha = 1.0f - ratio;
				cKira[2].alpha = ratio;
				cKira[3].alpha = 1.0f - ratio;
			}else{
				cKira[0].alpha = 1.0f - ratio;
				cKira[1].alpha = ratio;
				cKira[2].alpha = 1.0f - ratio;
				cKira[3].alpha = ratio;
			}
			// At the end of each 0.4 s segment the direction flips and the timer restarts, giving
			// a continuous back-and-forth shimmer.
			if(KIRA_TIME <= kiraTime){
				kiraTurn = !kiraTurn;
				kiraTime = 0.0f;
			}
		}
		ProcPhase();
	}// Update()

	/// <summary>
	/// Returns null when the loader gives no object; otherwise parents it under the scene's "UI
	/// Root" and resets its scale to 1.
	/// </summary>
	public static GacGetEffect createInstance() {
		GameObject prefab = MyUtils.loadResourcePrefab("Gac/GacGetEffect", "Prefab");
		if(prefab == null) return null;

		prefab.transform.parent  = GameObject.Find("UI Root").transform;
		prefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

		return prefab.GetComponent<GacGetEffect>();
	}// createInstance()

	/// <summary>
	/// Same as createInstance, but loads the free-gacha prefab path.
	/// </summary>
	public static GacGetEffect createInstanceFree() {
		GameObject prefab = MyUtils.loadResourcePrefab("Gac/GacGetEffectFree", "Prefab");
		if(prefab == null) return null;

		prefab.transform.parent  = GameObject.Find("UI Root").transform;
		prefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

		return prefab.GetComponent<GacGetEffect>();
	}// createInstance()

	/// <summary>
	/// Must run before Play, because PHASE_MIRROR_INIT reads cutinIndex and later phases read
	/// cardList.
	/// </summary>
	public void SetGachaInfo(GacGetEffect.GACHA_TYPE gType, List<GACHA_INFO> param) {
		gachaType = gType;
		cardList = param;

		LottelyCutin();
	}// SetGachaInfo()

	/// <summary>
	/// Init leaves the phase at PHASE_END, so the phase is set to PHASE_INIT afterward to start the
	/// sequence on the next Update.
	/// </summary>
	public void Play() {
		Init();

		phase = GAC_ANIME_PHASE.PHASE_INIT;
	}// Play()

	public bool IsPlay() {
		return isPlay;
	}// IsPlay()

	/// <summary>
	/// Puts the mirror 1000 units below the centre at unit scale, hides all effect parts, resets
	/// card and timer state, and marks playback active.
	/// </summary>
	void Init() {
		mirrorRoot.transform.localPosition = new Vector3(0.0f, -1000.0f, -2.0f);
		mirrorRoot.transform.localScale    = Vector3.one; 
		mirrorInner.transform.localScale   = Vector3.one; 
		// Values are on a 0–256 scale, so 128 gives half-grey at full alpha.
		SetMirrorColor(128, 128, 128, 1);

		cMirrorWhite.alpha       = 0.0f;

		mirrorInner.SetActive(false);
		mirrorFrame.SetActive(false);
		mirrorWhite.SetActive(false);
		wingLeft.SetActive(false);
		wingRight.SetActive(false);
		flashEffect.SetActive(false);
		rarity.SetActive(false);
		kira.SetActive(false);
		isKira        = false;
		kiraTime      = 0.0f;
		kiraTurn      = false;

		if(cBlueLights != null && cBlueLights.Length > 0) {
			for(int i = 0, max = cBlueLights.Length; i < max ; i++){
				cBlueLights[i].gameObject.SetActive(false);
			}
		}

		nowCard       = 0;

		isPlay        = true;
		wait_time     = 0.0f;

		phase         = GAC_ANIME_PHASE.PHASE_END;
	}// Init()

	/// <summary>
	/// Most timed phases add Time.deltaTime to wait_time, act once it reaches their constant, and
	/// zero it before switching; init steps such as READY and MIRROR_IN_INIT act in a single frame.
	/// </summary>
	void ProcPhase() {
		switch (phase) {
			case GAC_ANIME_PHASE.PHASE_INIT:
				wait_time += Time.deltaTime;
				if(wait_time >= READY_TIME){
					wait_time = 0.0f;
					phase     = GAC_ANIME_PHASE.PHASE_READY;
				}
				break;
			case GAC_ANIME_PHASE.PHASE_READY:
				mirrorRoot.SetActive(true);
				mirrorInner.SetActive(false);
				mirrorFrame.SetActive(false);
				wingLeft.SetActive(false);	
				wingRight.SetActive(false);
				mirrorWhite.SetActive(false);
				phase      = GAC_ANIME_PHASE.PHASE_MIRROR_IN_INIT;
				break;
			case GAC_ANIME_PHASE.PHASE_MIRROR_IN_INIT:
				// Snaps the mirror back below the screen before tweening it up to y 0 over
				// MIRROR_IN_TIME.
				mirrorRoot.transform.localPosition = new Vector3(0.0f, -1000.0f, -2.0f);
				iTween.MoveTo(mirrorRoot, iTween.Hash(
												"y"		, 0.0f,
												"time"	, MIRROR_IN_TIME
												));
				mirrorWhite.SetActive(true);
				cMirrorWhite.alpha       = 0.0f;
				wait_time     = 0.0f;
				phase         = GAC_ANIME_PHASE.PHASE_MIRROR_IN;
				break;
			case GAC_ANIME_PHASE.PHASE_MIRROR_IN:
				wait_time += Time.deltaTime;
				// The white overlay fades in over 0.5 s as the mirror rises; once it reaches full,
				// the frame, wings and inner mirror appear beneath it.
				float whiteRatioIn = wait_time/MIRROR_IN_TIME;
				cMirrorWhite.alpha = whiteRatioIn;
				if(wait_time >= MIRROR_IN_TIME){
					mirrorFrame.SetActive(true);
					wingLeft.SetActive(true);
					wingRight.SetActive(true);
					mirrorInner.SetActive(true);
					wait_time = 0.0f;
					phase     = GAC_ANIME_PHASE.PHASE_MIRROR_WHITE_OUT;
				}
				break;
			case GAC_ANIME_PHASE.PHASE_MIRROR_WHITE_OUT:
				wait_time += Time.deltaTime;
				// Reverses the fade over another 0.5 s; wait_time is not reset here because
				// PHASE_MIRROR_INIT zeroes it.
				float whiteRatioOut = 1.0f - wait_time/MIRROR_IN_TIME;
				cMirrorWhite.alpha = whiteRatioOut;
				if(wait_time >= MIRROR_IN_TIME){
					phase     = GAC_ANIME_PHASE.PHASE_MIRROR_INIT;
				}
				break;
			case GAC_ANIME_PHASE.PHASE_MIRROR_INIT:
				mirrorLight.transform.localPosition = new Vector3(0, -1100.0f, 0);
				mirrorLight.SetActive(false);
				mirrorMask.SetActive(false);
				mirrorRoot.transform.localScale     = Vector3.one; 
				mirrorInner.transform.localScale    = Vector3.one; 
				// StartCoroutine runs the loader up to its first yield immediately, so the first
				// card's sprite is set in this same frame.
				StartCoroutine(LoadCharacterImage());
				cCharaImage.color   = new Color(0.0f, 0.0f, 0.0f, 0.5f);
				cFlashLight.alpha    = 0.0f;
				cWhiteFlash.alpha    = 0.0f;
				flashEffect.SetActive(false);
				rarity.SetActive(false);
				mirrorWhite.SetActive(false);

				// Column 0 of the drawn pattern chooses the first mirror background.
				InitMirrorAndWave( (MIRROR_TYPE)cutinPatternTable[cutinIndex][0] );
				if(cBlueLights != null && cBlueLights.Length > 0) {
					for(int i = 0, max = cBlueLights.Length; i < max ; i++){
						cBlueLights[i].Play();
					}
				}
				SoundPlayer.playSoundSE(SoundDefine.SE.SE_6073_CSP, true, false, false);	//SE_治療モールモニター音３
				wait_time     = 0.0f;
				phase         = GAC_ANIME_PHASE.PHASE_STONE_FLASH;
				break;
			case GAC_ANIME_PHASE.PHASE_STONE_FLASH:
				wait_time += Time.deltaTime;
				if(wait_time >= STONE_FLASH_TIME){
					SoundPlayer.playSoundSE(SoundDefine.SE.SE_6074_CSP, true, false, false);	//SE_治療モールモニター音４
					SetWingMove(true, WING_OPEN1_1_TIME, WING_OPEN1_2_TIME);
					// With these constants, wave 0 plays with 1.05 and 0 and wave 1 with 0.9 and
					// 0.25; wave 2 is skipped because its first value is 0.
					PlayWave(MIRROR_TIME-MIRROR_IN_TIME-0.25f, 0.0f, 
							MIRROR_TIME*0.5f, 0.25f,
							0.0f,0.0f,false);
					wait_time     = 0.0f;
					phase         = GAC_ANIME_PHASE.PHASE_WING_OPEN;
				}
				break;
			case GAC_ANIME_PHASE.PHASE_WING_OPEN:
				wait_time += Time.deltaTime;
				if(wait_time >= MIRROR_TIME){
					// Runs the waves with fReverse set, using 0.5 s segments, as the wings are
					// about to close.
					PlayWave(MIRROR_IN_TIME, 0.0f, MIRROR_IN_TIME, WING_CLOSE_INIT_TIME,
							0.0f,0.0f,true);

					wait_time     = 0.0f;
					phase         = GAC_ANIME_PHASE.PHASE_WING_CLOSE_INIT;
				}
				break;
			case GAC_ANIME_PHASE.PHASE_WING_CLOSE_INIT:
				wait_time += Time.deltaTime;
				if(wait_time >= WING_CLOSE_INIT_TIME){
					SoundPlayer.playSoundSE(SoundDefine.SE.SE_6075_CSP, true, false, false);		// 治療モール開く音
					// When closing, only the second argument (time1) is passed on to the wings.
					SetWingMove(false, WING_CLOSE_TIME, 0.0f);
					wait_time     = 0.0f;
					phase         = GAC_ANIME_PHASE.PHASE_WING_CLOSE;
				}
				break;
			case GAC_ANIME_PHASE.PHASE_WING_CLOSE:
				wait_time += Time.deltaTime;
				// The blur starts 0.8 s after the wings begin closing.
				if(wait_time >= WING_CLOSE_WAIT_TIME){
					mirrorWhite.SetActive(true);
					cBlur.Play();
					wait_time     = 0.0f;
					phase         = GAC_ANIME_PHASE.PHASE_MIRROR_BLUR;
				}
				break;
			case GAC_ANIME_PHASE.PHASE_MIRROR_BLUR:
				// This phase has no timer; it waits until the blur component reports it has
				// stopped, then primes the vibration counters.
				if(cBlur.IsPlay() == false){
					mirrorRoot.transform.localScale = Vector3.one; 
					wait_time     = 0.0f;
					vibeCount     = 0;
					isVibeSE      = true;
					// The Kel cut-in plays only for patterns whose column 1 is not -1.
					if(cutinPatternTable[cutinIndex][1] >= 0) {
						cKel.Play((GacKel.KEL_TYPE)cutinPatternTable[cutinIndex][1]);
					}
					phase         = GAC_ANIME_PHASE.PHASE_MIRROR_VIBE;
				}
				break;
			case GAC_ANIME_PHASE.PHASE_MIRROR_VIBE:
				wait_time += Time.deltaTime;
				// Each vibration cycle lasts 0.85 s (0.4 s shaking plus 0.45 s still); after the
				// second cycle, scales reset and the phase moves on.
				if(wait_time >= (MIRROR_VIBE_TIME+MIRROR_VIBE_WAIT_TIME)) {
					vibeCount++;
					if(vibeCount >= 2){
						mirrorRoot.transform.localScale  = Vector3.one;
						mirrorInner.transform.localScale = Vector3.one;
						wait_time     = 0.0f;
						phase         = GAC_ANIME_PHASE.PHASE_MIRROR_OPEN2_INIT;
					}else{
						// Subtracting instead of zeroing keeps the frame overshoot, so the second
						// cycle stays in step.
						wait_time -= (MIRROR_VIBE_TIME+MIRROR_VIBE_WAIT_TIME);
						isVibeSE = true;
					}
				}
				// In the still part of a cycle the scale is held at 1; the shaking code below runs
				// only during its first 0.4 s.
				if(wait_time >= MIRROR_VIBE_TIME){
					mirrorRoot.transform.localScale = Vector3.one;
				}else{
					const float interval = 0.1f;
					float vibeTime = wait_time;
					// The 0.4 s shake splits into 0.1 s segments numbered 0 to 3; the sound plays
					// on odd segments 1 and 3 and is re-armed on segment 2, giving two hits per
					// cycle.
					int  aline = (int)(vibeTime/interval);
					if(aline > 0){
						vibeTime -= aline*interval;
						if((isVibeSE == true) && ((aline & 1) != 0)){
							SoundPlayer.playSoundSE(SoundDefine.SE.SE_6081_CSP, true, false, false);		//昆布ベキ
							isVibeSE = false;
						}else if((isVibeSE == false) && ((aline & 1) == 0)){
							isVibeSE = true;
						}
					}
					const float start_scale = 1.0f;
					const float end_scale = 1.1f;
					float targetStart = start_scale;
					float targetEnd = end_scale;
					// Even segments go from 1.0 to 1.1 and odd segments from 1.1 back to 1.0.
					if((aline&1) != 0){
						targetStart = end_scale;
						targetEnd = start_scale;
					}
					float vibeRatio = vibeTime/interval; 
					float scaleValue = 1.0f;
					
					targetEnd -= targetStart;
					// An ease-out quadratic curve; for example, at wait_time 0.15 (segment 1,
					// ratio 0.5) the scale is 0.1*0.5*(0.5-2)+1.1 = 1.025.
					scaleValue = -targetEnd * vibeRatio * (vibeRatio - 2.0f) + targetStart;
					mirrorRoot.transform.localScale = new Vector3(scaleValue, scaleValue, scaleValue);
				}

				break;
			case GAC_ANIME_PHASE.PHASE_MIRROR_OPEN2_INIT:
				wait_time += Time.deltaTime;
				// After 1.3 s the mirror switches to the pattern's column 2 type, the wings
				// reopen, and both mirror layers grow to 1.5 after a 0.1 s delay.
				if(wait_time >= WING_OPEN2_INIT_TIME){
					InitMirrorAndWave( (MIRROR_TYPE)cutinPatternTable[cutinIndex][2] );

					SoundPlayer.playSoundSE(SoundDefine.SE.SE_6082_CSP, true, false, false);	//ウィングオープン
					SetWingMove(true, WING_OPEN2_1_TIME, WING_OPEN2_2_TIME);
					float targetScale = 1.5f;
					iTween.ScaleTo(mirrorRoot, iTween.Hash("x",targetScale, "y",targetScale, "z",targetScale,
													"islocal", true,
													"time", MIRROR_SCALEUP_TIME,
													"delay", MIRROR_SCALEUP_DELAY_TIME));
					iTween.ScaleTo(mirrorInner, iTween.Hash("x",targetScale, "y",targetScale, "z",targetScale,
													"islocal", true,
													"time", MIRROR_SCALEUP_TIME,
													"delay", MIRROR_SCALEUP_DELAY_TIME));

					// Waves 0 and 1 run over 0.45 s with values 0.15 and 0.25; wave 2 is skipped.
					PlayWave(MIRROR_SCALEUP_TIME, CHARA_IN_WAIT_TIME,
							MIRROR_SCALEUP_TIME, 0.25f,
							0.0f,0.0f,false);

					// ライトの光り演出
					{
						// Tweens the flash light alpha from 1 to 0 over 0.25 s, starting 0.3 s
						// from now, through the three OnMirrorFlash callbacks on this object.
						iTween.ValueTo(cFlashLight.gameObject, iTween.Hash("from"		, 1.0f,
								"to"		, 0.0f,
								"time"		, FLASH_MIRROR_TIME,
								"delay"		, MIRROR_SCALEUP_DELAY_TIME + 0.2f,
								"onstart"	, "OnStartMirrorFlash",
								"onstarttarget" , this.gameObject,
								"onupdate"	, "OnUpdateMirrorFlash",
								"onupdatetarget" , this.gameObject,
								"oncomplete"	, "OnEndMirrorFlash",
								"oncompletetarget"	, this.gameObject
								));
					}
					wait_time     = 0.0f;
					phase         = GAC_ANIME_PHASE.PHASE_WING_OPEN2;
				}
				break;
			case GAC_ANIME_PHASE.PHASE_WING_OPEN2:
				wait_time += Time.deltaTime;
				if(wait_time >= WING_OPEN2_WAIT_TIME){
					wait_time   = 0.0f;
					phase       = GAC_ANIME_PHASE.PHASE_CHARA_INIT;
				}
				break;
			case GAC_ANIME_PHASE.PHASE_CHARA_INIT:
				// With more than one card, the white-out and wave timings are halved; for example,
				// the white fade takes 0.7 s instead of 1.4 s.
				float fTimeRatio = 1.0f;
				if(cardList.Count > 1){
					fTimeRatio = 0.5f;
				}
				PlayWave(WHITE_OUT_TIME*fTimeRatio, 0.0f,
						WHITE_OUT_TIME*fTimeRatio, 0.4f*fTimeRatio,
						1.25f*fTimeRatio,0.8f*fTimeRatio,false);
				// The character starts at zero scale and fully transparent, one depth above the
				// mirror layers set here at 105.
				charaImage.SetActive(true);
				charaImage.transform.localPosition = new Vector3(0f, 0.0f, -2.0f);
				charaImage.transform.localScale    = new Vector3(0f, 0f, 0f); 
				cCharaImage.depth                  = 105;
				cCharaImage.color                  = new Color(1.0f, 1.0f, 1.0f, 0.0f);
				// OnStartMirrorFlash resets this alpha to 0, so the fade to 0.5 starts for the
				// first card; on later cards the earlier fade has left it raised, so no new fade
				// starts.
				if(cWhiteFlash.alpha == 0.0f){
					iTween.ValueTo(cWhiteFlash.gameObject, iTween.Hash("from"		, 0.0f,
								"to"			, 0.5f,
								"time"			, WHITE_OUT_TIME*fTimeRatio,
								"onupdate"		, "OnUpdateWhiteFlash",
								"onupdatetarget", gameObject,
								"oncomplete"	, "OnEndWhiteFlash",
								"oncompletetarget"	 , gameObject
								));
				}

				wait_time = 0.0f;
				phase     = GAC_ANIME_PHASE.PHASE_CHARA_IN_WAIT;
				break;
			case GAC_ANIME_PHASE.PHASE_CHARA_IN_WAIT:
				wait_time += Time.deltaTime;
				if(wait_time >= CHARA_IN_WAIT_TIME){
					SoundPlayer.playSoundSE(SoundDefine.SE.SE_6069_CSP, true, false, true);	// テレンッ、メガネクイッ

					// The grow-in lasts 0.3 + 1.35 = 1.65 s for a single card and 0.3 + 0.675 =
					// 0.975 s for several.
					float fScaleTime = 1.0f;
					if(cardList.Count > 1){
						fScaleTime = 0.5f;
					}
					iTween.ScaleTo(charaImage, iTween.Hash(
													"x"		, 1.0f,
													"y"		, 1.0f,
													"z"		, 1.0f,
													"islocal", true,
													"time"	, CHARA_IN_TIME + CHARA_SCALEUP_TIME*fScaleTime
													));
					wait_time = 0.0f;
					phase     = GAC_ANIME_PHASE.PHASE_CHARA_IN;
				}
				break;
			case GAC_ANIME_PHASE.PHASE_CHARA_IN:
				wait_time += Time.deltaTime;
				float alphaChara = wait_time/CHARA_IN_TIME;
				if(alphaChara > 1.0f){
					alphaChara = 1.0f;
				}
				cCharaImage.alpha = alphaChara;
				if(wait_time >= CHARA_IN_TIME){
					// Rarity 2 or lower gets one reveal sound; higher rarities get the other.
					if(cardList[nowCard].rarity <= 2)
						SoundPlayer.playSoundSE(SoundDefine.SE.SE_6060_CSP, true, false, true);	// ★２ポーン
					else
						SoundPlayer.playSoundSE(SoundDefine.SE.SE_6059_CSP, true, false, true);	// ★３シュワワン

					cCharaImage.alpha = 1.0f;
					rarity.SetActive(true);
					rarity.transform.localPosition = new Vector3(0.0f, -150.0f, 0.0f);;
					cRarity.alpha = 0.0f;
					SetRarityImage(cardList[nowCard].rarity, cardList[nowCard].attribute);
					// The emblem drops from -150 to -250 and settles at -200 over 0.9 s, each
					// offset scaled by rootScale.
					Vector3[] path = new Vector3[4];
					path[0].Set(0f, -150.0f * rootScale, 0f);
					path[1].Set(0f, -200.0f * rootScale, 0f);
					path[2].Set(0f, -250.0f * rootScale, 0f);
					path[3].Set(0f, -200.0f * rootScale, 0f);
					iTween.MoveTo(rarity, iTween.Hash(
													"path"	, path,
													"time"	, 0.9f,
													"islocal", true
													));

					// キラ演出
					kira.SetActive(true);
					// Sparkles draw one depth above the character so they overlay it.
					for(int i = 0, max = cKira.Length; i < max ; i++) {
						cKira[i].depth = cCharaImage.depth + 1;
					}
					isKira     = true;
					kiraTime   = 0.0f;
					kiraTurn   = false;

					wait_time = 0.0f;
					phase = GAC_ANIME_PHASE.PHASE_WAIT;
				}
				break;
			case GAC_ANIME_PHASE.PHASE_WAIT:
				wait_time += Time.deltaTime;
				// The emblem fades in over RARITY_IN_TIME.
				float ratio = wait_time / RARITY_IN_TIME;
				if(ratio < 0f){
					ratio = 0f;
				}
				cRarity.alpha = ratio;

				// For new cards, the NEW GET effect starts after the emblem has faded in, and only
				// while GacNewGet reports its phase as "end".
				if(cardList[nowCard].newFlag && (RARITY_IN_TIME <= wait_time) && (cNewGet.GetPhase() == "end")){
					cNewGet.Play();
				}

				// Each card stays on screen for WAIT_TIME (1.8 s) from the moment its emblem
				// appears.
				if(wait_time >= WAIT_TIME){
					nowCard++;
					iTween.Stop(charaImage);
					iTween.Stop(rarity);
					// After the last card, the notice label appears and the machine stops in
					// PHASE_END; otherwise the card-specific effects are cleared before the
					// fade-out.
					if(cardList.Count <= nowCard){
						noticeLabel.SetActive(true);
						phase = GAC_ANIME_PHASE.PHASE_END;
					}else{
						rarity.SetActive(false);
						cNewGet.Init();
						kira.SetActive(false);
						isKira     = false;
						wait_time = 0.0f;
						phase = GAC_ANIME_PHASE.PHASE_CHARA_OUT;
					}

				}
				break;
				case GAC_ANIME_PHASE.PHASE_CHARA_OUT:
				wait_time += Time.deltaTime;
				// Over 0.35 s the character grows from 1.0 to 1.5 while fading to transparent;
				// halfway through it is at scale 1.25 and alpha 0.5.
				float logomarkalpha = wait_time/CHARA_OUT_TIME;
				if(logomarkalpha > 1.0f){
					logomarkalpha = 1.0f;
				}
				float logomarkScale = (1.0f + 0.5f*logomarkalpha);
				charaImage.transform.localScale = new Vector3(logomarkScale, logomarkScale, logomarkScale);
				cCharaImage.alpha = 1.0f - logomarkalpha;
				if(wait_time >= CHARA_OUT_TIME){
					charaImage.SetActive(false);
					// nowCard has already moved on, so this loads the next card before
					// PHASE_CHARA_INIT reactivates the image.
					StartCoroutine(LoadCharacterImage());
					wait_time = 0.0f;
					phase = GAC_ANIME_PHASE.PHASE_CHARA_INIT;
				}
				break;
			case GAC_ANIME_PHASE.PHASE_END:
				wait_time += Time.deltaTime;
				// The notice label fades from 1 to 0 over 0.8 s and then jumps back to 1,
				// repeating as a blink while the machine idles.
				noticeAlpha = 1f - wait_time/NOTICE_TIME;
				if(noticeAlpha < 0f) {
					noticeAlpha = 1f ;
					wait_time   = 0f ;
				}
				cNoticeLabel.alpha = noticeAlpha;
				// Being set every frame spent here is what ends IsPlay for callers.
				isPlay        = false;
				break;
		}// switch (phase)
	}// ProcPhase()

	/// <summary>
	/// Tints every cached mirror sprite except cMirrorWhite, clamping negative inputs to 0 and
	/// dividing colour channels by 256.
	/// </summary>
	void SetMirrorColor(float r, float g, float b, float a){
		if(cMirrorImages == null) {
			return ;
		}
		if(r < 0f)     r = 0f ;
		if(g < 0f)     g = 0f ;
		if(b < 0f)     b = 0f ;
		if(a < 0f) {
			a = 0f ;
		}

		for(int i = 0, max = cMirrorImages.Length; i < max; i++) {
			// イルミネーションの色が最初表示バグるので描画から抜く
			if(cMirrorImages[i].Equals(cMirrorWhite)) {
				continue;
			}

			// The three-argument Color has alpha 1; the separate alpha assignment then applies the
			// requested opacity.
			cMirrorImages[i].color = new Color(r / 256, g / 256, b / 256);
			cMirrorImages[i].alpha = a;

		}
	}// SetMirrorColor()

	/// <summary>
	/// Returns without effect unless both wing components were found.
	/// </summary>
	void SetWingMove(bool fOpen, float time1, float time2){
		if( (cWingRight == null) || (cWingLeft == null) ){
			return;
		}

		// Opening uses the WING_OPEN1 timings for both wings; closing passes time1 to each wing.
		if(fOpen){
			cWingLeft.OpenWing(WING_OPEN1_1_TIME, WING_OPEN1_2_TIME);
			cWingRight.OpenWing(WING_OPEN1_1_TIME, WING_OPEN1_2_TIME);
		}else{
			cWingLeft.CloseWing(time1);
			cWingRight.CloseWing(time1);
		}

	}

	/// <summary>
	/// Builds a sprite covering the whole texture of the current card, pivoted at its bottom-left
	/// corner at 100 pixels per unit, sizes the widget to the texture, and hides the character.
	/// </summary>
	void SetCharacterImage(){
		Texture2D cardTexture2D = CardUtility.LoadCharacterImage(cardList[nowCard].cardId);
		Sprite    cardSprite    = Sprite.Create(cardTexture2D, new Rect(0f, 0f, cardTexture2D.width, cardTexture2D.height), new Vector2(0f, 0f), 100f);
		cCharaImage.sprite2D = cardSprite;
		cCharaImage.width    = cardTexture2D.width;
		cCharaImage.height   = cardTexture2D.height;
		cardTexture2D = null;
		charaImage.SetActive(false);
	}// SetCharacterImage()

	/// <summary>
	/// Does the same work as SetCharacterImage before yielding once, so when started as a coroutine
	/// the image is ready in the same frame.
	/// </summary>
	IEnumerator LoadCharacterImage() {
		Texture2D cardTexture2D = CardUtility.LoadCharacterImage(cardList[nowCard].cardId);
		Sprite    cardSprite    = Sprite.Create(cardTexture2D, new Rect(0f, 0f, cardTexture2D.width, cardTexture2D.height), new Vector2(0f, 0f), 100f);
		cCharaImage.sprite2D = cardSprite;
		cCharaImage.width    = cardTexture2D.width;
		cCharaImage.height   = cardTexture2D.height;
		cardTexture2D = null;
		charaImage.SetActive(false);
		yield return null;
	}// LoadCharacterImage()

	/// <summary>
	/// Looks up the emblem sprite name from the rarity and the element narrowed to sbyte.
	/// </summary>
	void SetRarityImage(int rare, int element) {
		cRarity.spriteName = CardUtility.GetEmblemImageName(rare, (sbyte)element);
	}// SetRarityImage()

	/// <summary>
	/// GOLD uses the gold background with yellow waves; RAINBOW and any other value use blue waves
	/// with their own backgrounds.
	/// </summary>
	void InitMirrorAndWave(MIRROR_TYPE mType){
		switch(mType){
		case MIRROR_TYPE.GOLD:
			cMirrorBg.spriteName = "gacha_mirrorG";
			InitWaveAnime(GacWave.WAVE_TYPE.YELLOW);
			break;
		case MIRROR_TYPE.RAINBOW:
			cMirrorBg.spriteName = "gacha_mirrorR";
			InitWaveAnime(GacWave.WAVE_TYPE.BLUE);
			break;
		default:
			cMirrorBg.spriteName = "gacha_mirror";
			InitWaveAnime(GacWave.WAVE_TYPE.BLUE);
			break;
		}
	}

	void InitWaveAnime(GacWave.WAVE_TYPE wType){
	}

	/// <summary>
	/// Each of the three wave slots receives its value pair and fReverse, but only when the slot
	/// exists and its first value is above zero.
	/// </summary>
	void PlayWave(
				float ws1, float wd1,
				float ws2, float wd2,
				float ws3, float wd3,
				bool fReverse
				){
		if(cWave == null){
			return;
		}

		if( (cWave[0] != null) && (ws1 > 0.0f) ){
			cWave[0].Play(ws1, wd1, fReverse);
		}

		if( (cWave[1] != null) && (ws2 > 0.0f) ){
			cWave[1].Play(ws2, wd2, fReverse);
		}

		if( (cWave[2] != null) && (ws3 > 0.0f) ){
			cWave[2].Play(ws3, wd3, fReverse);
		}


	}

	/// <summary>
	/// The iTween start callback resets the white flash to 0, shows the flash light at full alpha,
	/// and turns on the mirror light, mask and silhouette effect.
	/// </summary>
	void OnStartMirrorFlash() {
		if(cFlashLight == null) return;
		cWhiteFlash.alpha   = 0.0f;
		cFlashLight.alpha   = 1.0f;
		mirrorLight.SetActive(true);
		mirrorMask.SetActive(true);
		flashEffect.SetActive(true);
	}// OnStartMirrorFlash()

	/// <summary>
	/// Receives each interpolated alpha from the flash value tween.
	/// </summary>
	void OnUpdateMirrorFlash(float value) {
		if(cFlashLight == null) return;
		cFlashLight.alpha = value;
	}// OnUpdateMirrorFlash()

	/// <summary>
	/// Hides the light and mask and stops tweens on the flash light object; the silhouette effect
	/// stays active.
	/// </summary>
	void OnEndMirrorFlash() {
		if(cFlashLight == null) return;
		mirrorMask.SetActive(false);
		mirrorLight.SetActive(false);
		iTween.Stop(cFlashLight.gameObject);
	}// OnEndMirrorFlash()

	/// <summary>
	/// Receives each interpolated alpha, from 0 to 0.5, from the white-out tween.
	/// </summary>
	void OnUpdateWhiteFlash(float value) {
		if(cWhiteFlash == null) return;
		cWhiteFlash.alpha = value;
	}// OnUpdateWhiteFlash()

	void OnEndWhiteFlash() {
		if(cWhiteFlash == null) return;
		iTween.Stop(cWhiteFlash.gameObject);
	}// OnEndWhiteFlash()

	/// <summary>
	/// Draws cutinIndex at random from the patterns whose required rarity in the gachaType row is
	/// at most the last card's rarity, capped at 4. For example, a STONE draw whose last card has
	/// rarity 3 can get indices 0, 1, 3 or 6.
	/// </summary>
	public void LottelyCutin() {
		cutinIndex = 0;
		// A null or empty list, or a gachaType with no table row, leaves index 0.
		if(cardList == null) { return; }
		if(cardList.Count <= 0) { return; }
		int maxRarity = cardList[ cardList.Count - 1 ].rarity;	//最終カードのレアリティで
		if(maxRarity > 4 ){
			maxRarity = 4;
		}
		var lotteryList = new List<int> {};
		int pattern = (int)this.gachaType;
		if( pattern < 0 || pattern >= cutinRarityTable.Length) { return; }
		// If no entry qualifies, such as a STONE draw whose last card has rarity 1, cutinIndex
		// stays 0.
		for(int index=0, len = cutinRarityTable[pattern].Length; index<len; ++index){
			if(cutinRarityTable[pattern][index] <= maxRarity) {
				lotteryList.Add(index);
			}
		}
		if(lotteryList.Count>0){
			int lotteryIndex = Random.Range(0, lotteryList.Count);
			this.cutinIndex = lotteryList[lotteryIndex];
		}
		if( cutinIndex > cutinPatternTable.Length ) {
			cutinIndex = cutinPatternTable.Length - 1 ;
		}
		lotteryList.Clear();
		lotteryList = null;
	}

	/// <summary>
	/// Only records the request, which callers read through IsSkip.
	/// </summary>
	public void OnSkipButtonClicked() {
		isSkip = true;
	}
	public bool IsSkip() {
		return isSkip;
	}
}// GacGetEffect
