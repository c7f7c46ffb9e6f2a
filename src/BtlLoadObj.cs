/*
 * Plays a transition effect driven by a StateMachine: background pieces rotate in, a mark fades
 * in, the Map scene is loaded, and then both fade back out before the object goes idle. The fade
 * states change two integer counters step by step until they reach a limit, and each Update turns
 * the counters into rotation, scale and alpha through Util.sin.
 */
using UnityEngine;

/// <summary>
/// バトルシーンに遷移するまでのオブジェクトのStateクラス
/// インタフェースシーンとの同期性を取るために
/// バトルシーンの製作途中はこのStateクラスで遷移させます
/// </summary>
public class BtlLoadObj : MonoBehaviour
{
    public enum StateEnum
    {
        INIT = 0,
        FADEIN_BG,
        FADEIN_MARK,
        TRANSIT,
        FADEOUT_MARK,
        FADEOUT_BG,
        IDLE,
        MAX
    };
    /// <summary>
    /// Runs one handler per frame; StateMake registers the handlers, and Init then sets the first
    /// real state.
    /// </summary>
    private StateMachine<StateEnum> State = new StateMachine<StateEnum>();

    // 終了したかどうか
    public bool IsFinish { get; set; }

    public StateEnum GetState()
    {
        return State.NowState;
    }

    private void Init()
    {
        BgSin = 0;
        MarkSin = 0;

        IsFinish = false;
        State.SetState(StateEnum.FADEIN_BG);
        
        return;
    }

    /// <summary>
    /// The sign of spd decides the direction: a negative step counts down to max and a positive one
    /// counts up, and the value is clamped to the limit. It returns true only on the call that
    /// reaches the limit.
    /// </summary>
    private bool UpdateSinValue(ref int val, int spd, int max)
    {
        val += spd;
        if (spd < 0)
        {
            if (val <= max)
            {
                val = max;
                return true;
            }
        }
        else
        {
            if (val >= max)
            {
                val = max;
                return true;
            }
        }
        return false;

    }

    private void FadeInBG()
    {
        int val = 10;
        int max = 90;
	    // Steps of 10 reach 90 on the 9th frame, which then starts the mark fade-in.
	    if ( UpdateSinValue( ref BgSin, val, max) )
	    {
		    State.SetState( StateEnum.FADEIN_MARK );
	    }
	    return;
    }

    private void FadeInMark()
    {
        int val = 20;
        int max = 90;
	    // Steps of 20 go 20, 40, 60, 80, then 100, which is clamped to 90, so the load starts on
	    // the 5th frame.
	    if ( UpdateSinValue( ref MarkSin, val, max) )
	    {
		    State.SetState( StateEnum.TRANSIT );
	    }
	    return;
    }

    private void TransitEnter()
    {
        // Detaches BtlTransitObject from its parent before loading the Map scene; TransitExit puts
        // it back under FadeManager.
        GameObject trans_obj = GameObject.Find("BtlTransitObject");
        trans_obj.transform.parent = null;
        SceneTransit.LoadLevel("Map");
    }

    private void TransitRun()
    {
		// Leaves TRANSIT on its first run frame, which runs TransitExit and begins the fade-out
		// with the mark.
		State.SetState( StateEnum.FADEOUT_MARK );
        return;
    }

    private void TransitExit()
    {
        GameObject trans_obj = GameObject.Find("BtlTransitObject");
        trans_obj.transform.parent = GameObject.Find("FadeManager").transform;
    }

    private void FadeOutBG()
    {
        int val = -10;
        int min = 0;
	    if ( UpdateSinValue( ref BgSin, val, min) )
	    {
		    State.SetState( StateEnum.IDLE );
	    }
	    return;
    }

    private void FadeOutMark()
    {
        // The fade-out reverses the fade-in order: the mark falls to 0 in steps of 20, then
        // FADEOUT_BG lowers the background in steps of 10 before IDLE.
        int val = -20;
        int min = 0;
	    if ( UpdateSinValue( ref MarkSin, val, min) )
	    {
		    State.SetState( StateEnum.FADEOUT_BG );
	    }
	    return;
    }

    private void Idle()
    {
        return;
    }

    private void StateMake()
    {
        // INIT is registered but runs only once, because Init resets both counters and moves
        // straight to FADEIN_BG.
        State.AddUpdate(StateEnum.INIT, Init);
        State.AddUpdate(StateEnum.FADEIN_BG, FadeInBG);
        State.AddUpdate(StateEnum.FADEIN_MARK, FadeInMark);
        State.Add(StateEnum.TRANSIT, TransitEnter, TransitRun, TransitExit);
        State.AddUpdate(StateEnum.FADEOUT_MARK, FadeOutMark);
        State.AddUpdate(StateEnum.FADEOUT_BG, FadeOutBG);
        State.AddUpdate(StateEnum.IDLE, Idle);

        State.SetState(StateEnum.INIT);
    }

    // Use this for initialization
    void Awake()
    {
        bg00 = GameObject.Find("Bg00");
        bg01 = GameObject.Find("Bg01");
        mark = GameObject.Find("Mark");

        StateMake();
    }

    private int BgSin;
    private int MarkSin;

    private GameObject bg00;
    private GameObject bg01;
    private GameObject mark;
    
    // Update is called once per frame
    void Update()
    {
        // The state step runs before the visuals, so this frame's counter values are shown at
        // once.
        State.Update();

        // Both background pieces get the same z rotation: 270 plus 90 times Util.sin of BgSin.
        float scl = 90.0f * SingletonMonoBehaviour<Util>.Instance.sin(BgSin);
        bg00.transform.localEulerAngles = new Vector3(bg00.transform.localRotation.x, bg00.transform.localRotation.y, 270.0f + scl);
        bg01.transform.localEulerAngles = new Vector3(bg01.transform.localRotation.x, bg01.transform.localRotation.y, 270.0f + scl);

        // The mark's scale is 1 + 0.2 × (1 − s) and its alpha is s, where s is Util.sin(MarkSin),
        // so the scale settles at 1.0 when s reaches 1.
        float ms = (1.0f - SingletonMonoBehaviour<Util>.Instance.sin(MarkSin)) * 0.2f;
        mark.transform.localScale = new Vector3(1.0f + ms, 1.0f + ms, 1.0f);

        float val = SingletonMonoBehaviour<Util>.Instance.sin(MarkSin);
        mark.GetComponent<UI2DSprite>().alpha = val;

	    return;
    }
}
