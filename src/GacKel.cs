/*
 * Shows a character sprite and a message sprite that pop in, wobble, hold, and then shrink away.
 * The sprite names are picked from a KEL_TYPE. Play resets everything through Init and sets
 * PHASE_INIT, and Update then runs ProcPhase every frame. ProcPhase steps through character
 * scale-in, message scale-in, a wait and a fade-out, and finishes in PHASE_END. iTween drives the
 * scaling, drives the character alpha through OnUpdateTween, and runs a three-step rotation chain
 * through OnEndCharaSwing; waitTime times each phase.
 */
using UnityEngine;

public class GacKel : MonoBehaviour
{
	//================================================
	// パブリックメソッド
	//================================================
	public void Play( KEL_TYPE kType )
	{
		// Init ends by setting PHASE_END, so the phase has to be set after it.
		Init( kType );
		phase = PHASE_INIT;
	}

	//================================================
	// プライベートメソッド
	//================================================
	void Init( KEL_TYPE kType )
	{
		// Undoes the shrink that PHASE_KEL_OUT applied on a previous run.
		transform.localScale = Vector3.one;

		goChara.SetActive( true );
		goChara.transform.localScale = new Vector3( KEL_INIT_SCALE, KEL_INIT_SCALE, KEL_INIT_SCALE );
		cChara.alpha = 0;

		goMessage.SetActive( true );
		goMessage.transform.localScale = Vector3.zero;

		cMessage.alpha = 0;

		goEffect.SetActive( false );

		//レアリティごとに画像変更
		cChara.spriteName = "kel_"+ ((int)kType);
		cMessage.spriteName = "kels_"+ ((int)kType);

		kelType = kType;

		waitTime = 0;
		swingCount = 0;

		phase = PHASE_END;
	}

	void ProcPhase()
	{
		if( phase == PHASE_INIT)
		{
			//初期化
			Init( kelType );

			waitTime = 0;
			phase = PHASE_CHARA_IN_INIT;
		}
		else
		if( phase == PHASE_CHARA_IN_INIT )
		{
			//キャラ出現
			iTween.ScaleTo( goChara, iTween.Hash( "x",1,"y",1,"z",1, "time",CHARA_IN_TIME ) );
			// Tweens a value from 0 to 1 over CHARA_IN_TIME and passes each step to OnUpdateTween,
			// which writes it to the character alpha.
			iTween.ValueTo( gameObject, iTween.Hash( "from",0.0f,"to",1.0f,"time",CHARA_IN_TIME,"onupdate","OnUpdateTween" ) );
			SoundPlayer.playSoundSE( SoundDefine.SE.SE_CHARA_IN, true, false, false);
			waitTime = 0;
			phase = PHASE_CHARA_IN;
		}
		else
		if( phase == PHASE_CHARA_IN )
		{
			waitTime += Time.deltaTime;
			if( CHARA_IN_TIME <= waitTime )
			{
				// The tweens are stopped and the end values written directly, so scale and alpha
				// are exactly 1 whatever the last frame reached.
				iTween.Stop( gameObject );
				iTween.Stop( goChara );
				goChara.transform.localScale = Vector3.one;
				cChara.alpha = 1;

				//キャラ揺らし
				swingCount = 0;
				// The first swing goes to z −6, and OnEndCharaSwing chains the remaining steps.
				iTween.RotateTo( goChara, iTween.Hash( "z",-6, "time",CHARA_SWING_TIME, "oncomplete","OnEndCharaSwing", "oncompletetarget",gameObject ) );

				// エフェクト
				if( kelType == KEL_TYPE.RARE ) goEffect.SetActive( true );

				phase = PHASE_MESSAGE_IN_INIT;
			}
		}
		else
		if( phase == PHASE_MESSAGE_IN_INIT )
		{
			// メッセージのスケーリング
			iTween.ScaleTo( goMessage, iTween.Hash("x",1,"y",1,"z",1, "time",MESSAGE_IN_TIME ) );

			waitTime = 0;
			phase = PHASE_MESSAGE_IN;
		}
		else
		if( phase == PHASE_MESSAGE_IN )
		{
			waitTime += Time.deltaTime;
			// Alpha is capped at 1 because waitTime can pass MESSAGE_IN_TIME on the last frame;
			// for example, 0.15 s gives 0.5.
			float alpha = waitTime / MESSAGE_IN_TIME;
			if( alpha > 1.0f ) alpha = 1.0f;
			cMessage.alpha = alpha;
			if( MESSAGE_IN_TIME <= waitTime )
			{
				waitTime = 0;
				phase = PHASE_WAIT;
			}
		}
		else
		if( phase == PHASE_WAIT )
		{
			//消えるまで待機
			waitTime += Time.deltaTime;
			if( WAIT_TIME <= waitTime )
			{
				waitTime = 0;
				phase = PHASE_KEL_OUT;
			}
		}
		else
		if( phase == PHASE_KEL_OUT )
		{
			// だんだん消える
			waitTime += Time.deltaTime;
			// Both sprites fade and the whole object shrinks together; for example, 0.125 s into
			// the 0.25 s phase gives an alpha and scale of 0.5.
			float alpha = 1 - waitTime / KEL_OUT_TIME;
			if( alpha < 0 ) alpha = 0;

			cChara.alpha	= alpha;
			cMessage.alpha	= alpha;
			transform.localScale = new Vector3( alpha, alpha, alpha );
			if( KEL_OUT_TIME <= waitTime )
			{
				phase = PHASE_END;		// 終了
			}
		}
	}

	// 透明度更新
	void OnUpdateTween( float value )
	{
		cChara.alpha = value;
	}
	/// <summary>
	/// The first completion (swingCount 1) swings to +6 and the second swings back to 0, each
	/// taking 0.1 s and calling back here. The third call sets the rotation to identity and starts
	/// no tween, which ends the chain.
	/// </summary>
	void OnEndCharaSwing()
	{
		// Stops the finished tween before a new RotateTo is added to goChara.
		iTween.Stop( goChara );

		swingCount ++;
		if( swingCount == 1 )
		{
			iTween.RotateTo( goChara, iTween.Hash( "z",6, "time",CHARA_SWING_TIME, "oncomplete","OnEndCharaSwing", "oncompletetarget",gameObject ) );
		}
		else
		if( swingCount == 2 )
		{
			iTween.RotateTo( goChara, iTween.Hash( "z",0, "time",CHARA_SWING_TIME, "oncomplete","OnEndCharaSwing", "oncompletetarget",gameObject ) );
		}
		else
		{
			goChara.transform.rotation = Quaternion.identity;
		}
	}

	void Awake()
	{
		goChara   = transform.Find( "Chara" ).gameObject;
		cChara    = goChara.GetComponent< UISprite >();

		goMessage = transform.Find( "Message" ).gameObject;
		cMessage  = goMessage.GetComponent< UISprite >();

		goEffect  = transform.Find( "KelEffect" ).gameObject;

		// Leaves both sprites transparent and the phase at PHASE_END, so nothing plays until Play
		// is called.
		Init( KEL_TYPE.NORMAL );
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		//フェーズ
		ProcPhase();
	}

	//================================================
	// 変数
	//================================================
	// フェーズ
	public const string PHASE_INIT			= "init";
	public const string PHASE_CHARA_IN_INIT	= "chara_in_init";
	public const string PHASE_CHARA_IN		= "chara_in";
	public const string PHASE_MESSAGE_IN_INIT	= "message_in_init";
	public const string PHASE_MESSAGE_IN	= "message_in";
	public const string PHASE_WAIT			= "wait";
	public const string PHASE_KEL_OUT		= "kel_out";
	public const string PHASE_END			= "end";

	private const float CHARA_IN_TIME		= 0.25f;
	private const float CHARA_SWING_TIME	= 0.1f;
	private const float MESSAGE_IN_TIME		= 0.3f;
	private const float WAIT_TIME			= 0.85f;
	private const float KEL_OUT_TIME		= 0.25f;
	private const float KEL_INIT_SCALE		= 0.8f;

	// きるの種類
	public enum KEL_TYPE
	{
		NORMAL,
		RARE,
	};

	private GameObject goChara;
	private GameObject goMessage;
	private GameObject goEffect;

	private UISprite cChara;
	private UISprite cMessage;

	private KEL_TYPE kelType;

	private string phase;	// フェーズ
	private float waitTime;
	private int swingCount;
}
