/*
 * Plays a short banner animation on demand: after Play, each Update walks a string phase through
 * init, scale_up, scale_down, scale_back and end. The ribbon base widens on X past full width to
 * 1.2 and settles back to 1.0, while sliding from y 50 to 0 and fading the caption in. The back
 * ribbon is then shown and widened. Callers poll GetPhase for "end" to know it has finished.
 * waitTime is shared by the timed phases and reset at each hand-off.
 */
using UnityEngine;

/// <summary>
/// ステージクリアのはじめてのクリア帯クラス
/// </summary>
public class FirstClear : MonoBehaviour {

    public const string PHASE_INIT = "init";                //初期化
    public const string PHASE_SCALE_UP = "scale_up";        //上昇
    public const string PHASE_SCALE_DOWN = "scale_down";    //下降
    public const string PHASE_SCALE_BACK = "scale_back";    //背面拡大
    public const string PHASE_END = "end";                  //終了

    private const float SCALE_UP_TIME = 0.2F;       //上昇時間
    private const float SCALE_DOWN_TIME = 0.2F;     //下降時間
    private const float SCALE_BACK_TIME = 0.2F;     //背面時間

    private GameObject goBase;
    private GameObject goBack;
    private UISprite cCaption;

    private string phase;
    private float waitTime;

    private void Awake() {
        goBase = base.gameObject.transform.Find("Ribbon/Base").gameObject;
        goBack = base.gameObject.transform.Find("Ribbon/Back").gameObject;
        cCaption = base.gameObject.transform.Find("Caption").GetComponent<UISprite>();

        Init();

        // The object starts idle, and nothing animates until Play switches the phase to init.
        phase = PHASE_END;
    }

    private void Start() {
    }

    private void Update() {

        ProcPhase();
    }

    public void Play() {

        // Only sets the phase; the reset and animation happen on the following Updates, so calling
        // Play mid-animation restarts from the Init state.
        phase = PHASE_INIT;
    }

    public string GetPhase() {
        return phase;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Init() {

        //タイトル位置を初期化
        goBase.transform.localPosition = new Vector3( 0, 50, 0 );
        //オブジェクトの拡大率を初期化
        goBase.transform.localScale = new Vector3( 0, 1, 1 );
        //初期テキストを透過
        cCaption.alpha = 0;

        //背面の拡大率を初期化
        goBack.transform.localScale = new Vector3( 0.65F, 0.65F, 0.65F );
        //背面を非表示
        goBack.SetActive(false);

        phase = PHASE_END;
    }

    /// <summary>
    /// フェーズ演算
    /// </summary>
    private void ProcPhase() {
        if ( phase == PHASE_INIT ) {
            Init();
            waitTime = 0;
            phase = PHASE_SCALE_UP;
        }
        else if ( phase == PHASE_SCALE_UP ) {
            waitTime += Time.deltaTime;
            // 全体拡大
            float scale = 1.2F * (waitTime / SCALE_UP_TIME);
            // Example: halfway through, waitTime 0.1 gives scale 1.2 × (0.1 / 0.2) = 0.6.
            goBase.transform.localScale = new Vector3( scale, 1, 1 );
            
            if ( waitTime >= SCALE_UP_TIME ) {
                waitTime = 0;
                phase = PHASE_SCALE_DOWN;
            }
        }
        else if ( phase == PHASE_SCALE_DOWN ) {
            waitTime += Time.deltaTime;
            // 全体縮小
            float scale = 1.2F - 0.2F * (waitTime / SCALE_DOWN_TIME);
            // Over the same 0.2 s the X scale drops from 1.2 to 1.0, caption alpha rises from 0 to
            // 1 and Y falls from 50 to 0; at waitTime 0.1 these are 1.1, 0.5 and 25.
            goBase.transform.localScale = new Vector3( scale, 1, 1 );
            // 透過
            float alpha = 1.0F * (waitTime / SCALE_DOWN_TIME);
            cCaption.alpha = alpha;
            // 移動
            float y = 50 - 50 * (waitTime / SCALE_DOWN_TIME);
            goBase.transform.localPosition = new Vector3( 0, y, 0 );

            if ( waitTime >= SCALE_DOWN_TIME ) {
                //縮小終了したら背面を表示
                goBack.SetActive(true);

                waitTime = 0;
                phase = PHASE_SCALE_BACK;
            }
        }
        else if ( phase == PHASE_SCALE_BACK ) {
            waitTime += Time.deltaTime;

            // X scale grows from 0.65 to 1.0; the back object was only activated at the end of
            // scale_down, so it is visible from this phase on.
            float scale = 0.65F + 0.35F * waitTime / SCALE_BACK_TIME;
            goBack.transform.localScale = new Vector3( scale, 1, 1 );

            if ( waitTime >= SCALE_BACK_TIME ) {
                phase = PHASE_END;
            }
        }
    }
}
