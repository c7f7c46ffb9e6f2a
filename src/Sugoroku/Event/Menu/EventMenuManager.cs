/*
 * Runs the event menu. Awake takes the ranking and reward brokers from the event API singleton and
 * creates the info window. Start then makes four requests in turn: my rank, my status, next reward
 * and the reward list. It waits for each one's finish flag before sending the next. Update does
 * nothing while isConnect is true, then fills the window once through UpdateInfo.
 */
using UnityEngine;
using System.Collections;
using Sugoroku.Api.Db.Master;

namespace Sugoroku.Event.Menu
{
    /// <summary>
    /// EventメニューManager
    /// </summary>
    public class EventMenuManager : MonoBehaviour {

        EventInfoWindow infoWindow = null;        // イベント情報ウィンドウ
        EventApiBroker eventApi = null;           // Event情報取得Api
        EventRankingApiBroker rankingApi = null;  // イベントランキング情報取得Api
        EventRewardApiBroker rewardApi = null;    // イベント報酬情報取得Api

        /// <summary>
        /// Start sets this before its first yield, so Update cannot fill the window before the
        /// requests finish.
        /// </summary>
        bool isConnect = false;
        bool isInit = false;

        void Awake()
        {
            // イベント情報の生成
            eventApi = EventApiBroker.Instance;

            // ランキング情報Apiの生成
            rankingApi = EventApiBroker.Instance.RankingBroker;

            // イベント報酬情報Apiの生成
            rewardApi = EventApiBroker.Instance.RewardBroker;

            // 情報ウィンドウの生成 ( Awakeから作成しないと、Startの実施タイミングの関係上参照できない場合があるため )
            infoWindow = EventInfoWindow.createInstance();
        }

        // Use this for initialization
        IEnumerator Start () {
            isConnect = true;

            // ランキング情報を取得し、ウィンドウに反映する
            rankingApi.RequestMyRankGet();
            while (!rankingApi.IsMyRankFinish)
            {
                yield return null;
            }
            // 自分のステータス情報取得
            rankingApi.RequestMyStatusGet();
            while (!rankingApi.IsMyStatusFinish)
            {
                yield return null;
            }


            // イベント報酬情報を取得し、ウィンドウに反映する
            // 次報酬取得
            rewardApi.RequestNextRewardGet();
            while (!rewardApi.IsNextRewardFinish)
            {
                yield return null;
            }
            // ポイント報酬一覧
            rewardApi.RequestListPointGet();
            while (!rewardApi.IsRewardListFinish)
            {
                yield return null;
            }

            isConnect = false;

        }

        // Update is called once per frame
        void Update ()
        {
            if(this.isConnect)
            {
                return;
            }
            
            if (!this.isInit)
            {
                UpdateInfo();
                this.isInit = true;
            }

        }

        /// <summary>
        /// 情報画面を更新する
        /// </summary>
        private void UpdateInfo()
        {
            // The rank is always shown; points and reward depend on whether a status came back.
            infoWindow.SetMyRank (rankingApi.MyRank);

            if (rankingApi.MyStatus != null)
            {
                infoWindow.SetPoint (rankingApi.MyStatus.TotalPoint, rankingApi.MyStatus.Point);
                if ((rewardApi.NextReward == null) && (rewardApi.PointRewardList != null) && (rewardApi.PointRewardList.Count > 0))
                {
                    Log.i (" Reward PointRewardList Count = " + rewardApi.PointRewardList.Count);
                    /// NextRewardがnullの場合
                    /// 全報酬獲得済みの場合、PointRewardListの最後の要素を設定して、reward受け取り情報をスキップする
                    infoWindow.SetNextReward (rewardApi.PointRewardList [rewardApi.PointRewardList.Count - 1], rankingApi.MyStatus.TotalPoint, true);
                }
                else
                {
                    // In this case the reward is greyed only if it is null.
                    infoWindow.SetNextReward (rewardApi.NextReward, rankingApi.MyStatus.TotalPoint, false);
                }
            }
            else
            {
                // Without a status, points show as 0 and the reward is greyed.
                infoWindow.SetPoint (0, 0);
                infoWindow.SetNextReward (rewardApi.NextReward , 0, true);
            }
        }
    }
}
