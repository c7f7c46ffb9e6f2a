/*
 * Animates one stage-clear text object. Play activates it, and over the following frames it
 * shrinks from scale 2 to 1 while moving from startPos to a point 100 above endPos. It then drops
 * and squashes vertically, rises back while stretching, and settles at endPos with scale 1.
 * SetPosition must be called first, because Init and every phase read startPos and endPos. Update
 * advances a string phase each frame until it returns to PHASE_END.
 */
using UnityEngine;


/// <summary>
/// ステージクリアエフェクト(Child)<br />
/// <br />
/// [クリア文字]<br />
/// 拡大(右から左に移動)->収縮(縦方向)->拡大
/// </summary>
public class StageClearChild : MonoBehaviour {
	// 徐々にエラー吐き出すようになってきたので、定数にしユーザーがなんか変更されないようにしておく
	private const float STR_IN_TIME				= 0.3f;
	private const float STR_DOWN_TIME			= 0.2f;
	private const float STR_UP_TIME				= 0.2f;
	private const float STR_SCALE_TIME			= 0.1f;

	/// <summary>
	/// フェーズ名称：初期化
	/// </summary> 
	public const string PHASE_INIT				= "init";
	/// <summary>
	/// フェーズ名称：文字-拡大
	/// </summary> 
	public const string PHASE_IN				= "in";
	/// <summary>
	/// フェーズ名称：文字-収縮
	/// </summary> 
	public const string PHASE_DOWN				= "down";
	/// <summary>
	/// フェーズ名称：文字-膨張
	/// </summary> 
	public const string PHASE_UP				= "up";
	/// <summary>
	/// フェーズ名称：文字-拡大
	/// </summary> 
	public const string PHASE_SCALE				= "scale";
	/// <summary>
	/// フェーズ名称：終了
	/// </summary> 
	public const string PHASE_END				= "end";

	// オブジェクト
	private GameObject goStr;				// クリア文字

	// フェーズ
	private string phase;					// フェーズ

	// 制御用
	private float waitTime;					// 待ち時間
	private Vector3 startPos;				// 開始位置
	private Vector3 endPos;					// 終了位置

	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake() {
		// 各オブジェクト
		goStr			= this.gameObject;

		// The object starts hidden and idle, so nothing shows until Play.
		goStr.SetActive(false);
		phase		= PHASE_END;
	}

	/// <summary>
	/// 開始
	/// </summary>
	private void Start() {
		// Places the object at startPos with scale 2; Play repeats this through PHASE_INIT.
		Init();
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update() {
		ProcPhase();
	}

	/// <summary>
	/// 再生
	/// </summary>
	public void Play() {
		goStr.SetActive(true);
		// Activating here also lets Update run, since an inactive object receives no Update calls.
		phase		= PHASE_INIT;
	}

	/// <summary>
	/// 位置設定
	/// </summary>
	/// <param name="start">開始</param> 
	/// <param name="end">終了</param> 
	public void SetPosition(Vector3 start, Vector3 end) {
		startPos	= start;
		endPos		= end;
	}

	//-----------------------------------------------------------------------
	// private
	//-----------------------------------------------------------------------

	/// <summary>
	/// 初期化
	/// </summary>
	private void Init() {
		goStr.transform.localPosition			= startPos;
		goStr.transform.localScale				= new Vector3(2.0f, 2.0f, 2.0f);
	}

	/// <summary>
	/// フェーズ処理
	/// </summary>
	private void ProcPhase() {
		if(phase == PHASE_INIT) {
			// [初期化]
			Init();

			waitTime				= 0.0f;
			// The scale tween from 2 to 1 lasts the same 0.3 s as the PHASE_IN movement, so both
			// finish together.
			phase					= PHASE_IN;

			// 演出(拡大)
			iTween.ScaleTo(goStr, iTween.Hash(
				"x", 1.0f, "y", 1.0f, "z", 1.0f,
				"time", STR_IN_TIME,
				"easetype", iTween.EaseType.easeInCubic
			));
		} else if(phase == PHASE_IN) {
			// [クリア文字-拡大]
			waitTime			+= Time.deltaTime;

			// Linear over STR_IN_TIME toward 100 above endPos, e.g. halfway at 0.15 s; z is forced
			// to 0 here, while later phases use endPos.z.
			float nowInPosXLocal = startPos.x + (endPos.x - startPos.x) * (waitTime / STR_IN_TIME);
			float nowInPosYLocal = startPos.y + (endPos.y + 100.0f - startPos.y) * (waitTime / STR_IN_TIME);
			goStr.transform.localPosition = new Vector3(nowInPosXLocal, nowInPosYLocal, 0.0f);

			if(STR_IN_TIME <= waitTime) {
				// waitTime is reset so the next phase interpolates from its own start values,
				// discarding any overshoot.
				waitTime			= 0.0f;
				phase				= PHASE_DOWN;
			}
		} else if(phase == PHASE_DOWN) {
			// [クリア文字-収縮]
			waitTime			+= Time.deltaTime;

			// y falls 150, from endPos.y + 100 to endPos.y - 50, where PHASE_UP picks it up.
			float nowDownPosYLocal = endPos.y + 100.0f - 150.0f * (waitTime / STR_DOWN_TIME);
			goStr.transform.localPosition = new Vector3(endPos.x, nowDownPosYLocal, endPos.z);

			// STR_IN_TIME is used as the squash amount here: the y scale goes from 1.0 to 0.7 over
			// 0.2 s, the value PHASE_UP starts from.
			float nowDownScaleYLocal = 1.0f - STR_IN_TIME * (waitTime / STR_DOWN_TIME);
			goStr.transform.localScale = new Vector3(1.0f, nowDownScaleYLocal, 1.0f);

			if(STR_DOWN_TIME <= waitTime) {
				waitTime			= 0.0f;
				phase				= PHASE_UP;
			}

		} else if(phase == PHASE_UP) {
			// [クリア文字-膨張]
			waitTime			+= Time.deltaTime;

			// Rises the last 50 to endPos.y while the y scale stretches from 0.7 to 1.2.
			float nowUpPosYLocal = (endPos.y - 50.0f) + (50.0f * (waitTime / STR_UP_TIME));
			goStr.transform.localPosition = new Vector3(endPos.x, nowUpPosYLocal, endPos.z);

			float nowUpScaleYLocal = 0.7f + (0.5f *(waitTime / STR_UP_TIME));
			goStr.transform.localScale = new Vector3(1.0f, nowUpScaleYLocal, 1.0f);

			if(STR_UP_TIME <= waitTime) {
				waitTime			= 0.0f;
				phase				= PHASE_SCALE;
			}
		} else if(phase == PHASE_SCALE) {
			// [クリア文字-拡大]
			waitTime			+= Time.deltaTime;

			// The y scale settles from 1.2 back to 1.0 over 0.1 s.
			float nowScaleYLocal = 1.2f - (0.2f * (waitTime / STR_SCALE_TIME));
			goStr.transform.localScale = new Vector3(1.0f, nowScaleYLocal, 1.0f);

			if(STR_SCALE_TIME <= waitTime) {
				// 位置調整
				goStr.transform.localPosition	= endPos;
				goStr.transform.localScale		= new Vector3(1.0f, 1.0f, 1.0f);

				phase			= PHASE_END;
			}
		}
	}
}
