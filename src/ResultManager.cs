/*
 * Drives the stage clear result screen as a sequence of states, which Update advances through the
 * StateMachine. Start creates the effect objects, optionally adds an event manager, pushes the
 * result's user status into the main header and builds the machine. From INIT the flow plays the
 * stage clear effect, an optional world open effect and the result window. It then branches
 * through the treasure, event and collection screens and leaves either to the friend detail scene
 * or to ExitProceed. Run handlers poll each effect's phase for "end" and reread the stage result
 * table to choose the next state.
 */
using UnityEngine;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Card;
using Sugoroku.Api.Db.User;
using Sugoroku.Api.Friend;
using Sugoroku.Friend.List;

/// <summary>
/// ステージクリア画面の表示を行うクラス
/// </summary>
public class ResultManager : MonoBehaviour {

    /// <summary>
    /// 状態定義
    /// </summary>
    public enum StateEnum {
        INIT,		    //初期化
        STAGE_CLEAR,    //ステージクリア
        WORLD_OPEN,     //ワールドオープン
        CHARA_LEVELUP,  //レベルアップ表示
        TREASURE,       //獲得報酬受け取り
        EVENT,          //イベント帳を獲得
        COLLECTION_COMP,//コレクションコンプ帳を獲得
        FRIEND,         //フレンド申請
        TRANSIT,        //画面遷移
        MAX,            //最大数
    }

    // Statemachine
    public StateMachine<StateEnum> State = new StateMachine<StateEnum>();

    // 各演出オブジェクト
    private StageClearEffect stageclear;
    private WorldOpenEffect worldopen;
    private ResultWindowEffect resultwindow;
    /// <summary>
    /// This is null unless Start added a ResultEventManager; the EVENT state is only entered when
    /// EventResult is non-null, the same condition that adds it.
    /// </summary>
    private ResultEventManager resultevent;
    /// <summary>
    /// Created fresh each time COLLECTION_COMP is entered.
    /// </summary>
    private CollectionComplete collectionComp;
    /// <summary>
    /// Set only by CreateItemWindow, so it is null until the TREASURE state has been entered.
    /// </summary>
    private ResultItem resultitem;
    
    /// <summary>
    /// 初期化
    /// </summary>
    private void Start() {

        //演出生成
        stageclear = StageClearEffect.createInstance();
        worldopen = WorldOpenEffect.createInstance();
        resultwindow = ResultWindowEffect.createInstance();

        // Both optional blocks below are skipped when the broker, its table or the relevant entry
        // is missing.
        StageResultApiBroker broker = ObjectAccess.getResultBroker();
        // 獲得報酬がない場合は獲得報酬生成しない
        if (broker != null &&
            broker.ResultTable != null &&
            broker.ResultTable.EventResult != null) {
            base.gameObject.AddComponent<ResultEventManager>();
        }

        // GetComponent returns null when the component was not added above, so resultevent stays
        // null for results without an event.
        resultevent = base.gameObject.GetComponent<ResultEventManager>();

        // ユーザーステータスの出力を変えるためのイベント登録
        if (broker != null &&
            broker.ResultTable != null &&
            broker.ResultTable.UserStatus != null) {
            UserApiBroker userApiBroker = GameObject.Find("User Api Broker").GetComponent<UserApiBroker>();
            UserStatusTableEntity entity = new UserStatusTableEntity();
            // entity is a new object filled from the result's status via Copy; Medal is then taken
            // from the user broker's current entity instead.
            entity.Copy(broker.ResultTable.UserStatus);
            // 取り出した結果では書き換えたいパラメータが無かった
            if (userApiBroker != null)
            {
                entity.Medal = userApiBroker.userStatusTableEntity.Medal;
            }

            HeaderConfig header = GameObject.Find("MainHeader").GetComponent<HeaderConfig>();
            // The header therefore shows the result's status values combined with the user
            // broker's medal count.
            header.SetParameter(entity);
        }

        StateMake();

        //結果画面のBGMを流す
        SoundPlayer.playSoundBGM( SoundDefine.BGM.RESULT, true );
    }

    /// <summary>
    /// 毎フレーム更新
    /// </summary>
    private void Update() {

        // 更新
        State.Update();
    }

    /// <summary>
    /// ステートマシンを作成します
    /// </summary>
    private void StateMake() {

        State.AddUpdate( StateEnum.INIT, Init );
        State.Add( StateEnum.STAGE_CLEAR, StageClearEnter, StageClearRun, StageClearExit );
        State.Add( StateEnum.WORLD_OPEN, WorldOpenEnter, WorldOpenRun, WorldOpenExit );
        State.Add( StateEnum.CHARA_LEVELUP, CharaLvupEnter, CharaLvupRun, CharaLvupExit );
        State.Add( StateEnum.TREASURE, TreasureEnter, TreasureRun, TreasureExit );
        State.Add( StateEnum.EVENT, EventEnter, EventRun, EventExit );
        State.Add( StateEnum.COLLECTION_COMP, CollectionCompEnter, CollectionCompRun, CollectionCompExit );
        State.Add( StateEnum.FRIEND, FriendEnter, FriendRun, FriendExit );
        State.Add( StateEnum.TRANSIT, TransitEnter, TransitRun, TransitExit );

        State.SetState( StateEnum.INIT );
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Init() {

        // This runs before the stage clear effect starts; later states read the SaveManager
        // singleton's data.
        SaveManager.Attach<SaveManager>("SaveManager");

        // INIT runs once, and the machine then always starts with the stage clear effect.
        State.SetState( StateEnum.STAGE_CLEAR );
    }

    ///<summary>
    ///Stage Result Enter
    ///</summary>
    private void StageClearEnter() {

        //「はじめて」クリアならtrue
        bool first = ( (GameObject.Find("StageResultApiBroker").GetComponent<StageResultApiBroker>().ResultTable.FirstClear) == 1 ) ? true : false;

        //演出開始
        stageclear.Play( first );
    }
    ///<summary>
    ///Stage Result Run
    ///</summary>
    private void StageClearRun() {

        // Polled every frame; the state only changes once the effect's phase string equals "end".
        if ( stageclear.GetPhase() == "end" ) {

            //World Openがあれば
            if ( (GameObject.Find("StageResultApiBroker").GetComponent<StageResultApiBroker>().ResultTable.WorldOpen) != 0 && !GlobalTutorial.IsTutorial) {
                //World Open Effect
                State.SetState( StateEnum.WORLD_OPEN );
            }
            else {
                //Char LvUp Effect
                State.SetState( StateEnum.CHARA_LEVELUP );
            }
        }
    }
    ///<summary>
    ///Stage Result Exit
    ///</summary>
    private void StageClearExit() {

        // Exit handlers deactivate each finished effect so it is hidden before the next one plays.
        stageclear.gameObject.SetActive( false );
    }

    ///<summary>
    ///World Open Enter
    ///</summary>
    private void WorldOpenEnter() {

        //演出開始
        worldopen.Play();
    }

    ///<summary>
    ///World Open Run
    ///</summary>
    private void WorldOpenRun() {

        if ( worldopen.GetPhase() == "end" ) {

            // After world open the flow always continues to the character level-up window.
            State.SetState( StateEnum.CHARA_LEVELUP );
        }
    }
    ///<summary>
    ///World Open Exit
    ///</summary>
    private void WorldOpenExit() {

        worldopen.gameObject.SetActive( false );
    }

    ///<summary>
    ///Char LvUp Enter
    ///</summary>
    private void CharaLvupEnter() {

        //演出開始
        resultwindow.Play();
    }

    ///<summary>
    ///Char LvUp Run
    ///</summary>
    private void CharaLvupRun() {

        // Treasure is shown when the bonus box value, the character box value or the bonus key is
        // above zero. Otherwise the table decides, in this order: event, collection complete,
        // TRANSIT if the helper is already a friend, and FRIEND. Example: no boxes, no event,
        // SlateComplete 0 and HelperIsFriend 1 go straight to TRANSIT.
        if ( resultwindow.GetPhase() == "end" ) {

            //報酬がある場合
            if ( (SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.GetBoxValue() > 0) ||
                (SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.GetCharaBoxValue() > 0) ||
                (SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.Key > 0) ) {
                State.SetState( StateEnum.TREASURE );
            }
            else {
                StageResultTableEntity ResultTable = GameObject.Find("StageResultApiBroker").GetComponent<StageResultApiBroker>().ResultTable;
                // イベントあり
                if (ResultTable.EventResult != null)
                {
                    State.SetState(StateEnum.EVENT);
                } 
                // コンプ帳あり
                else if (ResultTable.SlateComplete == 1 )
                {
                    State.SetState(StateEnum.COLLECTION_COMP);
                } 
                // フレンド申請済み
                else if (ResultTable.HelperIsFriend == 1)
                {
                	State.SetState(StateEnum.TRANSIT);
                }
                // フレンド申請
                else
                {
                    State.SetState(StateEnum.FRIEND);
                }
            }
        }
    }

    ///<summary>
    ///Char LvUp Exit
    ///</summary>
    private void CharaLvupExit() {

        resultwindow.gameObject.SetActive( false );
    }

    ///<summary>
    ///アイテム獲得、宝代表示
    ///</summary>
    private void TreasureEnter() {
        // 素材画面のヘッダを引っ張る
        GameObject resultHeader = GameObject.Find("Result Header Panel");
        // The header is collapsed to zero height so the tweens below can grow it back to full
        // height over 0.5 s.
        resultHeader.transform.localScale = new Vector3(1f, 0f, 1f);
        GameObject coin = resultHeader.transform.FindChild("Coin Panel").FindChild("Background").gameObject;
        GameObject coinLabel = resultHeader.transform.FindChild("Coin Panel").FindChild("Value").gameObject;

        // 有効化してないと判定が動かない
        UIPanel panel = resultHeader.GetComponent<UIPanel>();
        panel.enabled = true;

        // UIで伸縮するために他のものを見せる
        iTween.ScaleTo(resultHeader, iTween.Hash("y", 1f, "time", 0.5f));
        iTween.ScaleTo(coin, iTween.Hash("y", 1f, "time", 0.5f));
        coinLabel.SetActive(true);

        // This must run before the lines below, which read resultitem's Yes button.
        CreateItemWindow();

        GameObject OkBtn = resultitem.transform.FindChild("WindowChild").FindChild("Yes").gameObject;
        UIButton button = OkBtn.GetComponent<UIButton>();
        // The OK button is enabled explicitly so the window can be dismissed; TreasureRun waits on
        // its push flag.
        button.isEnabled = true;

        ResultReward rsr = resultHeader.transform.FindChild("Coin Panel").GetComponent<ResultReward>();
        // The coin panel shows the bonus medal amount from the save data.
        rsr.SetRewardValue(SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.Medal);
    }

    /// <summary>
    /// アイテム獲得、宝代表示
    /// </summary>
    private void TreasureRun() {

        //ボタンが押されたら
        if (resultitem.GetPushFlg()) {

            //OKウィンドウを表示しない
            resultitem.gameObject.SetActive( false );

            // ユーザ手持ちカードリストの取得
            CardApiBroker broker = GameObject.Find("Card Api Broker").GetComponent<CardApiBroker>();
            var strategy = new Sugoroku.Card.CardUserListStrategy();
            // A card user list request with a fresh strategy is sent once the window is dismissed;
            // its result is not waited on here.
            broker.RequestCardUserList(strategy);

            StageResultTableEntity ResultTable = GameObject.Find("StageResultApiBroker").GetComponent<StageResultApiBroker>().ResultTable;
            // イベントあり
            if (ResultTable.EventResult != null)
            {
                State.SetState(StateEnum.EVENT);
            } 
            // コンプ帳あり
            else if (ResultTable.SlateComplete == 1 )
            {
                State.SetState(StateEnum.COLLECTION_COMP);
            }
            // チュートリアル初期カードまでなら遷移へ
            else if (GlobalTutorial.Progress < 50)
            {
                // Reached when tutorial progress is below 50, whatever the helper's friend state;
                // CharaLvupRun and EventRun have no such check.
                State.SetState(StateEnum.TRANSIT);
            }
            // フレンド申請済み
            else if (ResultTable.HelperIsFriend == 1)
            {
            	State.SetState(StateEnum.TRANSIT);
            }
            // フレンド申請
            else
            {
                State.SetState(StateEnum.FRIEND);
            }
        }
    }
    ///<summary>
    ///Treasure Exit
    ///</summary>
    private void TreasureExit() {
    }

    /// <summary>
    /// 獲得報酬（イベント）
    /// </summary>
    private void EventEnter() {
    }

    /// <summary>
    /// 獲得報酬（イベント）
    /// </summary>
    private void EventRun() {
        // Polled each frame; the next state is chosen only once resultevent.Run reports true.
        if (resultevent.Run()) {
            StageResultTableEntity ResultTable = GameObject.Find("StageResultApiBroker").GetComponent<StageResultApiBroker>().ResultTable;
            // コンプ帳獲得
            if (ResultTable.SlateComplete == 1 )
            {
                // From the event screen the order is collection complete first, then TRANSIT or
                // FRIEND according to the helper's friend state.
                State.SetState(StateEnum.COLLECTION_COMP);
            } 
            // フレンド申請済み
            else if (ResultTable.HelperIsFriend == 1)
            {
            	State.SetState(StateEnum.TRANSIT);
            }
            // フレンド申請
            else
            {
                State.SetState(StateEnum.FRIEND);
            }
        }
    }

    /// <summary>
    /// 獲得報酬（イベント）
    /// </summary>
    private void EventExit() {
    }

    /// <summary>
    /// コレクションコンプ帳表示
    /// </summary>
    private void CollectionCompEnter() {
        // A new effect is created on every entry; its reward type and two values come from the
        // stage result table.
        collectionComp = CollectionComplete.createInstance();

        // 報酬タイプ、値を取得
        int type = GameObject.Find("StageResultApiBroker").GetComponent<StageResultApiBroker>().ResultTable.RewardType;
        int value1 = GameObject.Find("StageResultApiBroker").GetComponent<StageResultApiBroker>().ResultTable.RewardValue1;
        int value2 = GameObject.Find("StageResultApiBroker").GetComponent<StageResultApiBroker>().ResultTable.RewardValue2;
        // The reward info is set before Play so the effect starts with it.
        collectionComp.SetRewardInfo(type, value1, value2);
        collectionComp.Play();
    }
    /// <summary>
    /// コレクションコンプ帳表示
    /// </summary>
    private void CollectionCompRun() {
        if (collectionComp.GetPhase() == "end")
        {
            // フレンド申請済み
            StageResultTableEntity ResultTable = GameObject.Find("StageResultApiBroker").GetComponent<StageResultApiBroker>().ResultTable;
            // This is the same friend branch as in the other states: an existing friend skips the
            // request screen.
            if (ResultTable.HelperIsFriend == 1)
            {
                State.SetState(StateEnum.TRANSIT);
            }
            // フレンド申請
            else
            {
                State.SetState(StateEnum.FRIEND);
            }
        }
    }
    /// <summary>
    /// コレクションコンプ帳表示
    /// </summary>
    private void CollectionCompExit() {
    }
    
    /// <summary>
    /// フレンド画面直行
    /// </summary>
    public void OnDetailClicked() {
        Debug.Log("Clicked --> " + base.gameObject.name);
        HelperStatusTableEntity friend = GameObject.Find("StageResultApiBroker").GetComponent<StageResultApiBroker>().ResultTable.HelperStatus;
        
        Sugoroku.Friend.FriendApplicationContext allContext = GameObject.Find("Friend Application Context").GetComponent<Sugoroku.Friend.FriendApplicationContext>();
        FriendListContext friendContext = allContext.GetComponent<FriendListContext>();

        Sugoroku.Friend.Search.FriendSearchContext friendSearchContext = GameObject.Find("Friend Application Context").GetComponent<Sugoroku.Friend.Search.FriendSearchContext>();
        // The helper's user id, status and leader card are copied into a new FoundFriend on the
        // search context before the friend_detail scene loads.
        friendSearchContext.FoundFriend = new FriendListJSONEntity();
        friendSearchContext.FoundFriend.Friend = new FriendTableEntity();
        friendSearchContext.FoundFriend.Friend.UserId  = (uint)friend.Status.UserId;
        friendSearchContext.FoundFriend.UserStatus = friend.Status;
        friendSearchContext.FoundFriend.UserCard = friend.Leader;

        // This leaves the screen with a fade; FriendRun does nothing further, so this load ends
        // the result flow.
        SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel( "friend_detail", ConstManager.FADE_INOUT_SPD );
    }
    /// <summary>
    /// フレンド申請、リザルトは申請成功するし失敗はしないんで
    /// </summary>
    private void FriendEnter() {
        // Entering FRIEND goes directly to the friend detail view without waiting for input.
        OnDetailClicked();
    }
    /// <summary>
    /// フレンド申請、リザルトは申請成功するし失敗はしないんで
    /// </summary>
    private void FriendRun() {
    }
    /// <summary>
    /// フレンド申請、リザルトは申請成功するし失敗はしないんで
    /// </summary>
    private void FriendExit() {
    }

    ///<summary>
    ///Transit Enter
    ///</summary>
    private void TransitEnter() {
        // Both friend application objects are destroyed, then ExitProceed is loaded with a fade.
        Destroy(GameObject.Find("Friend Application Context"));
        Destroy(GameObject.Find("Friend Application Controller"));
        SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("ExitProceed", ConstManager.FADE_INOUT_SPD);
    }

    ///<summary>
    ///Transit Run
    ///</summary>
    private void TransitRun() {

    }

    ///<summary>
    ///Transit Exit
    ///</summary>
    private void TransitExit() {
    }

    /// <summary>
    /// チャレンジ（00493）
    /// アイテム獲得OKウィンドウ生成関数
    /// </summary>
    private void CreateItemWindow() {

        // Builds the OK window from the Resources prefab under UI Root.
        GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/Result/ResultWindow/ResultItem"));
        obj.transform.parent = GameObject.Find("UI Root").transform;
        // In Unity, setting the parent keeps the world transform, so the local scale is reset to 1
        // afterwards.
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        // Shifts the window 80 units down from the prefab's local position; for example, y 0
        // becomes -80.
        obj.transform.localPosition = new Vector2(obj.transform.localPosition.x, obj.transform.localPosition.y - 80);
        // 名前付けないと判定が変になるので名前を更新
        obj.name = "ResultItemWindow";

        // resultitem is assigned here and read by TreasureEnter and TreasureRun.
        resultitem = obj.GetComponent<ResultItem>();
    }
}
