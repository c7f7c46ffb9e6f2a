/*
 * Reveals ten character children one after another. Play resets the index and sets the phase to
 * init. Each Update then advances the phase string, calling Play on the next StageClearChild every
 * INTERVAL_TIME. Start gives each child its start and end positions, and callers poll GetPhase for
 * "end".
 */
using UnityEngine;

/// <summary>
/// ステージクリアを行うクラス
/// </summary>
public class StageClear : MonoBehaviour {

    
    public const string PHASE_INIT = "init";                        //初期化
    public const string PHASE_STR_IN_INIT = "str_in_init";          //文字入り初期化
    public const string PHASE_STR_IN = "str_in";                    //文字入り
    public const string PHASE_END = "end";                          //終了

    private const int STRING_COUNT = 10;                            //文字数
    private const float INTERVAL_TIME = 0.05F;                      //1文字が表示されてから次の文字が表示されるまでの時間

    private StageClearChild[] cChild;

    private string phase;
    private float waitTime;
    private int nowPos;
    private Vector3[] startPos;
    private Vector3[] endPos;

    /// <summary>
    /// 初期化（BEFORE START）
    /// </summary>
    private void Awake() {

        //文字を取得
        cChild = new StageClearChild[STRING_COUNT];
        for ( int i = 0; i < STRING_COUNT; i++ ) {
            cChild[i] = base.gameObject.transform.Find(i.ToString()).GetComponent<StageClearChild>();
        }

        // Children start in two rows of five far below the screen (y −735 and −965, spaced 210
        // apart) and end in tighter rows at y 10 and −125, spaced 110 apart.
        startPos = new Vector3[STRING_COUNT] { new Vector3( -420, -735, 0 ), new Vector3( -210, -735, 0 ), new Vector3( 0, -735, 0 ), new Vector3( 210, -735, 0 ), new Vector3( 420, -735, 0 ),
                                              new Vector3( -420, -965, 0 ), new Vector3( -210, -965, 0 ), new Vector3( 0, -965, 0 ), new Vector3( 210, -965, 0 ), new Vector3( 420, -965, 0 ) };
        endPos = new Vector3[STRING_COUNT] { new Vector3( -220, 10, 0 ), new Vector3( -110, 10, 0 ), new Vector3( 0, 10, 0 ), new Vector3( 110, 10, 0 ), new Vector3( 220, 10, 0 ),
                                              new Vector3( -220, -125, 0 ), new Vector3( -110, -125, 0 ), new Vector3( 0, -125, 0 ), new Vector3( 110, -125, 0 ), new Vector3( 220, -125, 0 ) };

        phase = PHASE_END;
    }

    /// <summary>
    /// 初期化処理（AFTER AWAKE）
    /// </summary>
    private void Start() {

        // Init also sets the phase to end, so Play only takes effect when it is called after
        // Start.
        Init();
    }

    /// <summary>
    /// 演算
    /// </summary>
    private void Update() {

        ProcPhase();
    }

    public void Play() {

        //最初の文字
        nowPos = 0;

        // The first child is played on the next Update, not here.
        phase = PHASE_INIT;
    }

    public string GetPhase() {
        return phase;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Init() {

        //座標取得
        for ( int i = 0; i < STRING_COUNT; i++ ) {
            cChild[i].SetPosition( startPos[i], endPos[i] );
        }

        phase = PHASE_END;
    }

    /// <summary>
    /// フェーズ演算
    /// </summary>
    private void ProcPhase() {
        if ( phase == PHASE_INIT ) {
            cChild[nowPos].Play();  
            nowPos++;

            // Going through str_in_init spends one frame resetting waitTime before the next gap is
            // timed.
            phase = PHASE_STR_IN_INIT;
        }
        else if ( phase == PHASE_STR_IN_INIT ) {
            waitTime = 0;
            phase = PHASE_STR_IN;
        }
        else if ( phase == PHASE_STR_IN ) {
            waitTime += Time.deltaTime;

            // Each gap therefore lasts at least 0.05 s plus a frame, so the ten reveals take nine
            // gaps and more than 0.45 s.
            if ( waitTime >= INTERVAL_TIME ) {
                cChild[nowPos].Play();
                nowPos++;

                // Playing child 9 makes nowPos 10, which ends the sequence.
                if ( nowPos < STRING_COUNT ) {
                    phase = PHASE_STR_IN_INIT;
                }
                else {
                    phase = PHASE_END;
                }
            }
        }
    }

}
