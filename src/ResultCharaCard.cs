/*
 * Plays one card's result animation: the prefab fades and slides in, then its experience bar
 * counts up through any level-ups and settles on the leftover fraction. Update runs a string-keyed
 * phase machine every frame. Play starts the fade-in, PlayCount starts the count, and both end
 * back at PHASE_END, which callers can poll through GetPhase. SetCardInfo must run before
 * PlayCount, because the count reads the card table and the gained, current and needed experience
 * it stores. Each level-up passes through an icon squash, flash and shrink before returning to
 * count initialisation.
 */
using UnityEngine;

/// <summary>
/// リザルトキャラクター(カード)<br />
/// <br />
/// [制御]<br />
/// 初期化(移動)->フェードイン(自身)->演出(カード-経験値バー-演出含む)
/// <br />
/// ・制御用クラス<br />
/// 　TUTORIAL_SUGOROKU_SCENE：チュートリアルスゴロクシーン<br />
/// 　SUGOROKU_SCENE          ：スゴロクシーン<br />
/// 　Test_ResultControl      ：仮実装(テストUI)<br />
/// </summary>
public class ResultCharaCard : MonoBehaviour {
	/// <summary>
	/// フェーズ名称：初期化
	/// </summary> 
	public const string PHASE_INIT					= "init";
	/// <summary>
	/// フェーズ名称：フェードイン
	/// </summary> 
	public const string PHASE_FADE_IN				= "fade_in";

	/// <summary>
	/// フェーズ名称：カウント-初期化
	/// </summary> 
	public const string PHASE_COUNT_INIT			= "count_init";
	/// <summary>
	/// フェーズ名称：カウント
	/// </summary> 
	public const string PHASE_COUNT					= "count";
	/// <summary>
	/// フェーズ名称：カウント終了
	/// </summary> 
	public const string PHASE_COUNT_REST			= "count_rest";
	/// <summary>
	/// フェーズ名称：アイコン縮小-初期化
	/// </summary> 
	public const string PHASE_SCALE_DOWN_INIT		= "scale_down_init";
	/// <summary>
	/// フェーズ名称：アイコン縮小
	/// </summary> 
	public const string PHASE_SCALE_DOWN			= "scale_down";
	/// <summary>
	/// フェーズ名称：アイコン拡大-初期化
	/// </summary> 
	public const string PHASE_SCALE_UP_INIT			= "scale_up_init";
	/// <summary>
	/// フェーズ名称：アイコン拡大
	/// </summary> 
	public const string PHASE_SCALE_UP				= "scale_up";
	/// <summary>
	/// フェーズ名称：アイコン縮小-初期化
	/// </summary> 
	public const string PHASE_SCALE_DOWN_2_INIT		= "scale_down_2_init";
	/// <summary>
	/// フェーズ名称：アイコン縮小
	/// </summary> 
	public const string PHASE_SCALE_DOWN_2			= "scale_down_2";

	/// <summary>
	/// フェーズ名称：終了
	/// </summary> 
	public const string PHASE_END					= "end";

	// 時間
	// 徐々にエラー吐き出すようになってきたので、定数にしユーザーがなんか変更されないようにしておく
	private const float FADE_IN_TIME				= 0.5f;	// フェードイン時間(秒)
	/// <summary>
	/// Time for the bar to fill from 0 to 1 during a count.
	/// </summary>
	private const float COUNT_TIME					= 0.2f;	// カウント時間(秒)

	private const float SCALE_DOWN_TIME				= 0.1f;	// アイコン縮小時間(秒)
	private const float SCALE_UP_TIME				= 0.1f;	// アイコン拡大時間(秒)
	private const float SCALE_DOWN_2_TIME			= 0.3f;	// アイコン縮小2時間(秒)

	// オブジェクト
	private GameObject goCardIcon;			// アイコン
	private GameObject goWhite;				// 白
	private GameObject goLevelUp;			// LvUpキャプション

	// [Component] UI
	private UIPanel cPanelMain;				// Main(初期パネル)
	private ItemIcon cCardIcon;				// アイコン
	private UI2DSprite cWhite;				// 白
	private UILabel cLevel;					// レベル
	private UISlider cExpBar;				// 経験値バー
	private UISprite cLevelUp;				// LvUp
	private UISprite cLevelUpWhite;			// LvUp-白文字

	// [Control]
	private Sugoroku.Card.CardApplicationContext cardAppContext;
	private Sugoroku.Card.CardApplicationService cardAppService;
	private Sugoroku.Api.Db.User.UserCardTableEntity cardTable;

	// フェーズ
	private string phase;					// フェーズ

	// 制御用
	private float waitTime;					// 待ち時間
	/// <summary>
	/// Only Id and Level are filled in; Level is the shown level and is raised by one for each
	/// level-up during the count.
	/// </summary>
	private CARD_INFO cardInfo;				// カード情報
	/// <summary>
	/// Experience into the current level; set to 0 after a level-up, or to needExp when the
	/// rarity's max level is reached.
	/// </summary>
	private long nowExp;					// 現在経験値
	private long needExp;					// 必要経験値
	/// <summary>
	/// Gained experience still to animate; reduced by the amount each completed level uses.
	/// </summary>
	private long getExp;					// 獲得経験値
	/// <summary>
	/// Final bar fill for the last partial level; at most 1, because it is only set when the gain
	/// fits within the level.
	/// </summary>
	private float restValue;				// 終了(余り-Value)

	/// <summary>
	/// リザルトキャラクター(共通ステータス)が持つ情報
	/// </summary>
	public struct CARD_INFO {
		/// <summary>
		/// カードID
		/// </summary>
		public int Id;
		/// <summary>
		/// レベル
		/// </summary>
		public uint Level;
		/// <summary>
		/// 成長率
		/// </summary>
		public uint GrowLevel;
		/// <summary>
		/// 次のレベルまでの経験値
		/// </summary>
		public int RestExp;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake() {
		// The context and the service built over its master card dictionary supply needed
		// experience, max-level checks and master card rarity to the count phases.
		cardAppContext = GameObject.Find("Card Application Context").GetComponent<Sugoroku.Card.CardApplicationContext>();
		cardAppService = new Sugoroku.Card.CardApplicationService(cardAppContext.MasterCardDictionary);

		cPanelMain			= this.gameObject.GetComponent<UIPanel>();
		goCardIcon			= this.gameObject.transform.Find("Icon").gameObject;
		cCardIcon			= goCardIcon.GetComponent<ItemIcon>();
		cLevel				= goCardIcon.transform.Find("Level/Value").GetComponent<UILabel>();
		cExpBar				= this.gameObject.transform.Find("Bar").GetComponent<UISlider>();
		goWhite				= this.gameObject.transform.Find("Icon/White").gameObject;
		cWhite				= goWhite.GetComponent<UI2DSprite>();
		goLevelUp			= this.gameObject.transform.Find("LevelUp").gameObject;
		cLevelUp			= goLevelUp.transform.Find("Caption").GetComponent<UISprite>();
		cLevelUpWhite		= goLevelUp.transform.Find("Shine").GetComponent<UISprite>();

		// Init leaves the card transparent and in PHASE_END, so nothing animates until Play or
		// PlayCount is called.
		Init();
	}

	/// <summary>
	/// 開始
	/// </summary>
	private void Start() {
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update () {
		ProcPhase();
	}

	/// <summary>
	/// 生成
	/// </summary>
	/// <returns></returns>
	public static ResultCharaCard createInstance(GameObject parent) {
		// Returns null when the prefab cannot be loaded; otherwise the card is parented and scaled
		// to 0.9.
		GameObject result = MyUtils.loadResourcePrefab ("Result/ResultWindow/ResultCharaCard", "Prefab");
		if(result == null) {
			return null;
		}
		result.transform.parent = parent.transform;
		result.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
		return result.GetComponent<ResultCharaCard>();
	}

	/// <summary>
	/// 再生
	/// </summary>
	public void Play() {
		// Takes effect on the next Update; PHASE_INIT runs Init again, so the card becomes
		// transparent before fading in.
		phase					= PHASE_INIT;
	}

	/// <summary>
	/// 再生-カウント
	/// </summary>
	public void PlayCount() {
		// Skips the fade-in and starts the bar count on the next Update.
		phase					= PHASE_COUNT_INIT;
	}

	/// <summary>
	/// フェーズ取得
	/// </summary>
	public string GetPhase() {
		return phase;
	}

	/// <summary>
	/// カード情報を設定する
	/// </summary>
	/// <param name="info">カード情報</param>
	/// <param name="exp">獲得経験値</param>
	public void SetCardInfo(Sugoroku.Api.Db.User.UserCardTableEntity info, long exp) {
		cardTable			= info;
		
		getExp				= exp;

		// [Update] UI
		cardInfo			= new CARD_INFO();		// #Refactoring
		cardInfo.Id			= info.CardId;
		cardInfo.Level		= info.Level;
		// Both values are relative to the current level; their ratio is the starting bar fill,
		// e.g. nowExp 30 and needExp 120 give 0.25.
		nowExp				= cardAppService.CalculateRelativeCurrentExp(cardTable);
		needExp				= cardAppService.CalculateRelativeNecessaryExp(cardTable);

		cCardIcon.changeIcon (ItemIcon.Category.Card, cardInfo.Id);
		cLevel.text			= cardInfo.Level.ToString();
		
		// A card already at max level shows a full bar instead of the ratio.
		if(cardAppService.IsMaxLevel(cardTable)) {
			cExpBar.sliderValue	= 1.0f;
		} else {
			cExpBar.sliderValue	= (float)nowExp / (float)needExp;
		}
	}

	//-----------------------------------------------------------------------
	// private
	//-----------------------------------------------------------------------

	/// <summary>
	/// 初期化
	/// </summary>
	private void Init() {
		// waitTime is zeroed here because the fade-in accumulates from it.
		cPanelMain.alpha			= 0.0f;

		goWhite.SetActive(false);
		cWhite.alpha				= 0.0f;

		goLevelUp.SetActive(false);
		cLevelUp.alpha				= 0.0f;

		waitTime					= 0.0f;
		phase						= PHASE_END;
	}

	/// <summary>
	/// フェーズ処理
	/// </summary>
	private void ProcPhase() {
		// Only one branch runs per frame, so each *_INIT phase runs exactly once and its follow-up
		// phase starts on the next frame.
		if(phase == PHASE_INIT) {
			//-------------------------
			// 初期化
			//-------------------------
			Init();

			// MoveFrom starts the card 70 units below its current local y and brings it back over
			// the fade-in time, in step with the alpha ramp.
			iTween.MoveFrom(this.gameObject, iTween.Hash(
				"y", (this.gameObject.transform.localPosition.y - 70.0f),
				"time", FADE_IN_TIME,
				"islocal", true,
				"easetype", iTween.EaseType.linear
			));
			
			phase					= PHASE_FADE_IN;
		} else if(phase == PHASE_FADE_IN) {
			//-------------------------
			// フェードイン
			//-------------------------
			waitTime				+= Time.deltaTime;
			
			// Alpha follows elapsed time, e.g. 0.25 s gives 0.5.
			float alpha				= waitTime / FADE_IN_TIME;
			cPanelMain.alpha		= alpha;

			// The fade-in ends in PHASE_END rather than the count, so PlayCount is needed to start
			// the bar.
			if(FADE_IN_TIME <= waitTime) {
				// フェードイン終了
				phase				= PHASE_END;
			}
		} else if(phase == PHASE_COUNT_INIT) {
			//-------------------------
			// カウント-初期化
			//-------------------------
			needExp					= cardAppService.CalculateRelativeNecessaryExp(cardTable, (uint)cardInfo.Level);
			// This phase is re-entered after every level-up, so the label shows the raised level
			// and needExp has just been recomputed for that level.
			cLevel.text				= cardInfo.Level.ToString();

			goWhite.SetActive(false);
			cWhite.alpha			= 0.0f;

			goLevelUp.SetActive(false);
			cLevelUp.alpha			= 0.0f;
			// The white caption starts opaque but stays hidden while its parent goLevelUp is
			// inactive.
			cLevelUpWhite.alpha		= 1.0f;

			// The count resumes from the bar's current fill, e.g. a fill of 0.25 gives 0.05 s;
			// after a level-up the fill is 0, so it starts from 0.
			waitTime				= (cExpBar.sliderValue / 1.0f) * COUNT_TIME;
			Log.i("["+cardTable.CardId+"] lv["+cardTable.Level+"] get["+getExp+"]/need["+needExp+"]");

			// The rarity from the master card's Rare value supplies MaxLevel, which ends the count
			// even when the service's own max-level check is false.
			Sugoroku.Api.Db.Master.MasterCardTableEntity master = cardAppContext.GetMasterCard(cardTable.CardId);
			Sugoroku.Card.Rarity.CardRarity rarity = Sugoroku.Card.Rarity.CardRarity.getInstance( (byte) master.Rare );
			// Three outcomes: no count at max level; a gain that fits in the rest of this level
			// animates to the leftover fraction; otherwise exactly the amount that completes the
			// level is spent and the bar counts to full. E.g. nowExp 30, needExp 120 and getExp 50
			// give restValue 80/120 ≈ 0.667; with getExp 200, 90 is spent and 110 carries into the
			// next pass.
			if(cardAppService.IsMaxLevel(cardTable) || cardInfo.Level >= rarity.MaxLevel) {
				// 経験値バーカウント加算無し
				phase				= PHASE_END;
			} else if(getExp <= (needExp - nowExp)) {
				// 余り
				restValue		=(float)(getExp + nowExp) / (float)needExp;
				// A gain exactly equal to the remaining need lands here with restValue 1, so the
				// bar fills but no level-up plays.
				phase				= PHASE_COUNT_REST;
			} else {
				// カウント
				getExp				-= (needExp - nowExp);	// 経験値尽きるまでカウントを回す
				phase				= PHASE_COUNT;
			}
		} else if(phase == PHASE_COUNT) {
			//-------------------------
			// カウント
			//-------------------------
			waitTime				+= Time.deltaTime;
			
			// The fill depends only on time, not on experience amounts, so one level takes at most
			// 0.2 s, and less when the bar starts partly filled.
			float cardExp			= (waitTime / COUNT_TIME);
			cExpBar.sliderValue		= cardExp;
			
			if(COUNT_TIME <= waitTime) {
				// カウント終了
				// カード-カウント終了
				cardInfo.Level++;
				Sugoroku.Api.Db.Master.MasterCardTableEntity master = cardAppContext.GetMasterCard(cardTable.CardId);
				Sugoroku.Card.Rarity.CardRarity rarity = Sugoroku.Card.Rarity.CardRarity.getInstance( (byte) master.Rare );
				// At the rarity's max level the bar stays full and nowExp equals needExp, so the
				// next COUNT_INIT ends the count; otherwise the bar empties for the next level.
				if(cardInfo.Level >= rarity.MaxLevel) {
					cExpBar.sliderValue = 1.0f;
					nowExp					= needExp;
				} else {
					cExpBar.sliderValue		= 0.0f;
					nowExp					= 0;
				}
				// Every level-up plays the icon animation before counting resumes.
				phase					= PHASE_SCALE_DOWN_INIT;
			}
		} else if(phase == PHASE_COUNT_REST) {
			//-------------------------
			// カウント-余り
			//-------------------------
			waitTime				+= Time.deltaTime;
			
			float cardRestExp		= (waitTime / COUNT_TIME);
			cExpBar.sliderValue		= cardRestExp;

			// The rest count stops on the first frame the fill reaches or passes restValue.
			if(restValue <= cardRestExp) {
				// カード余りカウント終了
				phase				= PHASE_END;
			}
		} else if(phase == PHASE_SCALE_DOWN_INIT) {
			//-------------------------
			// アイコン縮小-初期化
			//-------------------------
			// アイコン演出開始(縮小)
			iTween.ScaleTo(goCardIcon, iTween.Hash(
				"x", 0.0f, "y", 0.8f,
				"time", SCALE_DOWN_TIME,
				"easetype", iTween.EaseType.linear
			));
			
			// waitTime is reset after each tween starts, so the following wait phase times that
			// tween from zero.
			waitTime				= 0.0f;
			phase					= PHASE_SCALE_DOWN;
		} else if(phase == PHASE_SCALE_DOWN) {
			//-------------------------
			// アイコン縮小
			//-------------------------
			waitTime				+= Time.deltaTime;
			
			// The wait phases only time the running tween and change no values themselves.
			if(SCALE_DOWN_TIME <= waitTime) {
				phase				= PHASE_SCALE_UP_INIT;
			}
		} else if(phase == PHASE_SCALE_UP_INIT) {
			//-------------------------
			// アイコン拡大-初期化
			//-------------------------
			// アイコン演出開始(拡大)
			iTween.ScaleTo(goCardIcon, iTween.Hash(
				"x", 1.1f, "y", 1.1f,
				"time", SCALE_UP_TIME,
				"easetype", iTween.EaseType.linear
			));
			
			// 白UI表示
			goWhite.SetActive(true);
			
			// LvUpキャプション表示
			goLevelUp.SetActive(true);
			
			// SE：カードレベル
			SoundPlayer.playSoundSE(SoundDefine.SE.SE_050, true, false, false);
			
			// The white overlay and caption are now active but still at alpha 0 from COUNT_INIT;
			// PHASE_SCALE_UP fades them in.
			waitTime				= 0.0f;
			phase					= PHASE_SCALE_UP;
		} else if(phase == PHASE_SCALE_UP) {
			//-------------------------
			// アイコン拡大
			//-------------------------
			waitTime				+= Time.deltaTime;
			
			// 白UI
			float alpha				= waitTime / SCALE_UP_TIME;
			// One ratio drives both the white overlay and the caption, reaching 1 after 0.1 s.
			cWhite.alpha			= alpha;
			
			// LvUpキャプション
			cLevelUp.alpha			= alpha;
			
			if(SCALE_UP_TIME <= waitTime) {
				phase				= PHASE_SCALE_DOWN_2_INIT;
			}
		} else if(phase == PHASE_SCALE_DOWN_2_INIT) {
			//-------------------------
			// アイコン縮小2-初期化
			//-------------------------
			// アイコン演出開始(縮小)
			iTween.ScaleTo(goCardIcon, iTween.Hash(
				"x", 1.0f, "y", 1.0f,
				"time", SCALE_DOWN_2_TIME,
				"easetype", iTween.EaseType.linear
			));
			
			// LvUpキャプション(白)表示
			cLevelUpWhite.alpha		= 1.0f;
			
			// The icon tweens back to scale 1 over 0.3 s while the next phase fades the white
			// elements out.
			waitTime				= 0.0f;
			phase					= PHASE_SCALE_DOWN_2;
		} else if(phase == PHASE_SCALE_DOWN_2) {
			//-------------------------
			// アイコン縮小2
			//-------------------------
			waitTime				+= Time.deltaTime;
			
			// 白UI
			float alpha				= 1.0f - (waitTime / SCALE_UP_TIME);
			// The white overlay and the white caption fade together.
			cWhite.alpha			= alpha;
			
			// LvUpキャプション(白文字)
			cLevelUpWhite.alpha		= alpha;
			
			// Loops back to COUNT_INIT, which decides whether more experience remains to count at
			// the new level.
			if(SCALE_DOWN_2_TIME <= waitTime) {
				// アイコン演出終了
				// 経験値バーカウント開始
				phase				= PHASE_COUNT_INIT;
			}
		}
	}
}
