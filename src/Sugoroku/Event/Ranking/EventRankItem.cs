/*
 * Each EventRankItem is a fixed 550 by 150 placeholder row holding one RankingListEntity. Every
 * frame it tests whether it lies within the scroll view's visible height. Only visible rows borrow
 * an EventRankItemInner from a static pool and fill it with their data. Rows that scroll out of
 * view hand it back, and it is moved under an inactive holder object. The pool lists, the holder,
 * the scroll transform and the scroll height are static and shared by every row.
 * initializeCheckScreenOut and createInners set them up, and deleteInners clears them.
 */
namespace Sugoroku.Event.Ranking {
    using System.Collections.Generic;
    using UnityEngine;
    using Sugoroku.Api.Db.Master;
    
    // ランキング1行分
    public class EventRankItem : MonoBehaviour {
        // UIの大きさ
        private const int ListWidth = 550;
        private const int ListHeight = 150;
        // inner管理用
        private static List<EventRankItemInner> useInners = null;
        private static List<EventRankItemInner> freeInners = null;
        private static Transform tempInnerParent = null;
        // スクロールViewの位置
        private static Transform scrollTrans = null;
        // スクロールViewの縦表示サイズ
        private static float scrollHeight;
        // ランキング数
        private static int count;
    
        // メンバ変数
        private Transform gObjTrans = null;
        private UIWidget cWidget = null;
        private EventRankItemInner cInner = null;
        /// <summary>
        /// State 0 matches neither 1 nor 2, so the first IsActive assignment after Awake,
        /// initialize or clearView always acts, whichever value it is given.
        /// </summary>
        private byte stActive = 0;            // 0:生成時 1:非表示状態 2:表示状態
    
        private static float rootAdjust = 1f;
    
        //-----------------------------
        // static
        //-----------------------------
        // inner生成
        public static void createInners() {
            // Only the holder is made here. Inners are created lazily by getFreeInnerObject when
            // the free list is empty.
            if (tempInnerParent == null) {
                GameObject obj = new GameObject("TempInnerParent");
                tempInnerParent = obj.transform;
                // Because the holder is inactive, any inner parented under it is hidden.
                obj.SetActive(false);
            }
        }
        // inner削除
        public static void deleteInners() {
            if (useInners != null) {
                useInners.Clear();
                useInners = null;
            }
            if (freeInners != null) {
                freeInners.Clear();
                freeInners = null;
            }
            // Destroying the holder also destroys the released inners parented under it, because
            // Unity destroys children with their parent.
            if (tempInnerParent != null) {
                Destroy(tempInnerParent.gameObject);
                tempInnerParent = null;
            }
        }
        // 空きinner取得
        private static EventRankItemInner getFreeInnerObject() {
            if (freeInners == null) {
                freeInners = new List<EventRankItemInner>();
            }
            EventRankItemInner item = null;
            // Reuses the oldest free inner first, and loads a new one from the prefab only when
            // none is free.
            if (freeInners.Count > 0) {
                item = freeInners[0];
                freeInners.RemoveAt(0);
            } else {
                item = EventRankItemInner.createInstance();
            }
            
            // 使用済みinnerに格納
            if (useInners == null) {
                useInners = new List<EventRankItemInner>();
            }
            useInners.Add(item);
            
            return item;
        }
        // 空きinner返却
        private static void releaseInnerObject(EventRankItemInner inner) {
            if (inner == null) {
                return;
            }
            // getFreeInnerObject creates both lists, so they are null only before the first borrow
            // or after deleteInners. In that case the inner is left where it is.
            if (useInners == null || freeInners == null) {
                return;
            }
            // 使用済みと空きを入れ替え
            if (useInners.Contains(inner)) {
                useInners.Remove(inner);
                freeInners.Add(inner);
            }
            // 表示リリース
            if (tempInnerParent != null) {
                inner.changeParent(tempInnerParent);
            }
        }
        //------------------------------
        //  スクロール情報設定関係
        //------------------------------
        // 画面外処理に必要な情報の登録
        public static void initializeCheckScreenOut(UIScrollView scroll) {
            if (scroll == null) {
                return;
            }
            // スクロールビュー位置記憶
            scrollTrans = scroll.gameObject.transform;
            
            // スクロールビューの高さ記憶
            UIPanel panel = scroll.gameObject.GetComponent<UIPanel>();
            // The panel's visible height is the bottom limit in isScreenOut. Rows below
            // -scrollHeight count as off screen.
            scrollHeight = panel.GetViewSize().y;
        }
        // 画面外の場合はtrue
        private static bool isScreenOut(EventRankItem ranklist) {
            if (ranklist == null) {
                // A missing row counts as off screen. A missing root or unset scroll info counts
                // as on screen, so before initializeCheckScreenOut runs, every row stays visible.
                return true;
            }
            GameObject root = ranklist.getRootObject();
            if (root == null) {
                return false;
            }
            if (scrollTrans == null) {
                return false;
            }
            // アイテム位置計算
            float OffsetY = root.transform.localPosition.y + scrollTrans.localPosition.y;
            // 75 is half of ListHeight. Example with scrollHeight 600 and the scroll at 0: a row
            // at -300 spans -375 to -225 and is visible, a row at -900 has its top at -825 and is
            // out, and a row at 100 has its bottom at 25 and is out.
            float Offset = 75.0f;
            // チェック処理
            if (OffsetY - Offset > 0.0f || OffsetY + Offset < -scrollHeight) {
                return true;
            }
            return false;
        }
        // インスタンス生成
        public static EventRankItem createInstance(GameObject parent) {
            GameObject obj = new GameObject("EventRankItem");
            if (obj == null) {
                return null;
            }
            // 親設定
            MyUtils.setRelationShip(parent.transform, obj.transform, true);
            
            return obj.AddComponent<EventRankItem>();
        }
        
        //-----------------------------
        // public
        //-----------------------------
        // メンバ変数アクセス用
        public Sugoroku.Api.Db.Master.RankingListEntity rankData
        {get;private set;}
        
        //-----------------------------
        // private
        //-----------------------------
        private bool IsActive{set{
            // true maps to state 2 (shown) and false maps to state 1 (hidden). Repeating the same
            // state does nothing, so a row already shown is not refilled every frame.
            byte next_state = (value == true) ? (byte)0x02 : (byte)0x01;
            if(stActive == next_state){ return; }
            if(value){
                if(cInner == null){
                    cInner = getFreeInnerObject();
                }
                if(cInner != null){
                    // changeViewData moves the inner under this row's transform and fills it from
                    // rankData.
                    cInner.changeViewData(gObjTrans, rankData);
                }
            } else {
                releaseInnerObject(cInner); cInner = null;
            }
            stActive = next_state;
        }}
        //-----------------------------
        // MonoBehaviour
        //-----------------------------
        void Awake() {
            gObjTrans = this.gameObject.transform;
            cWidget = this.gameObject.GetComponent<UIWidget>();
            if (cWidget == null) {
                cWidget = this.gameObject.AddComponent<UIWidget>();
            }
            cWidget.width = ListWidth;
            cWidget.height = ListHeight;
            
            // アクティブ状態
            stActive = 0x00;
        }
        
        // Update is called once per frame
        void Update() {
            // Visibility is worked out again every frame, so rows pick up and return inners as the
            // list scrolls.
            this.IsActive = !isScreenOut(this);
        }
        void OnDestroy() {
            // 削除時に表示物を返却
            releaseInnerObject(cInner); cInner = null;
        }
        //-----------------------
        // メンバ関数
        //-----------------------
        private bool initialize(Sugoroku.Api.Db.Master.RankingListEntity pData) {
            this.rankData = pData;
            // Resetting to 0 makes the next Update refill the current inner with the new data,
            // even if the row was already shown.
            this.stActive = (byte)0x00;
            return true;
        }
        public void clearView() {
            // 表示物を返却
            releaseInnerObject(cInner); cInner = null;
            // After the inner is returned, state 0 lets the next Update borrow a fresh inner if
            // the row is still on screen.
            this.stActive = (byte)0x00;
        }
        public GameObject getRootObject() {
            return gameObject;
        }
        
        public bool set(Sugoroku.Api.Db.Master.RankingListEntity pData) {
            // initialize always returns true, so this always reports success.
            return this.initialize(pData);
        }
    }
}
