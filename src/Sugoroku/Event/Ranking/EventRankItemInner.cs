/*
 * The visual for one ranking row, taken from a prefab and reused by EventRankItem through its
 * pool. Awake finds child parts in four groups: character, rank, player and points. changeViewData
 * moves the object under a row and fills each group from the parts of a RankingListEntity that are
 * present. SetRankInfo also switches the character background and frame, so that the top ranks get
 * their own sprites.
 */
namespace Sugoroku.Event.Ranking {
    using UnityEngine;
    using Sugoroku.Api.Db.Master;
    
    // ランキング表示最小単位
    public class EventRankItemInner : MonoBehaviour {
        // Item情報
        private GameObject goCharaInfo = null;
        private ItemIcon cIcon = null;
        private UILabel cCharaLevel = null;
        private UISprite cCharaBg = null;
        private UISprite cCharaFrame = null;
        // Rank情報
        private GameObject goRankInfo = null;
        private GameObject goRankUnit = null;
        private UISprite cRankTop = null;
        private UILabel cRank = null;
        private UILabel cPoint = null;
        // Player情報
        private GameObject goPlayerInfo = null;
        private UILabel cPlayerName = null;
        private UILabel cPlayerLevel = null;
        // ポイント情報
        private GameObject goPointInfo = null;
        
        
        //-----------------------
        // public
        //-----------------------
        
        // create
        public static EventRankItemInner createInstance () {
            // Returns null when the resource load gives nothing. Otherwise it returns this
            // component from the loaded object.
            GameObject go = MyUtils.loadResourcePrefab( "Event/Ranking/EventRankItemInner", "Prefab" );
            if( go == null ){ return null; }
            return go.GetComponent<EventRankItemInner>();
        }
        //-----------------------
        // private
        //-----------------------
        void Awake () {
            Transform tranform = null;
            // Item情報
            tranform = this.gameObject.transform.Find("CharaInfo");
            if (tranform != null) {
                goCharaInfo = tranform.gameObject;
                cIcon = goCharaInfo.transform.Find("Icon").GetComponent<ItemIcon>();
                cCharaLevel = goCharaInfo.transform.Find("Level").GetComponent<UILabel>();
                cCharaBg = goCharaInfo.transform.Find("Background").GetComponent<UISprite>();
                cCharaFrame = goCharaInfo.transform.Find("Frame").GetComponent<UISprite>();
            }
            // Rank情報
            tranform = this.gameObject.transform.Find("RankInfo");
            if (tranform != null) {
                goRankInfo = tranform.gameObject;
                goRankUnit = goRankInfo.transform.Find("Unit").gameObject;      // 頭に付く"No."
                cRankTop = goRankInfo.transform.Find("ValueTop").GetComponent<UISprite>();
                cRank = goRankInfo.transform.Find("Value").GetComponent<UILabel>();
            }
            // Player情報
            tranform = this.gameObject.transform.Find("PlayerInfo");
            if (tranform != null) {
                goPlayerInfo = tranform.gameObject;
                cPlayerName = goPlayerInfo.transform.Find("Name").GetComponent<UILabel>();
                cPlayerLevel = goPlayerInfo.transform.Find("Level").GetComponent<UILabel>();
            }
            // ポイント情報
            tranform = this.gameObject.transform.Find("PointInfo");
            if (tranform != null) {
                goPointInfo = tranform.gameObject;
                cPoint = goPointInfo.transform.Find("Value").GetComponent<UILabel>();
            }
            return;
        }
        // 親変更
        public void changeParent(Transform parent) {
            if (parent != null) {
                MyUtils.setRelationShip(parent, this.gameObject.transform, true);
            }
        }
        // ゲーム情報の更新用
        public void changeViewData(Transform parent, RankingListEntity pData) {
            // The object is moved first, so it is under the row before the parts are filled.
            changeParent(parent);
            if (pData != null) {
                if (pData.UserCard != null) {
                    // Without an EventUser the rank argument is 0. SetCharaInfo does not read
                    // rank.
                    this.SetCharaInfo(pData.UserCard.CardId, pData.UserCard.Level, pData.EventUser != null ? pData.EventUser.Rank : 0);
                }
                if (pData.EventUser != null) {
                    this.SetRankInfo(pData.EventUser.Rank, pData.EventUser.Point);
                }
                if (pData.UserStatus != null) {
                    this.SetPlayerInfo(pData.UserStatus.Name, pData.UserStatus.Rank);
                }
            }
        }
        
        // キャラ情報
        public void SetCharaInfo(int id, uint level, int rank) {
            cIcon.changeIcon(ItemIcon.Category.Card, id);
            // For example, level 25 shows as "Lv.25".
            cCharaLevel.text = "Lv." + level.ToString();
        }
        
        // ランク情報
        public void SetRankInfo(int rank, long point) {
            // 表示チェックは全部falseで初期化
            goRankUnit.SetActive(false);
            cRankTop.gameObject.SetActive(false);
            cRank.gameObject.SetActive(false);
            cCharaBg.gameObject.SetActive(false);
            cCharaFrame.gameObject.SetActive(false);
            
            // Any rank of 3 or less takes this branch, including 0 or negatives. Rank 2, for
            // example, uses the sprites "rank_no2", "rank_no2d" and "rank_no2c".
            if (rank <= 3) {
                cRankTop.gameObject.SetActive(true);
                cCharaBg.gameObject.SetActive(true);
                cCharaFrame.gameObject.SetActive(true);
                cRankTop.spriteName = "rank_no" + rank.ToString();
                cCharaBg.spriteName = "rank_no" + rank.ToString() + "d";
                cCharaFrame.spriteName = "rank_no" + rank.ToString() + "c";
            }
            else {
                goRankUnit.SetActive(true);
                cRank.gameObject.SetActive(true);
            }

            // The text is set even when the label is hidden. "#,0" adds group separators, so
            // 1234567 shows as 1,234,567 in a culture that uses commas.
            cRank.text = rank.ToString("#,0");
            cPoint.text = point.ToString("#,0");
        }
        
        // ゲーム情報　プレイヤー情報
        public void SetPlayerInfo(string name, int level) {
            // The player level reuses the "Lv." prefix used for the character level.
            cPlayerName.text = name;
            cPlayerLevel.text = "Lv." + level.ToString();
        }
    }
}
