/*
 * The ranking window. Awake finds its labels, the grid, the scroll view and the two buttons.
 * UpdateRankList rebuilds the rows as EventRankItem objects placed 150 units apart. It records the
 * index of the requested rank, and the next Update scrolls to that index. Start registers the
 * scroll view for the rows' visibility checks, and OnDestroy clears the shared inner pool. The two
 * buttons send OnRankListUpdate to the object given to SetParent and lock themselves until that
 * object enables them again.
 */
namespace Sugoroku.Event.Ranking {
    using UnityEngine;
    using System.Collections.Generic;
    using Sugoroku.Api.Db.Master;

    public class EventRankWindow : MonoBehaviour {
        private GameObject goParent = null;

        private GameObject goTop = null;
        private GameObject goMyRank = null;
        private GameObject goGrid = null;
        private UIButton cTopBtn = null;
        private UIButton cMyRankBtn = null;
        
        private UILabel cMyRank = null;
        private UILabel cPointTotal = null;
        private UILabel cPointNow = null;
        
        private UIScrollView scrollView = null;
        private int dataLength;
        private int updateIndex = -1;
        
        
        void Awake () {
            cMyRank = gameObject.transform.Find("RankInfo/Value").GetComponent<UILabel>();
            cPointTotal = gameObject.transform.Find("PointInfo/Total/Value").GetComponent<UILabel>();
            cPointNow = gameObject.transform.Find("PointInfo/Take/Value").GetComponent<UILabel>();
            
            goGrid = gameObject.transform.Find("RankingScrollView/Scroll View/Grid").gameObject;
            
            // スクロール位置設定
            scrollView = goGrid.GetComponentInParent<UIScrollView>();
            ScrollViewDrag drag = goGrid.GetComponent<ScrollViewDrag>();
            UIPanel panel = scrollView.gameObject.GetComponent<UIPanel>();
            drag.setArea(panel.baseClipRegion);
            // panel.height * 0.5 is the top edge relative to the panel centre, so the first row
            // sits 65 units below it. For example, a height of 700 gives y 285.
            goGrid.transform.localPosition = new Vector3(0.0f, (panel.height * 0.5f) - 65.0f, 0.0f);
            
            // ボタン情報の取得
            goTop = gameObject.transform.Find("MenuButton/GoTop").gameObject;
            cTopBtn = goTop.GetComponent<UIButton>();
            goMyRank = gameObject.transform.Find("MenuButton/GoMyRank").gameObject;
            cMyRankBtn = goMyRank.GetComponent<UIButton>();
            
            //ボタンの初期化
            SetRankButtonMode(true, false);
        }
        
        void Start () {
            updateIndex = -1;
            // Until this runs, isScreenOut treats every row as visible.
            EventRankItem.initializeCheckScreenOut(scrollView);
        }
        
        void Update () {
            // -1 means no scroll is pending. A scroll requested by UpdateRankList is applied here
            // on a later frame, after the Destroy calls from ClearList have taken effect.
            if (updateIndex >= 0) {
                SetScrollIndex(updateIndex, dataLength);
                updateIndex = -1;
            }
        }
        
        void OnDestroy() {
            EventRankItem.deleteInners();
        }
        
        public static EventRankWindow createInstance () {
            GameObject obj = MyUtils.loadResourcePrefab( "Event/Ranking/EventRankWindow", "Prefab" );
            if( obj == null ){ return null; }
            // The window is parented under the object named "UI Root", and its scale is reset to 1
            // after reparenting.
            obj.transform.parent = GameObject.Find("UI Root").transform;
            obj.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
            
            return obj.GetComponent<EventRankWindow>();
        }
        
        public void SetParent(GameObject parent) {
            goParent = parent;
        }
        
        // プレイヤー自身のランキング情報の設定
        public void SetMyRank(int rank) {
            cMyRank.text = rank.ToString("#,0");
        }
        
        // イベントポイント情報の設定
        public void SetPoint(long total, long now) {
            cPointTotal.text = total.ToString("#,0");
            cPointNow.text = now.ToString("#,0");
        }
        // ランキングを設定する
        public void UpdateRankList(List<RankingListEntity> rankList, int viewRank) {
            // ランキング表示のクリア
            ClearList();
            // 表示物の準備
            EventRankItem.createInners();
            
            float posy = 0;
            int pageIndex = 0;
            int loopCnt = rankList.Count;
            for (int i = 0; i < loopCnt; i++) {
                EventRankItem rankItem = EventRankItem.createInstance(goGrid);
                // Row i sits at y = -150 * i, for example 0, -150 and -300 for the first three
                // rows.
                rankItem.gameObject.transform.localPosition = new Vector3(0, posy, 0.0f);
                
                // 表示したいランクを探す
                if (rankList[i].EventUser != null && rankList[i].EventUser.Rank == viewRank) {
                    pageIndex = i;
                }
                // データの設定
                rankItem.set(rankList[i]);
                posy -= 150;
            }
            // 表示可能な位置にスクロールさせる
            this.updateIndex = pageIndex;
            this.dataLength = rankList.Count;
        }
        // ランキングを消す
        public void ClearList() {
            foreach (Transform n in goGrid.transform) {
                // Destroy is deferred to the end of the frame, so removing children while looping
                // over them does not disturb the loop.
                Destroy(n.gameObject);
            }
        }
        
        // 指定数で最下位に達する（領域内で位置指定）
        private void SetScrollIndex(int index, int dataLength) {
            if (scrollView == null) {
                return;
            }
            // 定義
            const  float itemHeight = 150.0f;
            // 上3つは表示し続けているので下から何個を表示領域にするか
            const int adj = 3;
            float yPower;
            
            // Example: 23 rows give count 20. Index 5 gives a drag of 0.25, and an index of 20 or
            // more gives 1. With 4 rows or fewer, count is at most 1 and the drag stays 0.
            int count = dataLength - adj;
                        
            yPower = 0.0f;
            if (count > 1) {
                if (index >= count) {
                    yPower = 1.0f;
                }
                else {
                    yPower = (float)index / (float)count;
                }
            }
            
            // スクロール位置
            scrollView.ResetPosition();
            scrollView.SetDragAmount(0.0f, yPower, false);
        }
        
        //-------------------------------------
        // ボタン関連
        //-------------------------------------
        // ランキングの上位ボタン等切り替え
        public void SetRankButtonMode(bool isMyRank, bool isActive) {
            // Top表示切り替え
            if (goTop != null) {
                goTop.SetActive(isMyRank);
            }
            // MyRank表示切り替え
            if (goMyRank != null) {
                goMyRank.SetActive(!isMyRank);
            }
            if (cTopBtn != null) {
                cTopBtn.isEnabled = isActive;
            }
            if (cMyRankBtn != null) {
                cMyRankBtn.isEnabled = isActive;
            }
        }
        
        public void OnGoTopButtonClicked() {
            // goParent must have been set through SetParent. false asks for the list from the top.
            goParent.SendMessage("OnRankListUpdate", false);
            // Top表示を非表示にして（不可）MyRankで表示状態にする（可能）
            SetRankButtonMode(false, false);
        }
        
        public void OnGoMyRankButtonClicked() {
            goParent.SendMessage("OnRankListUpdate", true);
            // MyRank表示を非表示にして（不可）Topで表示状態にする（可能）
            SetRankButtonMode(true, false);
        }
    }
}
