/*
 * Plays the world-unlock effect as a string-keyed phase machine driven frame by frame from Update.
 * Awake looks up the children, hides them and parks the phase at PHASE_END, so nothing runs until
 * Play sets PHASE_INIT. Each frame Update first advances two timers that run apart from the
 * phases, the circle fade-in and the door particle ramp, then ProcPhase runs one branch for the
 * current phase. Branches set flags, reset waitTime and pick the next phase, ending back at
 * PHASE_END, which callers can watch through GetPhase.
 */
using UnityEngine;

/** ワールドの解放エフェクト */
public class WorldOpenEffect : MonoBehaviour
{
    public enum EntryType : int
    {
        Type777,
        TypeOrb,
    }

    //表示フェイズ
    public const string PHASE_INIT = "init";    // 初期化
    /// <summary>
    /// These values are compared with == in ProcPhase and returned by GetPhase, so callers should
    /// test against the constants.
    /// </summary>
    public const string PHASE_CIRCLE_IN_INIT = "circle_in_init";    // 円インイベント開始
    public const string PHASE_CIRCLE_IN_EFFECT = "circle_in_effect";    // 円インエフェクト表示処理
    public const string PHASE_CIRCLE_IN = "circle_in";  // 円イン演出
    public const string PHASE_DOOR_WAIT = "door_wait";  // 扉イン待機時間
    public const string PHASE_DOOR_IN_INIT = "door_in_init";    // 扉イン開始
    public const string PHASE_DOOR_IN = "door_in";    // 扉イン演出
    public const string PHASE_DOOR_OPEN_INIT = "door_open_init";    // 扉オープン開始
    public const string PHASE_DOOR_OPEN = "door_open";    // 扉オープン演出
    public const string PHASE_CAPTION_IN_INIT = "caption_in_init";  // キャプションイン開始
    public const string PHASE_CAPTION_IN = "caption_in";  // キャプションイン演出
    public const string PHASE_CAPTION_BLUR = "caption_blur"; // キャプションビカビカ
    public const string PHASE_END_WAIT = "end_wait";  // 終了待機
    public const string PHASE_END = "end";    // 終了

    // 時間設定
    private const float CIRCLE_IN_EFFECT_TIME = 1.0f;  // 円インエフェクト開始待ち時間
    /// <summary>
    /// Seconds, measured against waitTime or the timers, which are fed by Time.deltaTime.
    /// </summary>
    private const float CIRCLE_IN_TIME = 0.3f;  // 円イン演出時間
    private const float DOOR_WAIT_TIME = 0.5f;  // 扉イン演出ウェイト時間
    private const float DOOR_IN_TIME = 3.0f;    // 扉イン演出時間
    private const float DOOR_OPEN_TIME = 2.0f;    // 扉オープン演出時間
    private const float CAPTION_IN_TIME = 0.2f;  // キャプションイン演出時間
    private const float CAPTION_BLUR_TIME = 0.5f; // キャプションブラー時間
    private const float END_WAIT_TIME = 2.0f;  // 終了待ち演出時間

    // オブジェクト
    GameObject  goCircleRoot;  // 円ルートオブジェクト
    GameObject  goCircle;  // 円オブジェクト
    GameObject  goCircleWhite;  // 円ホワイト
    GameObject  goCircleEff;  // 円エフェクト
    GameObject  goMask;  // マスクオブジェクト
    GameObject  goDoor;  // 扉オブジェクト
    GameObject  goDoorLeft;  // 左扉オブジェクト
    GameObject  goDoorRight;    // 右扉オブジェクト
    GameObject  goDoorEff;  // 扉エフェクト
    GameObject  goDoorOpenEff;  // 扉オープンエフェクト
    GameObject  goCaption;   // キャプションオブジェクト
    GameObject  goCaptionBlur;   // キャプションオブジェクト
    Bezier    path;

    // パーティクル
    ParticleSystem cDoorEff;   // 扉エフェクトパーティクル

    // 管理
    string  phase;  // 表示フェイズ
    /// <summary>
    /// Seconds counted by the timed phases, added from Time.deltaTime each frame.
    /// </summary>
    float   waitTime;   // 演出待ち時間
    float rootScale;    //uiroot縮尺
    /// <summary>
    /// Set by PHASE_CIRCLE_IN_EFFECT and cleared by Update when the fade finishes; PHASE_CIRCLE_IN
    /// waits on it.
    /// </summary>
    bool isCircleIn;
    float waitCircleIn;
    /// <summary>
    /// Set by PHASE_DOOR_IN_INIT; Update ramps the door particles while it holds, even after the
    /// phases move on.
    /// </summary>
    bool isDoorIn;
    float waitDoorIn;

    /** Awake */
    void Awake()
    {
        rootScale = GameObject.Find("UI Root").transform.localScale.x;
        //円のグループをルート指定
        goCircleRoot = this.gameObject.transform.Find("Circle").gameObject;
        goCircle = goCircleRoot.transform.Find("Circle").gameObject;
        goCircleEff = goCircleRoot.transform.Find("CircleEffect").gameObject;
        // Each effect part starts hidden, or at zero scale for the caption, so only the phases
        // reveal them.
        goCircleRoot.SetActive(false);
        goCircleWhite = this.gameObject.transform.Find("CircleWhite").gameObject;
        goCircleWhite.SetActive(false);

        goMask = this.gameObject.transform.Find("Mask").gameObject;
        goMask.SetActive(false);

        goDoor = this.gameObject.transform.Find("Door").gameObject;
        goDoorLeft = goDoor.transform.Find("Left").gameObject;
        goDoorRight = goDoor.transform.Find("Right").gameObject;
        goDoorEff = this.gameObject.transform.Find("DoorEffect").gameObject;
        cDoorEff = goDoorEff.GetComponent<ParticleSystem>();
        goDoorOpenEff = this.gameObject.transform.Find("DoorOpenEffect").gameObject;
        goDoor.SetActive(false);
        goDoorEff.SetActive(false);
        goDoorOpenEff.SetActive(false);

        goCaption = this.gameObject.transform.Find("WorldOpen").gameObject;
        goCaption.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        goCaptionBlur = this.gameObject.transform.Find("WorldOpenBlur").gameObject;
        goCaptionBlur.SetActive(false);

        //終了に初期化
        phase = PHASE_END;
    }

    /** Use this for initialization */
    void Start()
    {
    }


	/** Update is called once per frame */
    void Update()
    {
        //円インの更新
        if (isCircleIn == true)
        {
            // Alpha rises linearly: 0.15 s into the 0.3 s it is 0.5, and the last frame can push
            // it just past 1 before the flag clears.
            waitCircleIn += Time.deltaTime;
            float percent = waitCircleIn / CIRCLE_IN_TIME;
            Color col = goCircle.renderer.material.color;
            col.a = percent;
            goCircle.renderer.material.color = col;

            // Clearing here, before ProcPhase runs in the same frame, lets PHASE_CIRCLE_IN move on
            // without losing a frame.
            if (CIRCLE_IN_TIME <= waitCircleIn)
            {
                isCircleIn = false;
            }
        }

        //扉インの更新
        if (isDoorIn == true)
        {
            waitDoorIn += Time.deltaTime;
            // Emission goes from 50 at the start to 750 at 3 s; at 1.5 s, when the doors begin to
            // open, it is 50+350 = 400.
            float eff = 50.0f + (700.0f * (waitDoorIn / DOOR_IN_TIME));
            cDoorEff.emissionRate = eff;

            if (DOOR_IN_TIME <= waitDoorIn)
            {
                isDoorIn = false;

            }
        }

        // Runs after the timers so the phases see this frame's flag changes.
        ProcPhase();
    }

    /** インスタンス化  */
    public static WorldOpenEffect createInstance()
    {
        // Returns null when the prefab can't be loaded, so callers must check.
        GameObject obj = MyUtils.loadResourcePrefab("Result/WorldOpen/WorldOpenEffect", "Prefab") ;
        if ( obj == null )
        {
            return null;
        }

        // Resets the loaded object's scale to 1 before handing back its WorldOpenEffect component.
        obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        return obj.GetComponent<WorldOpenEffect>();

    }

    /// <summary>
    ///  現在フェイズ取得
    /// </summary>
    public string GetPhase()
    {
        return phase;
    }


    /// <summary>
    ///  再生
    /// </summary>
    public void Play()
    {
        // Only sets the phase; the next Update runs PHASE_INIT, which resets the circle alpha and
        // the door position.
        phase = PHASE_INIT;
    }

    /// <summary>
    ///  フェイズ処理
    /// </summary>
    private void ProcPhase()
    {
        if (phase == PHASE_INIT)
        {//初期化
            goCircleWhite.SetActive(false);
            goMask.SetActive(false);

            Color col = goCircle.renderer.material.color;
            col.a = 0.0f;
            goCircle.renderer.material.color = col;

            // Places the door below center; PHASE_DOOR_IN_INIT later moves it up to y 0.2.
            goDoor.transform.localPosition = new Vector3(0.0f, -2.0f, 0.2f);
            isDoorIn = false;

            waitTime = 0.0f;
            goCircleEff.SetActive(false);
            // The circle root shows with alpha 0 and its effect off; the fade itself starts two
            // phases later.
            goCircleRoot.SetActive(true);
            phase = PHASE_CIRCLE_IN_INIT;

        }
        else if (phase == PHASE_CIRCLE_IN_INIT)
        {//円インエフェクト開始
            goCircleWhite.SetActive(true);
            goMask.SetActive(true);

            waitTime = 0.0f;
            phase = PHASE_CIRCLE_IN_EFFECT;

        }
        else if (phase == PHASE_CIRCLE_IN_EFFECT)
        {//円インエフェクト表示処理
            waitTime += Time.deltaTime;
            // Holds 0.7 s with the white circle and mask showing before the fade begins.
            if (0.7f <= waitTime)
            {
                isCircleIn = true;
                waitCircleIn = 0.0f;
                phase = PHASE_CIRCLE_IN;
            }

        }
        else if (phase == PHASE_CIRCLE_IN)
        {//円イン演出
            // Stays in this phase until Update's fade timer clears isCircleIn.
            if (isCircleIn == true)
            {
                return;
            }

            goCircleEff.SetActive(true);

            phase = PHASE_DOOR_WAIT;

        }
        else if (phase == PHASE_DOOR_WAIT)
        {//扉インまで少し待つ
            waitTime += Time.deltaTime;
            if (DOOR_WAIT_TIME <= waitTime)
            {
                phase = PHASE_DOOR_IN_INIT;
            }


        }
        else if (phase == PHASE_DOOR_IN_INIT)
        {
            goDoor.SetActive(true);
            goDoorEff.SetActive(true);

            // Moves the door to y 0.2 over 3 s with a cubic ease-out, fast at first and slowing
            // toward the end.
            iTween.MoveTo(goDoor, iTween.Hash("y", 0.2f, "time", DOOR_IN_TIME, "easetype", iTween.EaseType.easeOutCubic));

            isDoorIn = true;
            waitDoorIn = 0.0f;

            waitTime = 0.0f;
            phase = PHASE_DOOR_IN;

        }
        else if (phase == PHASE_DOOR_IN)
        {
            waitTime += Time.deltaTime;
            // Moves on after 1.5 s, half of DOOR_IN_TIME, so the doors start opening while the
            // door is still moving and the particles are still ramping.
            if (1.5f <= waitTime)
            {
                phase = PHASE_DOOR_OPEN_INIT;
            }


        }
        else if (phase == PHASE_DOOR_OPEN_INIT)
        {// ドアオープン開始

            // These are world rotations, so the doors take these angles whatever their parents'
            // rotation.
            goDoorLeft.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            goDoorRight.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            goDoorOpenEff.SetActive(true);

            waitTime = 0.0f;

            phase = PHASE_DOOR_OPEN;

        }
        else if (phase == PHASE_DOOR_OPEN)
        {// ドアオープン

            waitTime += Time.deltaTime;
            // Opens to 45 degrees over 2 s: at 1 s each door is at 22.5, left positive and right
            // negative around Y, and the last frame may pass 45 slightly.
            float rDeg = (90.0f / 2.0f) * (waitTime / DOOR_OPEN_TIME);
            goDoorLeft.transform.rotation = Quaternion.Euler(0.0f, rDeg, 0.0f);
            goDoorRight.transform.rotation = Quaternion.Euler(0.0f, -rDeg, 0.0f);

            if (DOOR_OPEN_TIME <= waitTime)
            {
                phase = PHASE_CAPTION_IN_INIT;
            }

        }
        else if (phase == PHASE_CAPTION_IN_INIT)
        {//キャプションインエフェクト開始
            goCaption.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);

            waitTime = 0.0f;
            phase = PHASE_CAPTION_IN;

        }
        else if (phase == PHASE_CAPTION_IN)
        {//キャプション演出
            waitTime += Time.deltaTime;
            // Grows evenly to 0.5 over 0.2 s: at 0.1 s the scale is 2.5*0.1 = 0.25.
            float scl = (0.5f / CAPTION_IN_TIME) * waitTime;
            goCaption.transform.localScale = new Vector3(scl, scl, scl);

            if (CAPTION_IN_TIME <= waitTime)
            {//1シーン戻る待機時間
                // The blur copy appears only once the caption has reached full size.
                goCaptionBlur.SetActive(true);
                waitTime = 0.0f;
                phase = PHASE_CAPTION_BLUR;
            }

        }
        else if (phase == PHASE_CAPTION_BLUR)
        {//キャプションブラーをさせる
            waitTime += Time.deltaTime;
            // Here CAPTION_IN_TIME adds 0.2 in total, taking the blur from 0.5 to 0.7 over 0.5 s
            // while its alpha falls from 1 to 0.
            float scl = 0.5f + ((CAPTION_IN_TIME) * (waitTime / CAPTION_BLUR_TIME));
            goCaptionBlur.transform.localScale = new Vector3(scl, scl, scl);

            float alpha = 1.0f - (waitTime / CAPTION_BLUR_TIME);
            Color col = goCaptionBlur.renderer.material.color;
            col.a = alpha;
            goCaptionBlur.renderer.material.color = col;

            if (CAPTION_BLUR_TIME <= waitTime)
            {//演出終了待機時間
                waitTime = 0.0f;
                phase = PHASE_END_WAIT;
            }

        }
        else if (phase == PHASE_END_WAIT)
        {//演出終了待機時間
            waitTime += Time.deltaTime;
            // After 2 s the phase returns to PHASE_END, which no branch handles, so everything
            // stays as last drawn until Play is called again.
            if (END_WAIT_TIME <= waitTime)
            {
                phase = PHASE_END;
            }

        }
    }
}
