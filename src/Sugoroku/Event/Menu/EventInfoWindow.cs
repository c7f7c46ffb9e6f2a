/*
 * Builds the point-event info window from a prefab and fills it with rank, points and the next
 * reward. Awake caches the labels and starts downloading the banner. It disables ranking when no
 * point event is active or the event has no ranking. Each menu button disables all buttons, the
 * back button and footer touch before leaving the scene. The stage button shows an error popup
 * when no event world is found.
 */
using UnityEngine;
using System.Collections;
using Sugoroku.Api.Db.Master;

namespace Sugoroku.Event.Menu
{
    /// <summary>
    /// イベント情報ウィンドウ
    /// </summary>
    public class EventInfoWindow : MonoBehaviour {
        /// <summary>
        /// Banner sprite filled by LoadBanner.
        /// </summary>
        UI2DSprite cBanner;
        UILabel cMyRank;
        UILabel cPointTotal;
        UILabel cPointNow;
        ItemIcon cRewardIcon;
        UILabel cRewardName;
        UILabel cRewardNextPoint;

        /// <summary>
        /// Every button under the window, ranking included, collected so they can be toggled
        /// together.
        /// </summary>
        UIButton[] cButtons;
        UIButton buttonRanking;

        EventBaseEntity playEventData = null;

        void Awake()
        {
            // Data for the active point event; it is null when no point event is active.
            playEventData = EventBaseEntity.getEventData (AppEventDefine.Category.Point, true);

            cMyRank = gameObject.transform.Find ("RankInfo/Value").GetComponent<UILabel> ();
            cPointTotal = gameObject.transform.Find ("PointInfo/Total/Value").GetComponent<UILabel> ();
            cPointNow = gameObject.transform.Find ("PointInfo/Take/Value").GetComponent<UILabel> ();
            cRewardIcon = gameObject.transform.Find ("RewardInfo/Icon").GetComponent<ItemIcon> ();
            cRewardName = gameObject.transform.Find ("RewardInfo/Next/Value").GetComponent<UILabel> ();
            cRewardNextPoint = gameObject.transform.Find ("RewardInfo/Rest/Value").GetComponent<UILabel> ();
            cBanner = gameObject.transform.FindChild ("Banner").GetComponent<UI2DSprite> ();
            // The coroutine is started by name so OnDestroy can stop it by the same name.
            StartCoroutine ("LoadBanner");

            cButtons = gameObject.transform.GetComponentsInChildren<UIButton> ();
            buttonRanking = gameObject.transform.Find ("MenuButton/Ranking").GetComponent<UIButton> ();
            // Without an active point event or ranking, the ranking button is disabled and the
            // rank block hidden.
            if (playEventData == null || playEventData.flagRanking == 0)
            {
                buttonRanking.isEnabled = false;
                gameObject.transform.Find ("RankInfo").gameObject.SetActive (false);
            }
        }

        void OnDestroy()
        {
            StopCoroutine ("LoadBanner");
        }

        // Use this for initialization
        void Start () {
            setButtonActive (true);
        }
        
        // Update is called once per frame
        void Update () {
        }

        /// <summary>
        /// インスタンスの生成
        /// </summary>
        public static EventInfoWindow createInstance()
        {
            // Returns null when the prefab cannot be loaded; otherwise the object goes under the
            // UI root with its local scale reset to 1.
            GameObject prefab = MyUtils.loadResourcePrefab("Event/Menu/EventInfoWindow", "Prefab");

            if ( prefab == null )
                return null;

            prefab.transform.parent = GameObject.Find ("UI Root").transform;
            prefab.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);

            return prefab.GetComponent<EventInfoWindow> ();
        }

        /// <summary>
        /// 自分の順位を反映する
        /// </summary>
        public void SetMyRank(int rank)
        {
            // The "#,0" format adds thousands separators, so 12345 shows as "12,345".
            cMyRank.text = rank.ToString ("#,0");
        }

        /// <summary>
        ///　ポイント情報を反映する
        /// </summary>
        public void SetPoint(long total, long now)
        {
            cPointTotal.text = total.ToString ("#,0");
            cPointNow.text = now.ToString ("#,0");
        }

        /// <summary>
        /// 次の報酬を反映する
        /// </summary>
        public void SetNextReward(PointRewardEntity reward, long nowPoint, bool viewOff)
        {
            // The rest is the reward's point minus the current points; with 5000 and 3200 it is
            // 1800. It stays 0 when the reward is null or already reached.
            long restPoint = 0;
            if (reward != null && reward.Point > nowPoint)
            {
                restPoint = reward.Point - nowPoint;
            }
            cRewardNextPoint.text = restPoint.ToString ("#,0");

            if (reward != null)
            {
                SetRewardIconInfo (reward.Type, reward.Value1, reward.Value2);
            }

            Log.i ( " +++ SetNextReward : " + reward + " / " + viewOff);

            // A null reward or viewOff greys out every widget under RewardInfo.
            if (viewOff || reward == null)
            {
                Transform target = gameObject.transform.Find ("RewardInfo");
                if (target != null)
                {
                    UIWidget[] widgets = target.GetComponentsInChildren<UIWidget> ();
                    if (widgets != null)
                    {
                        for (int i = 0, end_i = widgets.Length; i < end_i; i++)
                        {
                            widgets [i].color = Color.gray;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ボタンの活性化を設定する
        /// </summary>
        private void setButtonActive(bool flag)
        {
            // Besides the buttons, this shows or hides the back button and toggles footer touch
            // with the same flag.
            if (cButtons != null)
            {
                for (int i = 0, end_i = cButtons.Length; i < end_i; i++)
                {
                    cButtons [i].isEnabled = flag;
                }
            }
            SubHeader.Instance.HideBackButton (!flag, true);
            FooterConfig.IsEnableTouch = flag;

            // The ranking button is turned off again because the loop above also enables it.
            if (playEventData == null || playEventData.flagRanking == 0)
            {
                buttonRanking.isEnabled = false;
            }

        }

        /// <summary>
        /// 献上ボタンを押したときの動作
        /// </summary>
        public void OnGachaButtonClicked()
        {
            setButtonActive (false); // 重複動作を防止する
            SceneTransit.SetSceneParam (2.ToString ());
            SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("gacha", ConstManager.FADE_INOUT_SPD);
        }

        /// <summary>
        /// 報酬一覧ボタンを押したときの動作
        /// </summary>
        public void OnRewardListButtonClicked()
        {
            setButtonActive (false); // 重複動作を防止する
            SimpleWebView.openSimpleWebViewScene(Sugoroku.Api.ApiBroker.getAccessURL("webview/event/reward/list"), "報酬一覧", "event_menu");
        }

        /// <summary>
        /// ランキングボタンを押したときの動作
        /// </summary>
        public void OnRankingButtonClicked()
        {
            setButtonActive (false); // 重複動作を防止する
            SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("event_ranking", ConstManager.FADE_INOUT_SPD);
        }

        /// <summary>
        /// ルールボタンを押したときの動作
        /// </summary>
        public void OnRuleButtonClicked()
        {
            setButtonActive (false); // 重複動作を防止する

            // Opens the rule page of the first active event category from Point up to Max.
            for (int i = (int)AppEventDefine.Category.Point; i < (int)AppEventDefine.Category.Max; i++)
            {
                if (EventBaseEntity.isActive((AppEventDefine.Category)i, false))
                {
                    SimpleWebView.openSimpleWebViewScene(Sugoroku.Api.ApiBroker.getAccessURL ("webview/event/rule/list/" + i), "ルール説明", "event_menu");
                    return;
                }
            }

            // With no active category, all buttons are enabled again.
            setButtonActive (true);
        }

        /// <summary>
        /// ステージボタンを押したときの動作
        /// </summary>
        public void OnStageButtonClicked()
        {
            // Unlike the other buttons, this one does not disable the window's buttons before
            // loading.
            MainApiBroker broker = GameObject.Find ("MainApiBroker").GetComponent<MainApiBroker> ();
            WorldMasterTableEntity entity = broker.GetEventWorldMasterTable (playEventData);
            if (entity == null)
            {
                PopupOkMenu popupOkMenu = PopupOkMenu.createInstance ();
                popupOkMenu.name = "ErrorNotice";
                popupOkMenu.transform.parent = GameObject.Find ("UI Root").transform;
                popupOkMenu.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
                popupOkMenu.setBodyText ("ポイントイベントは現在開催しておりません。");
                popupOkMenu.setCallBack ("OnErrorNoticeClose", this.gameObject);
                popupOkMenu.callBackClose.set (this.gameObject, "OnErrorNoticeClose");
                popupOkMenu.SetPriority (30);
                return;
            }

            SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel ("main_nml_stage", ConstManager.FADE_INOUT_SPD);
        }

        /// <summary>
        /// 報酬アイコンを設定する
        /// </summary>
        private void SetRewardIconInfo(int type, int value1, int value2)
        {
            // Card and ticket rewards use value1 as the icon id. Medal, soul, gem and friend-point
            // rewards use value1 as the amount; a medal with value1 5 shows its name followed by
            // "x5". Any other type leaves the icon and name as they were.
            switch ( type )
            {
            case (int)PI_RewardType.Card: // カード
                cRewardIcon.changeIcon (ItemIcon.Category.Card, value1);
                cRewardName.text = ItemIcon.getIconViewName (ItemIcon.Category.Card, value1);
                break;
            case (int)PI_RewardType.Medal: // メダル
                cRewardIcon.changeIcon (ItemIcon.Category.Medal, 0);
                cRewardName.text = ItemIcon.getIconViewName (ItemIcon.Category.Medal, 0) + "x" + value1;
                break;
            case (int)PI_RewardType.Soul: // 魂
                cRewardIcon.changeIcon (ItemIcon.Category.Soul, 0);
                cRewardName.text = ItemIcon.getIconViewName (ItemIcon.Category.Soul, 0) + "x" + value1;
                break;
            case (int)PI_RewardType.Gem: // マジストーン
                cRewardIcon.changeIcon (ItemIcon.Category.Stone, 0);
                cRewardName.text = ItemIcon.getIconViewName (ItemIcon.Category.Stone, 0) + "x" + value1;
                break;
            case (int)PI_RewardType.Skill: // スキルチケット
                cRewardIcon.changeIcon (ItemIcon.Category.Ticket, value1);
                cRewardName.text = ItemIcon.getIconViewName (ItemIcon.Category.Ticket, value1);
                break;
            case (int)PI_RewardType.FriendPt: // 友情Pt
                cRewardIcon.changeIcon (ItemIcon.Category.FrientPt, 0);
                cRewardName.text = "友情Ptx" + value1;
                break;
            default:
                break;
            }
        }

        /// <summary>
        /// エラー画面が閉じるときの処理
        /// </summary>
        public void OnErrorNoticeClose()
        {
            Destroy(GameObject.Find("ErrorNotice"));
        }

        /// <summary>
        /// バナー 
        /// </summary>
        private IEnumerator LoadBanner()
        {
            // With event version 3 the file is "MainBanner3.png" under the server's Banner/Event
            // folder; with no event data it is "MainBanner0.png".
            string RootPath = InstManager.getBaseServer() + "/Banner/Event/";
            string FilePath = null;
            if (playEventData != null)
            {
                FilePath = RootPath + "MainBanner" + playEventData.version + ".png"; 
            }
            else
            {
                FilePath = RootPath + "MainBanner0.png"; 
            }

            Log.i ( " LoadBanner : " + FilePath );

            if (FilePath != null)
            {
                WWW www = new WWW(FilePath);

                // ハンドル数削減のためにWWWオブジェクトを開放
                using (www)
                {
                    // ダウンロードが終わるまで何もしない
                    yield return www;

                    // The sprite covers the whole downloaded texture, with its pivot at the
                    // bottom-left corner and 100 pixels per unit.
                    Sprite sprBanner = Sprite.Create(www.texture, new Rect(0.0f ,0.0f , www.texture.width, www.texture.height), new Vector2(0,0), 100f, 1, SpriteMeshType.FullRect);
                    
                    if (cBanner != null)
                    {
                        cBanner.sprite2D = sprBanner;
                        cBanner.color = Color.white;
                        cBanner.alpha = 1.0f;
                    }
                }
            }
        }
    }
}
