/*
 * Plays a wave sprite that scales up, or down when reversed, and fades out near the end. Play
 * resets through Init, sets the durations and an optional delay, and sets PHASE_INIT. On each
 * Update, ProcPhase first counts down the delay. It then starts the iTween scale and times the
 * hold and fade-out until PHASE_END.
 */
using UnityEngine;

public class GacWave : MonoBehaviour {
	public const string PHASE_INIT	= "init";
	public const string PHASE_SCALE_UP	= "scale_up";
	public const string PHASE_FADE_OUT	= "fade_out";
	public const string PHASE_END	= "end";

	private float scaleUpTime = 1.5f;//暫定
	private float fadeOutTime = 0.5f;//暫定
	private const float SCALE_UP_SIZE = 1.5f;//暫定


	private float delayTime;

	UISprite cWave;

	private string phase;

	private float waitTime;
	private bool reverse;

	//初期化
	void Awake() {
		cWave = gameObject.GetComponent<UISprite>();

		Init( false );
	}
	
	void Start () {}
	
	//============================================
	//パブリック関数
	//============================================
	void Update () {
		ProcPhase();
	}

	//演出準備
	public void Play( float playTime, float delay, bool fReverse ) {
		Init( fReverse );
		scaleUpTime = playTime;
		// The fade takes the last half of the play time. With playTime 1.0, scaling runs for 1.0
		// s, and the fade starts at 0.5 s and ends at 1.0 s.
		fadeOutTime = playTime * 0.5f;
		// Set after Init, because Init clears delayTime.
		delayTime = delay;
		phase = PHASE_INIT;
	}

	//初期化
	private void Init( bool fReverse ) {

		this.transform.localScale = Vector3.zero;
		// A reversed wave starts at full size and shrinks to 0.
		if ( fReverse ) { 
			this.transform.localScale = new Vector3(SCALE_UP_SIZE, SCALE_UP_SIZE, SCALE_UP_SIZE);
		}


		waitTime = 0;
		delayTime = 0;
		
		cWave.alpha = 1;
		if ( delayTime > 0 ) {
			cWave.alpha = 0;
		}

		phase = PHASE_END;
		reverse = fReverse;

		iTween.Stop( gameObject );
	}

	//やることやるフェーズ
	void ProcPhase() {
		// Until the delay runs out, ProcPhase returns early and no phase moves forward.
		if ( delayTime > 0 ) {
			delayTime -= Time.deltaTime;
			if ( delayTime > 0 ) {
				return;
			}
		}

		if( phase == PHASE_INIT) {
			//初期化
			Init( reverse );

			// 拡大・反転
			if( reverse ) {
				iTween.ScaleTo( gameObject, iTween.Hash("x",0,"y",0,"z",0, "time",scaleUpTime ) );
			}
			else {
				iTween.ScaleTo( gameObject, iTween.Hash("x",SCALE_UP_SIZE,"y",SCALE_UP_SIZE,"z",SCALE_UP_SIZE, "time",scaleUpTime ) );
			}
			cWave.alpha = 1;

			waitTime = 0;
			phase = PHASE_SCALE_UP;

		}
		else
		if( phase == PHASE_SCALE_UP ) {
			waitTime += Time.deltaTime;
			if( (scaleUpTime - fadeOutTime) <= waitTime ) {
				waitTime = 0;
				phase = PHASE_FADE_OUT;
			}
		}
		else
		if( phase == PHASE_FADE_OUT ) {
			waitTime += Time.deltaTime;
			// For example, halfway through the fade the alpha is 0.5.
			cWave.alpha = 1.0f - waitTime / fadeOutTime;
			if( fadeOutTime <= waitTime ) {
				phase = PHASE_END;	//終了
			}
		}
	}

	public enum WAVE_TYPE {
		BLUE,
		YELLOW,
		END,
	};
}
