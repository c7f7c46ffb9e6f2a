/*
 * Plays a timed 3D reveal: a white circle, then a circle base that fades in with an effect, a
 * camera sweep toward a target, and a wall that slides forward while fading in. Play only sets the
 * phase string to PHASE_INIT. Each Update first advances the camera sweep and the wall fade, which
 * run on their own flags and timers, and then calls ProcPhase to move the step sequence forward.
 * The phases share one waitTime counter, which each phase resets as it exits. GetPhase returns
 * PHASE_END once the sequence is done, and Awake sets that value so nothing runs before Play.
 */
using UnityEngine;

public class GacGetEffect3D : MonoBehaviour
{
	//================================================
	// パブリックメソッド
	//================================================
	public static GacGetEffect3D createInstance()
	{
		//prefabの読み込み
		GameObject prefab = MyUtils.loadResourcePrefab("Gac/GacGetEffect3D", "Prefab");
		// Returns null when the prefab cannot be loaded, so callers must check the result before
		// using it.
		if( prefab == null ) return null;

		return prefab.GetComponent<GacGetEffect3D>();
	}

	/// <summary>
	/// Same as createInstance, but loads the "Gac/GacGetEffect3DFree" prefab.
	/// </summary>
	public static GacGetEffect3D createInstanceFree()
	{
		//prefabの読み込み
		GameObject prefab = MyUtils.loadResourcePrefab("Gac/GacGetEffect3DFree", "Prefab");
		if( prefab == null ) return null;

		return prefab.GetComponent<GacGetEffect3D>();
	}

	public void Play()
	{
		// Only the phase is set here; ProcPhase does the setup on the next Update, so the effect
		// starts one frame after this call.
		phase = PHASE_INIT;
	}

	public string GetPhase()
	{
		return phase;
	}


	//================================================
	// プライベートメソッド
	//================================================
	void ProcPhase()
	{
		if( phase == PHASE_INIT)
		{
			//初期化
			goCamera.transform.localPosition = GetCameraPos( goCamTarget, 75, 8 );
			goCamera.transform.LookAt( goCamTarget.transform );
			isCameraMove = false;

			waitTime = 0;
			phase = PHASE_INIT_WAIT;	// 待機フェーズ
		}
		else
		if( phase == PHASE_INIT_WAIT )
		{
			waitTime += Time.deltaTime;
			// After INIT_WAIT_TIME (0.5 s) the white circle is shown.
			if( INIT_WAIT_TIME <= waitTime )
			{
				goCircleWhite.SetActive( true );

				waitTime = 0;
				phase = PHASE_CIRCLE_EFFECT;	// サークルエフェクト
			}
		}
		else
		if( phase == PHASE_CIRCLE_EFFECT )
		{
			waitTime += Time.deltaTime;
			// The camera sweep starts 0.4 s into this phase, before the phase ends at 0.5 s. The
			// isCameraMove check stops cameraWait from being reset on the frames that follow.
			if( 0.4f <= waitTime )
			{
				if( ! isCameraMove )
				{
					//カメラ移動
					isCameraMove = true;
					cameraWait = 0;
				}
			}
			if( CIRCLE_EFFECT_TIME <= waitTime )
			{
				goCircle.SetActive( true );
				// The circle base starts fully transparent, and PHASE_CIRCLE_IN raises its alpha.
				goCircle.renderer.material.color = new Color( 1, 1, 1, 0 );

				waitTime = 0;
				phase = PHASE_CIRCLE_IN;	// サークル出現
			}
		}
		else
		if( phase == PHASE_CIRCLE_IN )
		{
			waitTime += Time.deltaTime;

			// Alpha grows linearly with waitTime; for example, 0.15 s into the 0.3 s phase gives
			// 0.5.
			float alpha = waitTime / CIRCLE_IN_TIME;
			goCircle.renderer.material.color = new Color( 1, 1, 1, alpha );

			if( CIRCLE_IN_TIME <= waitTime )
			{
				goCircleEffect.SetActive( true );

				waitTime = 0;
				phase = PHASE_INTRO_CAMERA;	// カメラ移動
			}
		}
		else
		if( phase == PHASE_INTRO_CAMERA )
		{
			waitTime += Time.deltaTime;
			// After WHITE_TIME (0.2 s) the sequence moves to wall setup. waitTime is not reset
			// here; PHASE_WALL_IN_INIT resets it.
			if( WHITE_TIME <= waitTime )
			{
				phase = PHASE_WALL_IN_INIT;		// 壁出現へ
			}
		}
		else
		if( phase == PHASE_WALL_IN_INIT )
		{
			goWall.SetActive( true );
			// The wall starts at z 7. The iTween below moves it to z 5.5 over WALL_IN_TIME, while
			// Update fades its texture in.
			goWall.transform.localPosition = new Vector3( 0, 2.36f, 7 );		// 7→5.5
			goWallTex.renderer.material.color = new Color( 1, 1, 1, 0 );
			// While this flag is set, Update raises the wall texture alpha over INTRO_CAMERA_TIME
			// (0.8 s).
			isWallAlpha = true;
			wallWait = 0;

			iTween.MoveTo( goWall, iTween.Hash( "z", 5.5f, "time", WALL_IN_TIME ) );

			waitTime = 0;
			phase = PHASE_WALL_IN;	// 壁出現
		}
		else
		if( phase == PHASE_WALL_IN )
		{
			waitTime += Time.deltaTime;
			// This phase waits CIRCLE_IN_TIME (0.3 s) and then reports PHASE_END, so the end is
			// reported before the 0.8 s wall move and fade have finished.
			if( CIRCLE_IN_TIME <= waitTime )
			{
				waitTime = 0;
				phase = PHASE_END;
			}
		}
	}

	/// <summary>
	/// Places the camera on a circle in the y-z plane with x fixed at 0, using y = target.y +
	/// cos(angle)·distance and z = target.z − sin(angle)·distance, with the angle in degrees. For
	/// 75 degrees and distance 8 this gives y ≈ target.y + 2.07 and z ≈ target.z − 7.73. For 90
	/// degrees and distance 4 it gives y = target.y and z = target.z − 4. The position is worked
	/// out from the target's world position.
	/// </summary>
	private Vector3 GetCameraPos( GameObject target, float angle, float dictance )
	{
		Vector3 targetPos = target.transform.position;
		float rad = angle / 180 * Mathf.PI;
		return new Vector3( 0, targetPos.y + Mathf.Cos( rad ) * dictance, targetPos.z + Mathf.Sin( -rad ) * dictance );
	}

	void Awake()
	{
		// Each child path must exist under this object, because reading gameObject from a null
		// Find result throws.
		goCamTarget		= transform.Find( "CamTarget" ).gameObject;
		goCamera		= transform.Find( "Camera" ).gameObject;
		goCircle		= transform.Find( "Circle/Base" ).gameObject;
		goCircleWhite	= transform.Find( "Circle/White" ).gameObject;
		goCircleEffect	= transform.Find( "CircleEffect" ).gameObject;

		// These objects stay hidden until their phases switch them on.
		goCircle.SetActive( false );
		goCircleWhite.SetActive( false );
		goCircleEffect.SetActive( false );

		goWall			= transform.Find( "Wall" ).gameObject;
		goWallTex		= transform.Find( "Wall/Texture" ).gameObject;
		goWall.SetActive( false );

		// With PHASE_END set, ProcPhase matches no branch and stays idle until Play is called.
		phase = PHASE_END;
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		//カメラ移動
		if( isCameraMove )
		{
			// Over INTRO_CAMERA_TIME (0.8 s) the angle goes from 75 to 90 degrees and the distance
			// from 8 to 4. At cameraWait 0.4 that is 82.5 degrees and distance 6. This sweep runs
			// whatever the current phase is.
			cameraWait += Time.deltaTime;
			Vector3 cp = goCamTarget.transform.localPosition;
			float angle = 75 + 15 * (cameraWait / INTRO_CAMERA_TIME);
			float distance = 8 - 4 * (cameraWait / INTRO_CAMERA_TIME);
			goCamera.transform.localPosition = GetCameraPos( goCamTarget, angle, distance );
			goCamera.transform.LookAt( cp );
	
			if( INTRO_CAMERA_TIME <= cameraWait )
			{
				isCameraMove = false;
			}
		}
		if( isWallAlpha )
		{
			wallWait += Time.deltaTime;
			// The wall texture alpha goes from 0 to 1 over 0.8 s; for example, 0.2 s gives 0.25.
			float a = wallWait / INTRO_CAMERA_TIME;
			goWallTex.renderer.material.color = new Color( 1, 1, 1, a );

			if( INTRO_CAMERA_TIME <= wallWait )
			{
				isWallAlpha = false;
			}
		}

		// フェーズ
		ProcPhase();
	}

	//================================================
	// 変数
	//================================================
	// フェーズ
	public const string PHASE_INIT				= "init";
	public const string PHASE_INIT_WAIT			= "init_wait";
	public const string PHASE_CIRCLE_EFFECT		= "circle_effect";
	public const string PHASE_CIRCLE_IN			= "circle_in";
	public const string PHASE_INTRO_CAMERA		= "intro_camera";
	public const string PHASE_WALL_IN_INIT		= "wall_in_init";
	public const string PHASE_WALL_IN			= "wall_in";
	public const string PHASE_CHARA_IN			= "chara_in";
	public const string PHASE_CHARA_FADE_IN		= "chara_fade_in";
	public const string PHASE_END				= "end";

	private const float INIT_WAIT_TIME			= 0.5f;	// 実行から指定秒間待機
	private const float CIRCLE_EFFECT_TIME		= 0.5f;	// サークルエフェクト開始
	private const float CIRCLE_IN_TIME			= 0.3f;	// サークル出現
	private const float INTRO_CAMERA_TIME		= 0.8f;	// カメラ移動
	private const float WALL_IN_TIME			= 0.8f;	// 壁出現
	private const float CHARA_IN_TIME			= 0.6f;	// キャラクタ出現

	private const float WHITE_TIME				= 0.2f;	// 白くフェード
	private const float WHITE_TURN_TIME			= 0.6f;	// 白いエフェクトが降りてくる
	private const float RESULT_IN_TIME			= 1.4f;	// リザルトの登場

	private const float RESULT_WHITE_IN_TIME	= 0.7f;	// リザルト白

	private GameObject goCamTarget;
	private GameObject goCamera;
	private GameObject goCharacter;
	private GameObject goCircle;
	private GameObject goCircleWhite;
	private GameObject goWall;
	private GameObject goWallTex;
	private GameObject goCircleEffect;

	/// <summary>
	/// Holds one of the PHASE_ strings, and ProcPhase picks its branch by comparing string
	/// contents.
	/// </summary>
	private string phase;	// フェーズ
	/// <summary>
	/// A single timer shared by every phase in ProcPhase; each phase resets it before handing over
	/// to the next.
	/// </summary>
	private float waitTime;
	private bool isCameraMove;
	private float cameraWait;

	private bool isWallAlpha;
	private float wallWait;

	private bool isResultEffect;
	private float resultWait;
	private bool resultTurn;

	private bool isBubbleEffect;
}
