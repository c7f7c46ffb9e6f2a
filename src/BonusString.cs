/*
 * Plays a reveal of letter objects: each child StageClearChild gets a start and end position, then
 * the children are started one after another, 0.05 s apart. bonusType chooses five letters in one
 * row (Normal) or ten in two rows (Hyper and Super). Callers call Play after Start has run and
 * poll GetPhase for PHASE_END.
 */
using UnityEngine;

/// <summary>
/// 花火演出管理
/// </summary>
public class BonusString : MonoBehaviour {

	//花火のタイプ
	public enum BonusType{
		Normal,
		Hyper,
		Super
	};

	//フェーズ
	public const string PHASE_INIT = "init";			//初期化
	public const string PHASE_STR_IN_INIT = "str_in_init";		//文字表示初期化
	public const string PHASE_STR_IN = "str_in";			//文字表示
	public const string PHASE_END = "end";				//終了

	//文字列の数
	const int STRING_COUNT_NB = 5;					//通常
	const int STRING_COUNT = 10;					//ハイパー

	//文字表示時間
	const float INTERVAL_TIME = 0.05f;

	//文字群
	StageClearChild[] cChild = null;

	/// <summary>
	/// Read once in Awake, so it must already be set when the object wakes, for example on the
	/// prefab.
	/// </summary>
	public BonusType bonusType = 0;					//花火の種類
	string phase = null;						//フェーズ
	float waitTime = 0.0f;						//待機時間
	int nowPos = 0;							//現在の
	int stringCount = 0;						//文字列の数
	Vector3[] startPos = null;					//開始位置
	Vector3[] endPos = null;					//終了位置

	void Awake()
	{
		// Children must be named 0 to 4 here, or 0 to 9 otherwise. Child i moves from a start row
		// at y -735 (second row -965) to an end row at y 185 (second row 80).
		if(bonusType == BonusType.Normal){
			//文字タイプ
			stringCount = STRING_COUNT_NB;

			//位置の初期化
					//開始
			startPos = new Vector3[5]{
						new Vector3(-420, -735, 0),
						new Vector3(-210, -735, 0),
						new Vector3(0, -735, 0),
						new Vector3(210, -735, 0),
						new Vector3(420, -735, 0)
				};
					//終了
			endPos = new Vector3[5]{
						new Vector3(-200, 185, 0),
						new Vector3(-100, 185, 0),
						new Vector3(0, 185, 0),
						new Vector3(100, 185, 0),
						new Vector3(200, 185, 0)
				};

			//文字群の初期化
			cChild = new StageClearChild[STRING_COUNT_NB];

			for (int i = 0; i < stringCount; i++) {
				cChild[i] = this.gameObject.transform.Find(i.ToString()).GetComponent<StageClearChild>();
			}
		}else{//ハイパー、スーパーも含む
			//文字タイプ
			stringCount = STRING_COUNT;

			//位置の初期化
					//開始
			startPos = new Vector3[10]{
						new Vector3(-420, -735, 0),
						new Vector3(-210, -735, 0),
						new Vector3(0, -735, 0),
						new Vector3(210, -735, 0),
						new Vector3(420, -735, 0),
						new Vector3(-420, -965, 0),
						new Vector3(-210, -965, 0),
						new Vector3(0, -965, 0),
						new Vector3(210, -965, 0),
						new Vector3(420, -965, 0)
				};

					//終了
			endPos = new Vector3[10]{
						new Vector3(-200, 185, 0),
						new Vector3(-100, 185, 0),
						new Vector3(0, 185, 0),
						new Vector3(100, 185, 0),
						new Vector3(200, 185, 0),
						new Vector3(-200, 80, 0),
						new Vector3(-100, 80, 0),
						new Vector3(0, 80, 0),
						new Vector3(100, 80, 0),
						new Vector3(200, 80, 0)
				};

			//文字群の初期化
			cChild = new StageClearChild[STRING_COUNT];

			for (int i = 0; i < stringCount; i++) {
				cChild[i] = this.gameObject.transform.Find(i.ToString()).GetComponent<StageClearChild>();
			}
		}
		phase = PHASE_END;
	}

	// Use this for initialization
	void Start () 
	{
		// Init leaves the phase at PHASE_END, so a Play issued before Start would be cancelled.
		Init();
	}
	
	// Update is called once per frame
	void Update () 
	{
		ProcPhase();
	}

	/// <summary>
	/// 演出開始
	/// </summary>
	public void Play()
	{
		nowPos = 0;
		phase = PHASE_INIT;
	}

	//フェーズを返す
	public string GetPhase()
	{
		return phase;
	}

	//初期化
	void Init()
	{
		for (int i = 0; i < stringCount; i++) {
			cChild[i].SetPosition(startPos[i], endPos[i]);
		}
		phase = PHASE_END;
	}

	//処理管理
	void ProcPhase()
	{
		//初期化
		if (phase == PHASE_INIT) {
			// The first letter starts at once, and each later one waits INTERVAL_TIME plus the
			// frame spent in PHASE_STR_IN_INIT. With ten letters, the last starts a little over 9
			// × 0.05 = 0.45 s after the first.
			cChild[nowPos].Play();
			nowPos++;
			phase = PHASE_STR_IN_INIT;
		}

		//文字表示初期化
		else if (phase == PHASE_STR_IN_INIT) {
			waitTime = 0.0f;
			phase = PHASE_STR_IN;
		}

		//文字表示
		else if (phase == PHASE_STR_IN) {
			waitTime += Time.deltaTime;
			if(INTERVAL_TIME <= waitTime){
				cChild[nowPos].Play();
				nowPos++;
				// nowPos counts the letters already started; reaching stringCount ends the
				// sequence.
				if(nowPos < stringCount){
					phase = PHASE_STR_IN_INIT;
				}else{
					phase = PHASE_END;
				}
			}
		}
	}
}
