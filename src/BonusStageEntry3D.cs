/*
 * Runs the 3D bonus-gate entry sequence as a phase machine keyed by strings and advanced once per
 * frame. A caller first chooses the variant with SetSlotEntry (777 slot) or SetOrbEntry (three
 * orbs), then calls Play and polls GetPhase until it reads PHASE_END. The setup methods choose the
 * circle and effect objects that the shared phases use. Both variants lead into the same circle
 * reveal and door phases. Beside ProcPhase, Update runs three timed animations: the circle fade,
 * the door particle ramp and the growing white flash. Phases start these through flags and wait on
 * them, and the end of the white flash moves the machine past PHASE_DOOR_WHITE.
 */
using UnityEngine;

/// <summary>
/// ボーナスゲートイン演出3D
/// </summary>
public class BonusStageEntry3D : MonoBehaviour {

	public enum EntryType{
		Type777,		//777
		TypeOrb			//オーブ
	};

	//フェーズ
	public const string PHASE_INIT = "init";			//初期化
	public const string PHASE_SLOT_MOVE_INIT = "slot_move_init";	//スロット移動初期化
	public const string PHASE_SLOT_MOVE = "slot_move";		//スロット移動
	public const string PHASE_CIRCLE_IN_INIT = "circle_in_init";	//円表示初期化
	public const string PHASE_CIRCLE_IN_EFFECT = "circle_in_effect";//円表示のエフェクト
	public const string PHASE_CIRCLE_IN = "circle_in";		//円表示
	public const string PHASE_ORB_WAIT = "orb_wait";		//オーブ待ち
	public const string PHASE_SLOT_DEL_INIT = "slot_del_init";	//スロット消す初期化
	public const string PHASE_SLOT_DEL = "slot_del";		//スロット消す
	public const string PHASE_ORB_MOVE_INIT = "orb_move_init";	//オーブ移動初期化
	public const string PHASE_ORB_MOVE = "orb_move";		//オーブ移動
	public const string PHASE_DOOR_WAIT = "door_wait";		//ドアウェイト
	public const string PHASE_DOOR_IN_INIT = "door_in_init";	//ドア出現初期化
	public const string PHASE_DOOR_IN = "door_in";			//ドア出現
	public const string PHASE_DOOR_OPEN_INIT = "door_open_init";	//ドアが開く初期化
	public const string PHASE_DOOR_OPEN = "door_open";		//ドアが開く
	public const string PHASE_DOOR_WHITE_INIT = "door_white_init";	//ドア真っ白初期化
	public const string PHASE_DOOR_WHITE = "door_white";		//ドア真っ白
	public const string PHASE_DOOR_WHITE_WAIT = "door_white_wait";	//ドア真っ白待ち
	public const string PHASE_END = "end";				//終了

	//円表示のエフェクト時間
	const float CIRCLE_IN_EFFECT_TIME = 1.0f;

	//円表示時間
	const float CIRCLE_IN_TIME = 0.3f;

	//ドアの待ち時間
	const float DOOR_WAIT_TIME = 0.0f;

	//ドア表示時間
	const float DOOR_IN_TIME = 3.0f;

	//ドア開く時間
	const float DOOR_OPEN_TIME = 1.5f;

	//ドア真っ白時間
	const float DOOR_WHITE_TIME = 1.0f;

	//ドア真っ白の待ち時間
	const float DOOR_WHITE_WAIT_TIME = 0.0f;

	//スロットの動き時間
	const float SLOT_MOVE_TIME = 0.7f;

	//スロット消す時間
	const float SLOT_DEL_TIME = 1.3f;

	//オーブ待ち時間
	const float ORB_WAIT_TIME = 0.5f;

	//オーブの動き時間
	const float ORB_MOVE_TIME = 0.8f;

	private GameObject go2DEffect = null;			//2Dエフェクト親
	private GameObject go777 = null;			//777
	private GameObject goOrb = null;			//オーブ
	private GameObject goCircle = null;			//丸
	private GameObject goCircle777 = null;			//丸777
	private GameObject goCircleOrb = null;			//丸オーブ
	private GameObject goCircleWhite = null;		//丸の白
	private GameObject goMask = null;			//マスク
	private GameObject goDoor = null;			//ドア
	private GameObject goDoorLeft = null;			//ドア左
	private GameObject goDoorRight = null;			//ドア右
	private GameObject goDoorWhite = null;			//ドア真っ白
	private GameObject goCircleEff = null;			//丸のエフェクト
	private GameObject goCircleEff777 = null;		//丸のエフェクト777
	private GameObject goCircleEffOrb = null;		//丸のエフェクトオーブ
	private GameObject goDoorEff = null;			//ドアのエフェクト
	private GameObject goSlotTitle = null;			//スロットタイトル
	private GameObject goSlot = null;			//スロット

	/// <summary>
	/// The three orb objects set by SetOrbEntry, at indexes 0 to 2 in the order of children Orb1 to
	/// Orb3; orbInitPos holds their matching starting local positions.
	/// </summary>
	private GameObject[] goOrbItem = null;			//オーブ

	/// <summary>
	/// Rebuilt for each orb in PHASE_ORB_MOVE_INIT and sampled by OnOrbPosUpdate while that orb's
	/// tween runs.
	/// </summary>
	private Bezier path = null;				//オーブ用パス
	private ParticleSystem cDoorEff = null;			//ドアのパーティクル

	/// <summary>
	/// Null until Awake sets PHASE_END; only Play starts the sequence, and callers compare GetPhase
	/// against these constants.
	/// </summary>
	private string phase = null;				//フェーズ
	private float waitTime = 0.0f;				//待ち時間
	/// <summary>
	/// Horizontal scale of the UI Root object; it scales the slot's exit height of -800 in
	/// PHASE_SLOT_DEL_INIT.
	/// </summary>
	private float rootScale = 1.0f;				//親スケール
	private EntryType entryType = 0;			//ゲートインタイプ
	/// <summary>
	/// Each is* flag starts one timed animation in Update, and its wait* partner counts seconds
	/// since that start; phases set both together.
	/// </summary>
	private bool isCircleIn = false;			//円表示管理フラグ
	private float waitCircleIn = 0.0f;			//円表示待ち時間
	private bool isDoorIn = false;				//ドア表示管理フラグ
	private float waitDoorIn = 0.0f;			//ドア表示待ち時間
	private bool isDoorWhite = false;			//ドア白表示管理フラグ
	private float waitDoorWhite = 0.0f;			//ドア白
	private int nowOrbIdx = 0;				//現在のオーブ
	private Vector3[] orbInitPos = null;			//オーブ初期位置
	/// <summary>
	/// Four curve control points: slot 0 is replaced by the current orb's start position before
	/// each curve is built, and slots 1 to 3 are fixed in SetOrbEntry.
	/// </summary>
	private Vector3[] orbPath;				//オーブのパス作成用

	void Awake()
	{
		// Only the x component is read, and it is later applied to a vertical move.
		rootScale = GameObject.Find("UI Root").transform.localScale.x;

		go777 = this.gameObject.transform.Find("777").gameObject;
		goCircle777 = go777.transform.Find("Circle").gameObject;
		goCircleEff777 = go777.transform.Find("CircleEffect").gameObject;
		go777.SetActive(false);

		goOrb = this.gameObject.transform.Find("Orb").gameObject;
		goCircleOrb = goOrb.transform.Find("Circle").gameObject;
		goCircleEffOrb = goOrb.transform.Find("CircleEffect").gameObject;
		goOrb.SetActive(false);

		goCircleWhite = this.gameObject.transform.Find("CircleWhite").gameObject;
		goCircleWhite.SetActive(false);
		goMask = this.gameObject.transform.Find("Mask").gameObject;
		goMask.SetActive(false);

		goDoor = this.gameObject.transform.Find("Door").gameObject;
		goDoorLeft = goDoor.transform.Find("Left").gameObject;
		goDoorRight = goDoor.transform.Find("Right").gameObject;
		goDoorWhite = goDoor.transform.Find("White").gameObject;
		goDoorEff = this.gameObject.transform.Find("DoorEffect").gameObject;
		cDoorEff = goDoorEff.GetComponent<ParticleSystem>();

		goDoor.SetActive(false);
		goDoorWhite.SetActive(false);
		goDoorEff.SetActive(false);

		// Every part starts hidden and the phase starts at PHASE_END, so nothing shows or runs
		// until a setup method and Play are called.
		phase = PHASE_END;
	}

	// Use this for initialization
	void Start () 
	{
	}

	// Update is called once per frame
	void Update ()
	{
		if(isCircleIn == true){
			waitCircleIn += Time.deltaTime;
			// Alpha rises linearly from 0 toward 1 over CIRCLE_IN_TIME; for example, after 0.15 s
			// it is 0.5.
			float a = waitCircleIn / CIRCLE_IN_TIME;
			Color col = goCircle.renderer.material.color;
			col.a = a;
			goCircle.renderer.material.color = col;
			if(CIRCLE_IN_TIME <= waitCircleIn){
				isCircleIn = false;
			}
		}

		if(isDoorIn == true){
			waitDoorIn += Time.deltaTime;
			// Emission climbs from 50 to 750 per second over DOOR_IN_TIME; at 1.5 s, when the
			// doors begin to open, it is 50 + 0.5 × 700 = 400.
			float a = 50.0f + ((waitDoorIn / DOOR_IN_TIME) * 700.0f);
			cDoorEff.emissionRate = a;
			if(DOOR_IN_TIME <= waitDoorIn){
				isDoorIn = false;
			}
		}

		if(isDoorWhite == true){
			waitDoorWhite += Time.deltaTime;
			// The white panel grows from scale 0 to 5 over DOOR_WHITE_TIME.
			float a = 5.0f * (waitDoorWhite / DOOR_WHITE_TIME);
			goDoorWhite.transform.localScale = new Vector3(a, a, a);
			if(DOOR_WHITE_TIME <= waitDoorWhite){
				isDoorWhite = false;
				// Orbs hidden one by one during PHASE_ORB_MOVE are shown again at their saved
				// starting positions when the flash completes.
				if(entryType == EntryType.TypeOrb){
					for(int i = 0; i < 3; i++){
						goOrbItem[i].SetActive(true);
						goOrbItem[i].transform.localPosition = new Vector3(orbInitPos[i].x, orbInitPos[i].y, orbInitPos[i].z);
					}
				}
				waitTime = 0.0f;
				// This is the only way out of PHASE_DOOR_WHITE, which has no branch in ProcPhase
				// and idles until this timer ends.
				phase = PHASE_DOOR_WHITE_WAIT;
			}
		}

		// ProcPhase runs after the timers, so a phase waiting on a flag sees it cleared in the
		// same frame.
		ProcPhase();
	}


	/// <summary>
	/// インスタンス作成
	/// </summary>
	/// <returns>インスタンス</returns>
	public static BonusStageEntry3D createInstance()
	{
		// Returns null if loading yields no prefab; otherwise the scale is reset to 1 and the
		// attached component is returned, which is null if the prefab has none.
		GameObject prefab = MyUtils.loadResourcePrefab("Map/EffBonus/BonusStageEntry3D", "Prefab");
		if(prefab == null){
			return null;
		}
		prefab.transform.localScale = new Vector3(1f, 1f, 1f);
		return prefab.GetComponent<BonusStageEntry3D>();
	}

	/// <summary>
	/// インスタンス破棄
	/// </summary>
	public void destroyInstance()
	{
		Destroy(gameObject);
	}

	//フェーズを返す
	public string GetPhase()
	{
		return phase;
	}

	/// <summary>
	/// スロットの場合の設定
	/// </summary>
	public void SetSlotEntry(GameObject obj)
	{
		// The passed object needs children MapSlotTitleFrame and MapSlot; the tweens move the slot
		// in and out, and PHASE_INIT hides the title.
		goSlotTitle = obj.transform.Find ("MapSlotTitleFrame").gameObject;
		goSlot = obj.transform.Find ("MapSlot").gameObject;

		entryType = EntryType.Type777;
		goCircle = goCircle777;
		goCircleEff = goCircleEff777;

		//2D
		BonusStageEntry cEntry2D = BonusStageEntry.createInstance();
		// The 2D overlay created here stays hidden until the circle is fully shown, and it is
		// destroyed when the sequence ends.
		go2DEffect = cEntry2D.transform.gameObject;
		go2DEffect.SetActive(false);
	}

	/// <summary>
	/// オーブの場合の設定
	/// </summary>
	public void SetOrbEntry(GameObject obj)
	{
		goOrbItem = new GameObject[3];
		orbInitPos = new Vector3[3];
		// Children must be named Orb1, Orb2 and Orb3; their local positions are saved so each
		// flight can start there and the orbs can be put back afterwards.
		for (int i = 0; i < 3; i++) {
			goOrbItem[i] = obj.transform.Find ("Orb" + (i+1).ToString()).gameObject;
			orbInitPos[i] = goOrbItem[i].transform.localPosition;
		}

		orbPath = new Vector3[4];
		orbPath[1] = new Vector3(200, 300, 0);
		orbPath[2] = new Vector3(400,100,0);
		orbPath[3] = new Vector3(250,-650,0);

		entryType = EntryType.TypeOrb;
		goCircle = goCircleOrb;
		goCircleEff = goCircleEffOrb;
	}

	/// <summary>
	/// 再生
	/// </summary>
	public void Play()
	{
		// Must follow SetSlotEntry or SetOrbEntry, because PHASE_INIT reads goCircle and
		// goCircleEff, which stay null until one of them runs.
		phase = PHASE_INIT;
	}

	//処理管理
	void ProcPhase()
	{
		//初期化
		if (phase == PHASE_INIT) {
			// Resets what a previous run changed: the circle turns transparent, the door returns
			// to y -2 below its resting height, and the flags and timer are cleared, so Play can
			// be called again.
			goCircleWhite.SetActive(false);
			goMask.SetActive(false);
			Color col = goCircle.renderer.material.color;
			col.a = 0;
			goCircle.renderer.material.color = col;
			goDoor.transform.localPosition = new Vector3(0,-2.0f,0.2f);
			isDoorIn = false;
			isDoorWhite = false;
			waitTime = 0.0f;
			goCircleEff.SetActive(false);
			if(entryType == EntryType.Type777){
				go777.SetActive(true);
				goSlotTitle.SetActive(false);
				this.gameObject.transform.Find("777").gameObject.SetActive(true);
				phase = PHASE_SLOT_MOVE_INIT;
			}else{
				goOrb.SetActive(true);
				nowOrbIdx = 0;
				this.gameObject.transform.Find("Orb").gameObject.SetActive(true);
				phase = PHASE_ORB_WAIT;
			}
		}

		//777

		//スロット移動初期化
		else if (phase == PHASE_SLOT_MOVE_INIT) {
			// The slot tween and the following wait both use SLOT_MOVE_TIME, so the phase advances
			// as the tween completes.
			iTween.MoveTo(goSlot, iTween.Hash(
				"y", 0.0f,
				"time", SLOT_MOVE_TIME,
				"easetype",iTween.EaseType.easeInCubic));
			waitTime = 0.0f;
			phase = PHASE_SLOT_MOVE;
		}

		//スロット移動
		else if (phase == PHASE_SLOT_MOVE) {
			waitTime += Time.deltaTime;
			if(SLOT_MOVE_TIME <= waitTime){
				phase = PHASE_CIRCLE_IN_INIT;
			}
		}

		//オーブ

		//オーブ待ち
		else if (phase == PHASE_ORB_WAIT) {
			waitTime += Time.deltaTime;
			if(ORB_WAIT_TIME <= waitTime){
				phase = PHASE_CIRCLE_IN_INIT;
			}
		}


		//無限の丸

		//円表示初期化
		else if (phase == PHASE_CIRCLE_IN_INIT) {
			goCircleWhite.SetActive(true);
			goMask.SetActive(true);
			waitTime = 0.0f;
			phase = PHASE_CIRCLE_IN_EFFECT;
		}

		//円エフェクト
		else if (phase == PHASE_CIRCLE_IN_EFFECT) {
			waitTime += Time.deltaTime;
			// Waits 0.7 s with the white circle and mask showing before Update's circle fade
			// starts.
			if(SLOT_MOVE_TIME <= waitTime){
				isCircleIn = true;
				waitCircleIn = 0.0f;
				phase = PHASE_CIRCLE_IN;
			}
		}

		//円表示
		else if (phase == PHASE_CIRCLE_IN) {
			// Waits for Update's fade to finish; the circle effect then appears, and only the 777
			// variant shows the 2D overlay.
			if(isCircleIn == true){
				return;
			}
			goCircleEff.SetActive(true);
			if (entryType == EntryType.Type777) {
				go2DEffect.SetActive (true);
				phase = PHASE_SLOT_DEL_INIT;
			}else{
				phase = PHASE_ORB_MOVE_INIT;
			}
		}

		//777

		//スロットを消す初期化
		else if (phase == PHASE_SLOT_DEL_INIT) {
			// Sends the slot down to -800 times the UI Root scale over SLOT_DEL_TIME; the next
			// phase waits the same time before the door appears.
			iTween.MoveTo(goSlot, iTween.Hash(
				"y", -800.0f * rootScale,
				"time", SLOT_DEL_TIME,
				"easetype",iTween.EaseType.easeInCubic));
			waitTime = 0.0f;
			phase = PHASE_SLOT_DEL;
		}

		//スロットを消す
		else if (phase == PHASE_SLOT_DEL) {
			waitTime += Time.deltaTime;
			if(SLOT_DEL_TIME <= waitTime){
				waitTime = 0.0f;
				phase = PHASE_DOOR_WAIT;
			}
		}

		//オーブ

		//オーブ移動初期化
		else if (phase == PHASE_ORB_MOVE_INIT) {
			// Each flight starts at the current orb's saved position and ends at (250, -650, 0);
			// iTween feeds values from 0 to 1 to OnOrbPosUpdate through the onupdate callback
			// name.
			orbPath[0] = orbInitPos[nowOrbIdx];
			path = new Bezier(orbPath[0], orbPath[1], orbPath[2], orbPath[3]);
			iTween.ValueTo(gameObject, iTween.Hash(
						"From", 0.0f, 
						"To", 1.0f, 
						"time", ORB_MOVE_TIME, 
						"easetype", iTween.EaseType.easeInCubic,
						"onupdate", "OnOrbPosUpdate"));
			waitTime = 0.0f;
			phase = PHASE_ORB_MOVE;
		}

		//オーブ移動
		else if (phase == PHASE_ORB_MOVE) {
			waitTime += Time.deltaTime;
			// Waits 0.1 s past the tween's 0.8 s before hiding the orb. After the third orb (index
			// 2) the doors follow; otherwise the next orb's flight is set up.
			if(waitTime >= (ORB_MOVE_TIME+0.1f)){
				goOrbItem[nowOrbIdx].SetActive(false);
				nowOrbIdx++;
				if(3 <= nowOrbIdx){
					waitTime = 0.0f;
					phase = PHASE_DOOR_WAIT;
				}else{
					phase = PHASE_ORB_MOVE_INIT;
				}
			}
		}

		//ドア

		//ドアウェイト
		else if (phase == PHASE_DOOR_WAIT) {
			waitTime += Time.deltaTime;
			// DOOR_WAIT_TIME is 0, so this check passes on the first frame.
			if(DOOR_WAIT_TIME <= waitTime){
				phase = PHASE_DOOR_IN_INIT;
			}
		}

		//ドア出現初期化
		else if (phase == PHASE_DOOR_IN_INIT) {
			SoundPlayer.playSoundSE(SoundDefine.SE.BONUS_GATE_SHUTTER_CLOSE);

			goDoor.SetActive(true);
			goDoorEff.SetActive(true);
			// The door rises from y -2 to 0.2 over 3 s while Update ramps the particles over the
			// same span.
			iTween.MoveTo(goDoor, iTween.Hash(
				"y", 0.2f,
				"time", DOOR_IN_TIME,
				"easetype",iTween.EaseType.easeOutCubic));
			isDoorIn = true;
			waitDoorIn = 0.0f;

			goDoorWhite.SetActive(false);
			goDoorWhite.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
			waitTime = 0.0f;
			phase = PHASE_DOOR_IN;
		}

		//ドア出現
		else if (phase == PHASE_DOOR_IN) {
			waitTime += Time.deltaTime;
			// Waits only DOOR_OPEN_TIME (1.5 s), so the doors start opening halfway through the 3
			// s rise and particle ramp.
			if(DOOR_OPEN_TIME <= waitTime){
				phase = PHASE_DOOR_OPEN_INIT;
			}
		}

		//ドアが開く初期化
		else if(phase == PHASE_DOOR_OPEN_INIT){
			SoundPlayer.playSoundSE(SoundDefine.SE.BONUS_GATE_SHUTTER_OPEN, true);

			goDoorLeft.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
			goDoorRight.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
			goDoorWhite.SetActive(true);
			waitTime = 0.0f;
			phase = PHASE_DOOR_OPEN;
		}

		//ドアが開く
		else if(phase == PHASE_DOOR_OPEN){
			waitTime += Time.deltaTime;
			// Each door leaf turns toward 70 degrees about y over 1.5 s, the left one positive and
			// the right one negative. The white flash starts at 0.75 s and lasts 1.0 s, so it ends
			// 0.25 s after the doors finish.
			float a = 70.0f * (waitTime / DOOR_OPEN_TIME);
			goDoorLeft.transform.rotation = Quaternion.Euler(0.0f, a, 0.0f);
			goDoorRight.transform.rotation = Quaternion.Euler(0.0f, -a, 0.0f);
			if((0.75f <= waitTime) && (isDoorWhite == false)){
				isDoorWhite = true;
				waitDoorWhite = 0.0f;
			}
			if(DOOR_OPEN_TIME <= waitTime){
				phase = PHASE_DOOR_WHITE_INIT;
			}
		}

		//ドアが真っ白初期化
		else if(phase == PHASE_DOOR_WHITE_INIT){
			phase = PHASE_DOOR_WHITE;
		}

		//ドアが真っ白待ち
		else if(phase == PHASE_DOOR_WHITE_WAIT){
			waitTime += Time.deltaTime;
			if(DOOR_WHITE_WAIT_TIME <= waitTime){
				// DOOR_WHITE_WAIT_TIME is 0, so on the first frame here the overlay is destroyed
				// and PHASE_END is reached.
				GameObject.Destroy(go2DEffect);
				phase = PHASE_END;
			}
		}
	}

	void OnOrbPosUpdate(float value)
	{
		// value runs from 0 to 1 from the ValueTo tween and is used directly as the curve
		// parameter for the orb now in flight.
		goOrbItem[nowOrbIdx].transform.localPosition = path.GetPointAtTime(value / 1.0f);
	}
}
