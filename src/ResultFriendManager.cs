/*
 * Runs a minimal state machine for the result screen's friend step, whose run handlers advance
 * straight through open, wait and close to transit. Start registers the handlers. The owner then
 * calls Run repeatedly, which updates the machine and reports whether the transit state has been
 * entered.
 */
using UnityEngine;
using Sugoroku.Api.Card;

/// <summary>
/// ステージクリア画面のフレンド画面
/// </summary>
public class ResultFriendManager : MonoBehaviour {

    /// <summary>
    /// 状態定義
    /// </summary>
    public enum StateEnum {
        INIT,           //初期化
        WINDOW_OPEN,    //ウィンドウオープン 演出等
        WAIT,           //待ち
        WINDOW_CLOSE,   //ウィンドウクローズ 演出等
        TRANSIT,        //画面遷移
        MAX,            //最大数
    }

    // Statemachine
    public StateMachine<StateEnum> State = new StateMachine<StateEnum>();

    /// <summary>
    /// フィニッシュフラグ
    /// </summary>
    private bool IsFinish;

    /// <summary>
    /// ステートマシン初期化
    /// </summary>
    private void StateMake() {

        State.AddUpdate( StateEnum.INIT, Init );
        State.Add( StateEnum.WINDOW_OPEN, WindowOpenEnter, WindowOpenRun, WindowOpenExit );
        State.Add( StateEnum.WAIT, WaitEnter, WaitRun, WaitExit );
        State.Add( StateEnum.WINDOW_CLOSE, WindowCloseEnter, WindowCloseRun, WindowCloseExit );
        State.Add( StateEnum.TRANSIT, TransitEnter, TransitRun, TransitExit );

        // The machine begins at INIT, whose update handler only moves on to WINDOW_OPEN.
        State.SetState( StateEnum.INIT );
    }

    // 初期化
    private void Init() {
        State.SetState( StateEnum.WINDOW_OPEN );
    }

    private void WindowOpenEnter() {
    }
    private void WindowOpenRun() {
        State.SetState( StateEnum.WAIT );
    }
    private void WindowOpenExit() {
    }

    private void WaitEnter() {
    }
    private void WaitRun() {
        State.SetState( StateEnum.WINDOW_CLOSE );
    }
    private void WaitExit() {
    }

    private void WindowCloseEnter() {
    }
    private void WindowCloseRun() {
        State.SetState( StateEnum.TRANSIT );
    }
    private void WindowCloseExit() {
    }

    private void TransitEnter() {
        // This is the only place the finish flag is set, so Run returns true once TRANSIT has been
        // entered; nothing clears it again.
        IsFinish = true;
    }
    private void TransitRun() {
    }
    private void TransitExit() {
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Start() {
        StateMake();
    }

    /// <summary>
    /// 外部からの実行開始
    /// </summary>
    /// <returns>終了したらtrue</returns>
    public bool Run() {
        // The states exist only after Start has called StateMake.
        State.Update();
        return IsFinish;
    }
}
