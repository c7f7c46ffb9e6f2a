/*
 * Drives the event-point part of the stage result. It reads the points gained, the point totals
 * from before the stage, and the reward list. A state machine then opens an event window, plays
 * the point panel and the next-bonus panel, and counts the gained points up while stepping through
 * reward thresholds. Finally it waits for the window's button. Run is called every frame; it
 * updates the state machine and returns IsFinish. IsFinish becomes true once the button is
 * pressed, or at once when there is no reward list, in which case the state machine is never
 * built.
 */
using UnityEngine;
using System.Linq;

using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;


/*  この処理を行っているクラス
 *  EventBoard.cs
 */
public class ResultEventManager : MonoBehaviour
{
    // 状態.
    public enum StateEnum
    {
        INIT = 0, // 初期化.
        GET_BONUS_VAL, //初期表示
        NEXT_BONUS, //次に貰えるプレゼント
        ADD_POINT, //数値がカウントアップする
        BONUS_EFFECT, //ボーナスが貰える場合
        TRANSIT, //OKボタンが押された時
        FINISH_WAIT, // 終了待ち
        /// <summary>
        /// MAX has no registered handlers.
        /// </summary>
        MAX,
    }

    //イベント終了
    private bool IsFinish;
    //初期表示
    private ResultEventGetBonusVal GetVal; //表示系
    //次表示
    private ResultEventNextBonus NextBonus; //表示系
    /// <summary>
    /// The window is created in Init and located by its name.
    /// </summary>
    private ResultEventWindow EventWindow; //ウィンドウ・終了系

    //リザルト情報
    private StageResultTableEntity StageResult;

    //イベント報酬情報
    private EventRewardApiBroker EventReward;

    //今回獲得のポイント
    private int GetPoint;
    //現在までに獲得したポイント・1→0へカウントダウンするために必要
    private int NowGetPoint;

    //目標値
    private int TargetPoint = 8000;
    //開始地点のポイント＝ホワイトポイント
    private int NowPoint = 2000;
    //開始地点のポイント＝累積ポイント
    private int TotalPoint = 4000;
    //現在の次の報酬
    private int MaxPoint = 6000;
    //ポイント計算
    private float PointMagni = 1.0f;
    //報酬の数
    private int PointRewardRank = -1;

    //ステートマシーンクラス
    public StateMachine<ResultEventManager.StateEnum> State = new StateMachine<ResultEventManager.StateEnum>();

    //全ての値を設定する
    private void SetAllValue()
    {
        //初期化時に、値を流し込む
        int AddPoint = TargetPoint - NowGetPoint;
        // Shows TargetPoint as the points gained. The held and total rows show their earlier
        // values plus the points counted so far, and their "(+n)" labels show what is still left
        // to count; with a target of 500 and 100 counted, that is "(+400)".
        GetVal.SetVal(AddPoint, TargetPoint, NowPoint + NowGetPoint, TotalPoint + NowGetPoint, PointMagni);
        // The count shown is the remaining gap to the next reward; the panel clamps negative
        // values to 0.
        NextBonus.SetVal(MaxPoint - GetPoint);

        //Bar計算
        float scale = 1.0f;
        // A MaxPoint of 0 means no reward is left to reach, so the bar is full.
        if (MaxPoint > 0)
        {
            // For example, 150 counted toward a 600-point gap gives 0.25.
            scale = (float)GetPoint / (float)MaxPoint;
        }

        NextBonus.SetBar(scale);
    }

    //ステートマシンの登録
    private void StateMake()
    {
        //初期化
        State.AddUpdate(ResultEventManager.StateEnum.INIT, Init);

        //ポイントの数
        State.Add(ResultEventManager.StateEnum.GET_BONUS_VAL, GetBonusValEnter, GetBonusValRun, GetBonusValExit);

        //次のボーナスは何か
        State.Add(ResultEventManager.StateEnum.NEXT_BONUS, NextBonusEnter, NextBonusRun, NextBonusExit);

        //数値がカウントアップする
        State.Add(ResultEventManager.StateEnum.ADD_POINT, AddPointEnter, AddPointRun, AddPointExit);

        //報酬演出を行う
        State.Add(ResultEventManager.StateEnum.BONUS_EFFECT, BonusEffectEnter, BonusEffectRun, BonusEffectExit);

        //遷移操作に入る
        State.Add(ResultEventManager.StateEnum.TRANSIT, TransitEnter, TransitRun, TransitExit);

        //終了するための処理
        State.AddUpdate(ResultEventManager.StateEnum.FINISH_WAIT, FinishWait);

        //初期状態へ
        State.SetState(ResultEventManager.StateEnum.INIT);
    }


    //ボーナスがとれる場合の次ボーナスのアイコン・説明文を設定
    private void SetNextBonus()
    {
        //アイコンのポインタを取得
		ItemIcon item = GameObject.Find("ItemIcon").GetComponent<ItemIcon>();

        //現在の報酬から取得が可能なプレゼントを表示
        PointRewardEntity nowRward = null;
        // A rank of -1 means no threshold lies ahead, so the last reward in the list is shown;
        // otherwise the reward at that rank is shown.
        if( PointRewardRank<0)
        {
            if(EventReward.PointRewardList.Count >0)
            {
                nowRward = EventReward.PointRewardList[EventReward.PointRewardList.Count - 1];
            }

        }else
        {
            nowRward = EventReward.PointRewardList[PointRewardRank];
        }

        //報酬を取得できてなければreturn
        if (nowRward == null)
        {
            return;
        }

        //アイコンの設定
        ItemIcon.Category cate = PresentData.convertCategoly( (PresentTableEntity.PresentType)nowRward.Type );
        item.changeIcon( cate, nowRward.Value1);


        //説明文
        GameObject.Find("BonusName").GetComponent<UILabel>().text = ItemIcon.getIconViewName(cate, nowRward.Value1);
        string add="";


        // Uses the same unit table as PresentData.getItemMessage.
        switch((ItemIcon.Category)nowRward.Type)
        {
        		case ItemIcon.Category.Stone:
        		case ItemIcon.Category.Soul:
            			add = "個";
            			break;

        		case ItemIcon.Category.Medal:
        		case ItemIcon.Category.Ticket:
        		case ItemIcon.Category.TicketFrame:
        		case ItemIcon.Category.Card:
            			add = "枚";
            			break;

        		case ItemIcon.Category.FrientPt:
        		case ItemIcon.Category.EventPt:
            			add = "Pt";
            			break;

        default:
            {
                add = string.Empty;
            }
            break;
        }

        GameObject.Find("BonusName").transform.FindChild("Unit").GetComponent<UILabel>().text = add;

        // For cards Value1 selects the icon, so the amount is shown as 1.
        if( cate==ItemIcon.Category.Card)
        {
            GameObject.Find("BonusName").transform.FindChild("Val").GetComponent<UILabel>().text = "1";

        }else
        {

            GameObject.Find("BonusName").transform.FindChild("Val").GetComponent<UILabel>().text = nowRward.Value1.ToString();
        }
    }


    private void Start()
    {

        // Requires a scene object named "StageResultApiBroker".
        StageResult = GameObject.Find("StageResultApiBroker").GetComponent<StageResultApiBroker>().ResultTable;
        EventReward = EventApiBroker.Instance.RewardBroker;
        // With no reward list the manager reports finished and skips the set-up below.
        if (EventReward.PointRewardList==null) {
            IsFinish = true;
            return;
        }

        //値の再設定
        TargetPoint = StageResult.EventResult.AddPointResult;		//ポイント計算時使用するポイント
        GetPoint = 0;			//獲得したポイント
        NowGetPoint = 0;		//今回獲得したポイント
        NowPoint = StageResult.EventResult.UserInfoBefore.Point;			//現在のポイント
        TotalPoint = StageResult.EventResult.UserInfoBefore.TotalPoint;  //トータルのポイント
        PointMagni = StageResult.EventResult.Magnification;		//ポイント倍率

        // Finds the first reward whose threshold exceeds the previous total; with thresholds 1000,
        // 3000, and 6000 and a total of 2500, the rank is 1 and MaxPoint is 500.
        PointRewardRank = -1;
        for (int i = 0; i < EventReward.PointRewardList.Count; i++)
        {
            if(EventReward.PointRewardList[i].Point >TotalPoint )
            {
                PointRewardRank = i;
                break;
            }
        }

        //次を貰える値を代入しておく
        MaxPoint = 0;
        if (PointRewardRank >= 0)
        {
            MaxPoint = EventReward.PointRewardList[PointRewardRank].Point - TotalPoint;	//次の報酬
        }


        //ステートマシンの作成
        StateMake();
    }

    void Init()
    {
        // Instantiates the window prefab under "UI Root" and renames it so the Find on the next
        // line locates it.
        GameObject InitObject = (GameObject)Instantiate(Resources.Load("Prefab/Result/Event/EventWindow"));
        InitObject.transform.parent = GameObject.Find("UI Root").transform;	// UIRootの子に設定.
        InitObject.transform.localScale = new Vector3(1, 1, 1);	// 大きさ.
        InitObject.name = "EventWindow";

        EventWindow = GameObject.Find("EventWindow").GetComponent<ResultEventWindow>();

        // Both panels are looked up scene-wide by name after the window is created.
        GetVal = GameObject.Find("GetPoint").GetComponent<ResultEventGetBonusVal>();					//ポイント表示
        NextBonus = GameObject.Find("NextBonus").GetComponent<ResultEventNextBonus>();					//次の報酬表示

        // With nothing counted yet, the labels show the starting values before the panels animate.
        SetAllValue();
        SetNextBonus();

        //次の状態へ
        State.SetState(ResultEventManager.StateEnum.GET_BONUS_VAL);
    }


    void GetBonusValEnter()
    {

    }

    void GetBonusValRun()
    {
        //動作終了
        if (GetVal.Run())
        {
            //状態へ
            State.SetState(ResultEventManager.StateEnum.NEXT_BONUS);
        }

    }

    void GetBonusValExit()
    {

    }

    void NextBonusEnter()
    {

    }

    void NextBonusRun()
    {
        //動作終了
        if (NextBonus.Run())
        {
            //状態へ
            State.SetState(ResultEventManager.StateEnum.ADD_POINT);
        }

    }

    void NextBonusExit()
    {

    }

    //ポイントのカウントアップ
    void AddPointEnter()
    {

    }
    /// <summary>
    /// Each step adds 20% of what is left, with a minimum of 1; a remainder of 500 gives 100, then
    /// 80, then 64, and a remainder of 4 gives 0.8, which becomes 1.
    /// </summary>
    void AddPointRun()
    {
        //数値が増える
        float count = (TargetPoint - NowGetPoint) * 0.2f;
        if (count <= 1.0f)
        {
            count = 1.0f;
        }
        NowGetPoint += (int)count;
        GetPoint += (int)count;

        // Reaching the target exactly does not end counting. On the next frame the step of 1
        // overshoots, the value is clamped, and that 1 is taken back from GetPoint. With a target
        // of 0, the first call ends at once.
        if (NowGetPoint > TargetPoint)
        {
            NowGetPoint = TargetPoint;
            GetPoint -= (int)count;
            SetAllValue();

            //次の状態へ
            EventWindow.SetButtonEnable(true);
            State.SetState(ResultEventManager.StateEnum.TRANSIT);
            return;
        }

        //報酬を送るか
        if ( (GetPoint >= MaxPoint && PointRewardRank !=-1) )
        {
            GetPoint -= MaxPoint;
            if( (++PointRewardRank) >= EventReward.PointRewardList.Count)
            {
                //報酬を全て渡したのでそのままで
                PointRewardRank = -1;
                MaxPoint = 0;
            }else
            {
                //報酬のポイントを変更する
                MaxPoint = EventReward.PointRewardList[PointRewardRank].Point - EventReward.PointRewardList[PointRewardRank-1].Point;

                SetNextBonus();
            }

            SetAllValue();

            // Only one threshold is handled per frame; a step that crosses two keeps its excess
            // and triggers the second one on a later ADD_POINT frame.
            State.SetState(ResultEventManager.StateEnum.BONUS_EFFECT);
            return;
        }

        SetAllValue();
    }

    void AddPointExit()
    {

    }

    //報酬演出
    void BonusEffectEnter()
    {

    }

    void BonusEffectRun()
    {
        // BONUS_EFFECT lasts a single frame before counting resumes.
        State.SetState(ResultEventManager.StateEnum.ADD_POINT);
    }
    void BonusEffectExit()
    {

    }


    //遷移
    void TransitEnter()
    {

    }

    void TransitRun()
    {
        // Polls the flag that PushBtn sets on the window.
        if (EventWindow.GetPushFlg())
        {
            // Calls WaitFinish and disables the button; IsFinish then makes Run report completion
            // on this same call.
            EventWindow.WaitFinish();
            EventWindow.SetButtonEnable(false);
            IsFinish = true;
            State.SetState(ResultEventManager.StateEnum.FINISH_WAIT);
        }
    }
    void TransitExit()
    {

    }

    //終了待機
    void FinishWait()
    {

    }



    // メイン進行処理.
    public bool Run()
    {
        // The state machine is built only when Start found a reward list.
        State.Update();

        return IsFinish;
    }
}
