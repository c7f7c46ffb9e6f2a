/*
 * Plays a short icon reveal. Icons 0 and 1 fade in over 0.1 s, then icon 2 is set to full alpha
 * and fades out over 0.5 s. Play sets PHASE_INIT and Update advances ProcPhase; Init hides all
 * three icons and sets PHASE_END.
 */
using UnityEngine;

//==============================================
//初めて出る機体演出
//==============================================
public class GacNewGet : MonoBehaviour {
	public const string PHASE_INIT				= "init";
	public const string PHASE_INTRO				= "intro";
	public const string PHASE_WHITE_IN			= "white_in";
	public const string PHASE_WAIT				= "wait";
	public const string PHASE_END				= "end";

	private const float INTRO_TIME				= 0.1f;
	private const float WHITE_IN_TIME			= 0.5f;

	private UI2DSprite[] icon;

	private string phase;

	private float waitTime;

	//初期化
	void Awake() {
		icon = new UI2DSprite[3];
		for( int i=0; i<3; i++ ) {
			icon[i] = transform.Find( "Icon"+i ).GetComponent<UI2DSprite>();
		}

		Init();
	}
	
	void Start () {}
	
	//============================================
	//パブリック関数
	//============================================
	void Update () {
		ProcPhase();
	}

	//演出準備
	public void Play() {
		phase = PHASE_INIT;
	}
	//フェーズ取得
	public string GetPhase() {
		return phase;
	}
	//============================================
	//プライベート関数
	//============================================
	//演出初期化
	public void Init() {
		icon[0].alpha = 0;
		icon[1].alpha = 0;
		icon[2].alpha = 0;

		waitTime = 0;

		phase = PHASE_END;
	}

	//やることやるフェーズ
	void ProcPhase() {
		if( phase == PHASE_INIT) {
			//初期化
			Init();

			phase = PHASE_INTRO;	// フレーム出現
		}
		else
		if( phase == PHASE_INTRO ) {
			waitTime += Time.deltaTime;
			// Alpha grows linearly; for example, 0.05 s in gives 0.5.
			float alpha = waitTime / INTRO_TIME;
			icon[0].alpha = alpha;
			icon[1].alpha = alpha;

			// フレーム出現
			if( INTRO_TIME <= waitTime ) {
				icon[2].alpha = 1.0f;

				waitTime = 0;
				phase = PHASE_WHITE_IN;
			}
		}
		else
		if( phase == PHASE_WHITE_IN ) {
			waitTime += Time.deltaTime;
			float alpha = 1 - waitTime / WHITE_IN_TIME;
			icon[2].alpha = alpha;

			if( WHITE_IN_TIME <= waitTime ) {
				// PHASE_WAIT has no branch, so the phase stays here until Play or Init is called.
				// Once the reveal is done, GetPhase reports PHASE_WAIT, not PHASE_END.
				phase = PHASE_WAIT;
			}
		}
	}
}
