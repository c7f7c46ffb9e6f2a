/*
 * Sequences the stage-clear effect. Play(first) starts the StageClear text and waits for its phase
 * to reach end. When first is set, it then plays the first-clear sound and the FirstClear
 * animation and waits for those too. Finally it turns on a looping sparkle and waits 2 s before
 * reaching PHASE_END. Update runs the sparkle cross-fade apart from the phase machine, so the
 * sparkle keeps going after PHASE_END.
 */
using UnityEngine;


/// <summary>
/// ステージクリアエフェクト<br />
/// <br />
/// </summary>
public class StageClearEffect : MonoBehaviour {
	// 徐々にエラー吐き出すようになってきたので、定数にしユーザーがなんか変更されないようにしておく

	/// <summary>
	/// フェーズ名称：初期化
	/// </summary> 
	public const string PHASE_INIT						= "init";
	/// <summary>
	/// フェーズ名称：クリア文字-待機
	/// </summary> 
	public const string PHASE_STAGE_CLEAR_WAIT			= "stage_clear_wait";
	/// <summary>
	/// フェーズ名称：初回クリア-待機
	/// </summary> 
	public const string PHASE_FIRST_CLEAR_WAIT			= "first_clear_wait";
	/// <summary>
	/// フェーズ名称：キラエフェクト
	/// </summary> 
	public const string PHASE_KIRA_EFFECT				= "kira_effect";
	/// <summary>
	/// フェーズ名称：終了-待機
	/// </summary> 
	public const string PHASE_END_WAIT					= "end_wait";
	/// <summary>
	/// フェーズ名称：終了
	/// </summary> 
	public const string PHASE_END						= "end";

	// 時間
	private const float END_WAIT_TIME					= 2.0f;				// 終了待ち時間(秒)
	private const float KIRA_EFFECT_TIME				= 0.7f;				// キラエフェクト時間(秒)

	// オブジェクト
	private GameObject goKira;				// キラ
	private StageClear cStageClear;			// ステージクリア
	private FirstClear cFirstClear;			// 初回クリア
	private UI2DSprite[] cKira;				// キラ

	// フェーズ
	private string phase;					// フェーズ

	// 制御用
	private float waitTime;					// 待ち時間
	private bool isFirst;					// 初回クリアフラグ
	private bool isKira;					// キラエフェクトフラグ
	private float kiraTime;					// キラ時間
	private bool kiraTurn;					// キラ反転フラグ

	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake() {
		// 各オブジェクト
		cStageClear		= this.gameObject.transform.Find("StageClear").GetComponent<StageClear>();
		cFirstClear		= this.gameObject.transform.Find("FirstClear").GetComponent<FirstClear>();

		goKira			= this.gameObject.transform.Find("Kira").gameObject;
		cKira			= new UI2DSprite[5];
		// The sparkle loop uses indices 0 to 3, and each sprite starts transparent.
		cKira[0]		= goKira.transform.Find("1").GetComponent<UI2DSprite>();
		cKira[0].alpha	= 0.0f;
		cKira[1]		= goKira.transform.Find("2").GetComponent<UI2DSprite>();
		cKira[1].alpha	= 0.0f;
		cKira[2]		= goKira.transform.Find("3").GetComponent<UI2DSprite>();
		cKira[2].alpha	= 0.0f;
		cKira[3]		= goKira.transform.Find("4").GetComponent<UI2DSprite>();
		cKira[3].alpha	= 0.0f;
		// The sparkle container stays inactive until PHASE_KIRA_EFFECT.
		goKira.SetActive(false);

		phase			= PHASE_END;
	}

	/// <summary>
	/// 開始
	/// </summary>
	private void Start() {
		Init();
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update() {
		// isKira is only set in PHASE_KIRA_EFFECT and is never cleared outside PHASE_INIT, so the
		// sparkle runs on after the effect ends.
		if(isKira) {
			kiraTime	+= Time.deltaTime;

			if(!kiraTurn) {
				// Sprites 0 and 2 fade opposite to 1 and 3 over 0.7 s, e.g. all four are at 0.5 at
				// 0.35 s.
				float alpha	= kiraTime / KIRA_EFFECT_TIME;
				cKira[0].alpha	= alpha;
				cKira[1].alpha	= 1.0f - alpha;
				cKira[2].alpha	= alpha;
				cKira[3].alpha	= 1.0f - alpha;
			} else {
				float alpha = kiraTime / KIRA_EFFECT_TIME;
				cKira[0].alpha	= 1.0f - alpha;
				cKira[1].alpha	= alpha;
				cKira[2].alpha	= 1.0f - alpha;
				cKira[3].alpha	= alpha;
			}

			// Resetting the time and flipping kiraTurn reverses the fades, so each sprite ramps up
			// and back down every 1.4 s.
			if(KIRA_EFFECT_TIME <= kiraTime) {
				kiraTime	= 0.0f;
				kiraTurn	= !kiraTurn;
			}
		}

		ProcPhase();
	}

	/// <summary>
	/// 生成
	/// </summary>
	/// <returns></returns>
	public static StageClearEffect createInstance() {
		// Returns null if the prefab fails to load; otherwise it is parented under the object
		// named UI Root.
		GameObject result = MyUtils.loadResourcePrefab ("Result/StageClear/StageClearEffect", "Prefab");
		if(result == null) {
			return null;
		}
		result.transform.parent = GameObject.Find("UI Root").transform;
		result.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		return result.GetComponent<StageClearEffect>();
	}

	/// <summary>
	/// 再生
	/// </summary>
	/// <param name="first">初回フラグ</param> 
	public void Play(bool first) {
		// The flag is read only when the clear text finishes, to choose whether the first-clear
		// step runs.
		isFirst				=  first;
		phase				= PHASE_INIT;
	}

	/// <summary>
	/// フェーズ取得
	/// </summary>
	public string GetPhase() {
		return phase;
	}

	//-----------------------------------------------------------------------
	// private
	//-----------------------------------------------------------------------

	/// <summary>
	/// 初期化
	/// </summary>
	private void Init() {
		phase					= PHASE_END;
	}

	/// <summary>
	/// フェーズ処理
	/// </summary>
	private void ProcPhase() {
		if(phase == PHASE_INIT) {
			//-------------------------
			// 初期化
			//-------------------------
			isKira				= false;

			// クリア文字
			cStageClear.Play();

			phase				= PHASE_STAGE_CLEAR_WAIT;

		} else if(phase == PHASE_STAGE_CLEAR_WAIT) {
			//-------------------------
			// クリア文字-待機
			//-------------------------
			if(cStageClear.GetPhase() == PHASE_END) {
				// クリア文字終了

				// 初回クリア演出
				if(isFirst) {
					// 初回クリアSE
					SoundPlayer.playSoundSE(SoundDefine.SE.SE_278, true, false, false);
					// The first-clear animation starts in the same frame as its sound effect.
					cFirstClear.Play();
					phase			= PHASE_FIRST_CLEAR_WAIT;
				} else {
					// キラエフェクト
					phase			= PHASE_KIRA_EFFECT;
				}
			}
		} else if(phase == PHASE_FIRST_CLEAR_WAIT) {
			//-------------------------
			// 初回クリア-待機
			//-------------------------
			if(cFirstClear.GetPhase() == PHASE_END) {
				// 初回クリア文字終了

				// キラエフェクト
				phase			= PHASE_KIRA_EFFECT;
			}
		} else if(phase == PHASE_KIRA_EFFECT) {
			//-------------------------
			// キラエフェクト
			//-------------------------
			goKira.SetActive(true);
			// The sparkle state is reset so each play starts with sprites 0 and 2 rising from 0.
			isKira				= true;		// キラ有効

			kiraTurn			= false;
			kiraTime			= 0.0f;

			waitTime			= 0.0f;
			// PHASE_KIRA_EFFECT lasts a single frame, and the 2 s end wait starts straight away.
			phase				= PHASE_END_WAIT;

		} else if(phase == PHASE_END_WAIT) {
			//-------------------------
			// 終了待機
			//-------------------------
			waitTime			+= Time.deltaTime;
			if(END_WAIT_TIME <= waitTime) {
				phase			= PHASE_END;
			}
		}
	}
}
