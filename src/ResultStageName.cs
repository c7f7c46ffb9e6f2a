/*
 * Plays the stage title banner. Two line pieces slide in from opposite sides while their white
 * overlay fades out, then a background appears and the world and stage texts fade in. Play
 * restarts the sequence, ProcPhase advances it once per frame, and callers poll GetPhase for
 * PHASE_END. SetStageInfo fills the texts and decides which caption widgets are visible, so it
 * should run before the name fade.
 */
using UnityEngine;

public class ResultStageName : MonoBehaviour
{
	// フェイズ
	public const string PHASE_INIT			= "init";
	public const string PHASE_LINE_IN_INIT	= "line_in_init";
	public const string PHASE_LINE_IN		= "line_in";
	public const string PHASE_NAME_IN_INIT	= "name_in_init";
	public const string PHASE_NAME_IN		= "name_in";
	public const string PHASE_END			= "end";

	private const float LINE_IN_TIME = 0.8f;
	private const float NAME_IN_TIME = 0.4f;

	// 背景
	GameObject goBack;
	// 線
	GameObject goTop;
	GameObject goBottom;
	UI2DSprite cTopWhite;
	UI2DSprite cBottomWhite;
	// 文字
	UILabel cWorldName;
	UILabel cStageName;
	UISprite cStageCaption;
	UISprite cStageNo;
	UISprite cTutorial;
	UIPanel cExStage;

	// フェイズ
	string phase;
	float waitTime;
	bool isTutorial;

	void Awake()
	{
		// 背景
		goBack = gameObject.transform.Find("Frame/Back").gameObject;
		// 線
		goTop = gameObject.transform.Find("Frame/Top").gameObject;
		cTopWhite = goTop.transform.Find("White").GetComponent<UI2DSprite>();
		goBottom = gameObject.transform.Find("Frame/Bottom").gameObject;
		cBottomWhite = goBottom.transform.Find("White").GetComponent<UI2DSprite>();
		// 文字
		cStageName = gameObject.transform.Find("Name").GetComponent<UILabel>();
		cWorldName = gameObject.transform.Find("World/Name").GetComponent<UILabel>();
		cStageCaption = gameObject.transform.Find("World/Stage").GetComponent<UISprite>();
		cStageNo = gameObject.transform.Find("World/Stage/Value").GetComponent<UISprite>();
		cTutorial = gameObject.transform.Find("World/Tutorial").GetComponent<UISprite>();
		cExStage = gameObject.transform.Find("World/ExStage").GetComponent<UIPanel>();
		// Init runs here so the banner starts hidden and idle before any Play call.
		Init();
	}
	
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		ProcPhase();
	}

	public void Play()
	{
		phase = PHASE_INIT;
	}

	/// <summary>
	/// フェイズ取得
	/// </summary>
	public string GetPhase()
	{
		return phase;
	}

	/// <summary>
	/// 現在のステージ名をセット
	/// </summary>
	public void SetStageInfo(string world, string stage, int stageNo, bool tutorial)
	{
		cWorldName.text = world;
		cStageName.text = stage;
		// Stages 1 to 9 use a numbered sprite, e.g. 3 selects "stage_no_3", and hide the ExStage
		// panel; higher numbers hide the number sprite and the "stage" caption instead.
		if (stageNo <= 9) {
			cExStage.gameObject.SetActive(false);
			cStageNo.spriteName = "stage_no_"+stageNo;
		} else {
			cStageNo.gameObject.SetActive(false);
			cStageCaption.gameObject.SetActive(false);
		}
		// Read during the name fade to choose between the tutorial sprite and the world name,
		// number and ExStage widgets.
		isTutorial = tutorial;
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	void Init()
	{
		goBack.SetActive(false);
		// The top line starts off to the right at x 650 and the bottom line off to the left at
		// -650; both are tweened to x 0.
		goTop.transform.localPosition = new Vector3(650f, 60f, 0f);
		cTopWhite.alpha = 1f;
		goBottom.transform.localPosition = new Vector3(-650f, -60f, 0f);
		cBottomWhite.alpha = 1f;
		cStageName.alpha = 0f;
		cWorldName.alpha = 0f;
		cStageCaption.alpha = 0f;
		cStageNo.alpha = 0f;
		cTutorial.alpha = 0f;
		cExStage.alpha = 0f;
		waitTime = 0f;
		phase = PHASE_END;
	}

	/// <summary>
	/// フェイズ処理
	/// </summary>
	void ProcPhase()
	{
		if (phase == PHASE_INIT) {
			Init();
			phase = PHASE_LINE_IN_INIT;
		}else if (phase == PHASE_LINE_IN_INIT) {
			iTween.MoveTo(goTop, iTween.Hash("x", 0f, "time", LINE_IN_TIME, "easetype", iTween.EaseType.easeOutQuad));
			iTween.MoveTo(goBottom, iTween.Hash("x", 0f, "time", LINE_IN_TIME, "easetype", iTween.EaseType.easeOutQuad));
			// iTween calls OnLineAlphaUpdate on this object every tween step with a value running
			// from 1 to 0, fading the white overlay over the same 0.8 seconds as the slide.
			iTween.ValueTo(gameObject, iTween.Hash("From", 1f, "To", 0f, "onupdate", "OnLineAlphaUpdate", "time", LINE_IN_TIME, "easetype", iTween.EaseType.linear));
			waitTime = 0f;
			phase = PHASE_LINE_IN;
		}else if (phase == PHASE_LINE_IN) {
			waitTime += Time.deltaTime;
			// Waits NAME_IN_TIME, 0.4 seconds, rather than LINE_IN_TIME, so the name fade begins
			// halfway through the 0.8-second line slide and the two overlap.
			if (NAME_IN_TIME <= waitTime) {
				phase = PHASE_NAME_IN_INIT;
			}
		}else if (phase == PHASE_NAME_IN_INIT) {
			// 背景
			goBack.SetActive(true);
			waitTime = 0f;
			phase = PHASE_NAME_IN;
		}else if (phase == PHASE_NAME_IN) {
			waitTime += Time.deltaTime;
			// Ratio ramps 0 to 1 over 0.4 seconds, e.g. 0.25 at waitTime 0.1; on the final frame
			// it can slightly exceed 1 because waitTime overshoots.
			float num = (waitTime / NAME_IN_TIME);
			cStageName.alpha = num;
			cWorldName.alpha = num;
			cStageCaption.alpha = num;
			cStageNo.alpha = num;
			cTutorial.alpha = num;
			cExStage.alpha = num;
			// The caption stays visible either way; a tutorial hides the world name, stage number
			// and ExStage panel, while other stages hide only the tutorial sprite.
			if (isTutorial) {
				cWorldName.alpha = 0;
				cStageNo.alpha = 0;
				cExStage.alpha = 0;
			} else {
				cTutorial.alpha = 0;
			}
			if (NAME_IN_TIME <= waitTime) {
				phase = PHASE_END;
			}
		}
	}

	/// <summary>
	/// 線のアルファ値変更
	/// </summary>
	void OnLineAlphaUpdate(float value)
	{
		// Both white overlays share the tweened value so the top and bottom lines fade in step.
		cTopWhite.alpha = value;
		cBottomWhite.alpha = value;
	}
}
