/*
 * Drives the event ranking screen. Awake takes the ranking broker and creates the window. Start
 * requests the player's own rank, own status and the list around the player. Update waits until
 * the three requests report finished, shows the loading animation, then waits for IsListFinish and
 * fills the window with UpdateInfo. OnRankListUpdate, also reached from the window's buttons by
 * SendMessage, sends a new list request and resets the flags, so the same wait runs again.
 */
namespace Sugoroku.Event.Ranking {
    using System.Collections.Generic;
    using Sugoroku.Api.Db.Master;
    using UnityEngine;
    
    public class EventRankingManager : MonoBehaviour {
        EventRankWindow rankWindow = null;
        EventApiBroker eventApi = null;
        EventRankingApiBroker rankingApi = null;
        EventRewardApiBroker rewardApi = null;
        // 接続チェック
        private bool isConnect = false;
        // 初期化チェック
        private bool isInit = false;
        // 表示項目
        private bool isMyRank = false;
        
        // 通信中表示
        [SerializeField]
        private InstNowLoading cNowLoading = null;
        private UIWidget wNowLoading = null;
        private bool isLoading = false;
        
        
        void Awake () {
            // 各クラスの実体化
            eventApi = EventApiBroker.Instance;
            rankingApi = EventApiBroker.Instance.RankingBroker;
            
            // ランキングウィンドウプレハブ生成
            rankWindow = EventRankWindow.createInstance();
            rankWindow.SetParent(gameObject);
            
            FooterConfig.IsEnableTouch = true;
            
            // 通信中アニメーション初期化
            if (cNowLoading != null) {
                wNowLoading = cNowLoading.gameObject.GetComponent<UIWidget>();
                if (wNowLoading != null) {
                    wNowLoading.alpha = 0.0f;
                }
            }
        }
        
        void Start () {
            // ランキング・プレイヤーステータスの通信
            rankingApi.RequestMyRankGet();
            rankingApi.RequestMyStatusGet();
            // プレイヤー自身の順位
            OnRankListUpdate(true);
        }
        
        void Update () {
            // 各種通信終了待ち
            if (isConnect == false) {
                // Until all three flags are true, the method returns here and nothing else runs
                // that frame.
                if (rankingApi.IsMyRankFinish && rankingApi.IsMyStatusFinish && rankingApi.IsListConnectFinish == true) {
                    isConnect = true;
                    // 通信中アニメーション表示
                    if (cNowLoading != null && wNowLoading != null) {
                        wNowLoading.alpha = 1.0f;
                        isLoading = true;
                    }
                }
                return;
            }
            
            // 通信中アニメーション表示
            if (isLoading == true) {
                // Run is called every frame while the list is loading.
                cNowLoading.Run();
            }
            
            // 取得待ち
            if (isInit == false) {
                // リスト更新完了Wait
                if (rankingApi.IsListFinish == true) {
                    isInit = true;
                    // リスト情報 成功
                    UpdateInfo();
                }
            }
        }
        
        // 現在、自身、ランキング表示
        private void UpdateInfo() {
            // 自身のランキング表示設定
            rankWindow.SetMyRank(rankingApi.MyRank);
            
            // イベントポイント表示設定
            if (rankingApi.MyStatus != null) {
                rankWindow.SetPoint(rankingApi.MyStatus.TotalPoint, rankingApi.MyStatus.Point);
            } else {
                rankWindow.SetPoint(0, 0);
            }
            
            // ランキングリスト表示設定
            if (rankingApi.RankingList != null) {
                // The player's own view scrolls to MyRank. The top view asks for rank 1.
                if (isMyRank == true) {
                    rankWindow.SetRankButtonMode(true, false);
                    rankWindow.UpdateRankList(rankingApi.RankingList, rankingApi.MyRank);
                }
                else {
                    rankWindow.SetRankButtonMode(false, false);
                    rankWindow.UpdateRankList(rankingApi.RankingList, 1);
                }
            } else {
                // MyRankでリロード出来なかったら全表示をもう一回リロードする
                if (isMyRank == true) {
                    rankWindow.SetRankButtonMode(false, false);
                    OnRankListUpdate(false);
                    return;
                }
                // A failed top list shows an error and empties the rows, and no retry follows.
                OpenErrorNotice("ランキング情報が取得できませんでした。");
                rankWindow.ClearList();
            }
            // 通信中アニメーションストップ
            if (cNowLoading != null && wNowLoading != null) {
                wNowLoading.alpha = 0.0f;
                isLoading = false;
            }
            // ボタン切り替え
            rankWindow.SetRankButtonMode(isMyRank, true);
        }
        
        // ランキングの変更要求
        public void OnRankListUpdate(bool myRank) {
            this.isMyRank = myRank;
            if (isMyRank == false) {
                rankingApi.RequestListGet(null);
            } else {
                Dictionary<string, string> vars = new Dictionary<string, string>();
                // The own-rank list is told apart only by the "myrank" = "1" request variable. The
                // top list sends no variables.
                vars.Add("myrank", "1");
                rankingApi.RequestListGet(vars);
            }
            // Clearing the three flags makes Update start its wait again from the beginning for
            // the new request.
            isConnect = false;
            isInit = false;
            isLoading = false;
        }
        
        // ErrorNotice(全角10文字×3行まで)
        private void OpenErrorNotice(string message) {
            PopupOkMenu menu = PopupOkMenu.createInstance();
            menu.name = "ErrorNotice";
            menu.transform.parent = GameObject.Find("UI Root").transform;
            menu.transform.localScale = new UnityEngine.Vector3( 1.0f, 1.0f, 1.0f );
            menu.setBodyText(message);
            // Both callback paths point at OnErrorNoticeClose on this object.
            menu.setCallBack("OnErrorNoticeClose", gameObject);
            menu.callBackClose.set( gameObject, "OnErrorNoticeClose" );
            menu.SetPriority(30);
        }
        public void OnErrorNoticeClose() {
            // The popup is found by the name "ErrorNotice" given at creation.
            Destroy(GameObject.Find("ErrorNotice"));
        }
    }
}
