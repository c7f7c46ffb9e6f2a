/*
 * Prepares and launches a battle simulation from the player's current party, outside the normal
 * quest flow. Awake keeps a single live instance, hides the loading label and wires the start
 * button. Start launches InitializeConnection, which finds the card and enemy API brokers, blinks
 * the loading label through LoadingView while it polls their master lists, then initializes party
 * and enemy info. The two coroutines share fViewLoading: clearing it ends the blink. OnBattleStart
 * needs that setup to be finished; it copies party stats and skills into SaveManager data, sets
 * the enemy IDs, raises fSimulation and loads the "btl" scene.
 */
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Card;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
using Sugoroku.Card;
using Sugoroku.Card.Formation;
using UnityEngine;

/// <summary>
/// バトルシミュレーション
/// </summary>
public class BattleSimulator : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake and cleared in OnDestroy only when the destroyed object is this one,
    /// so a destroyed duplicate does not unset the live instance.
    /// </summary>
    private static BattleSimulator instance = null;
    public static BattleSimulator Instance {
        get {
            return instance;
        }
    }

    /// <summary>
    /// Static, so it survives reloading the scene; a later visit skips recreating the card prefab
    /// and the enemy broker object.
    /// </summary>
    private static bool fInitialize = false;			//!< 初期化処理フラグ
    /// <summary>
    /// False from Awake until OnBattleStart sets it true just before the battle scene loads; public
    /// static so other code can read it.
    /// </summary>
    public static bool fSimulation;					//!< シミュレーション状態かどうかのフラグ

    private CardApiBroker cardApiBroker;				//!< カード通信ブローカー
    private EnemyApiBroker enemyApiBroker;			//!< 敵通信ブローカー
    [SerializeField]
    private UITexture fadePanel;					//!< フェードパネル
    private UILabel lblLoading;						//!< ロード表示ラベル
    [SerializeField]
    private PopupButton btnBtlStart;					//!< バトルスタートボタン
    private RoulettePieceCreator pieceCreator;		//!< ルーレットピース作成クラス
    /// <summary>
    /// Shared by the two coroutines: LoadingView keeps blinking while this is true, and
    /// InitializeConnection clears it once loading is done.
    /// </summary>
    private bool fViewLoading = false;				//!< ロード表示フラグ

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        // A second copy destroys itself and returns before any setup, so the button is never wired
        // to it.
        if (instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        if (this.fadePanel != null)
        {
            // The label is found among the fade panel's children and starts inactive at alpha 0,
            // so LoadingView's first fade-in begins from invisible.
            this.lblLoading = this.fadePanel.GetComponentInChildren<UILabel>();
            if (this.lblLoading != null)
            {
                this.lblLoading.alpha = 0;
                this.lblLoading.gameObject.SetActive(false);
            }
        }
        if (this.btnBtlStart != null)
        {
            // The callback is bound by method name, so renaming OnBattleStart would stop the
            // button from working.
            this.btnBtlStart.setButtonCallBackEvent("OnBattleStart", this.gameObject);
        }
        if (this.pieceCreator == null)
        {
            this.pieceCreator = this.gameObject.AddComponent<RoulettePieceCreator>();
        }
        MapSkillManager.deleteInstance();
        fSimulation = false;
    }

    void Start()
    {
        if (this.fadePanel != null)
        {
            // The panel is made 1.5 times the UI screen size and floored, so it covers the screen
            // with a margin; for example, 640x1136 becomes 960x1704.
            Vector2 size = MapUIViewPoint.getUIScreenSize() * 1.5f;
            this.fadePanel.width = Mathf.FloorToInt(size.x);
            this.fadePanel.height = Mathf.FloorToInt(size.y);
        }
        // Started by string name so that OnDestroy can stop it through StopCoroutine with the same
        // name.
        StartCoroutine("InitializeConnection");
    }

    void OnDestroy()
    {
        // These names must match the names used in StartCoroutine, or the coroutines keep running.
        StopCoroutine("LoadingView");
        StopCoroutine("InitializeConnection");
        EnemyCardInfo.release();
        PartyCardInfo.release();
        if (instance == this)
        {
            instance = null;
        }
    }
    void Update()
    {
    }

    /// <summary>
    /// 通信接続初期化処理
    /// </summary>
    /// <returns></returns>
    IEnumerator InitializeConnection()
    {
        GameObject tempObject = null;
        // The same names are used to look the objects up and to name the objects created here, so
        // a later Find locates them.
        string cardImportantObjectName = "Card Important Object";
        string enemyApiObjectName = "EnemyApiBroker";
        // 初期化していない場合はシーン開始時と同じ物を作成しておく
        if (fInitialize == false)
        {
            // 既にある場合は敵通信ブローカーの親にする
            tempObject = GameObject.Find(cardImportantObjectName);
            if (tempObject == null)
            {
                // When no object with this name exists, it is loaded from the "Prefab/Card"
                // resource path and renamed to the lookup name.
                tempObject = MyUtils.loadResourcePrefab(cardImportantObjectName, "Prefab/Card");
                if (tempObject != null)
                {
                    tempObject.name = cardImportantObjectName;
                }
            }
            if (GameObject.Find(enemyApiObjectName) == null)
            {
                // The broker object is created with an EnemyApiBroker component already attached
                // and is parented under the card object.
                GameObject enemyApiBrokerObject = new GameObject(enemyApiObjectName, typeof(EnemyApiBroker));
                if (enemyApiBrokerObject != null)
                {
                    MyUtils.setRelationShip(tempObject.transform, enemyApiBrokerObject.transform, true);
                }
            }
            fInitialize = true;
        }
        // インスタンス取得
        if (this.cardApiBroker == null)
        {
            // If either broker cannot be found, the coroutine ends here, before LoadingView
            // starts. The fade panel then stays shown, and party and enemy info stay
            // uninitialized.
            tempObject = GameObject.Find("Card Api Broker");
            if (tempObject != null)
            {
                this.cardApiBroker = tempObject.GetComponent<CardApiBroker>();
            }
            if (this.cardApiBroker == null)
            {
                yield break;
            }
        }
        if (this.enemyApiBroker == null)
        {
            tempObject = GameObject.Find(enemyApiObjectName);
            if (tempObject != null)
            {
                this.enemyApiBroker = tempObject.GetComponent<EnemyApiBroker>();
            }
            if (this.enemyApiBroker == null)
            {
                yield break;
            }
        }
        // The blink starts only after both brokers are found.
        StartCoroutine("LoadingView");
        // カードマスタ取得
        while (this.cardApiBroker.IsCardMasterListFinish == false)
        {
            yield return new WaitForSeconds(0.1f);
        }
        // パラメータマスタ取得
        while (this.cardApiBroker.ISCardParametersListFinish == false)
        {
            yield return new WaitForSeconds(0.1f);
        }
        // 敵マスタ取得
        while (this.enemyApiBroker.IsFinishEnemyList == false)
        {
            yield return new WaitForSeconds(0.1f);
        }
        // パーティーカードの初期化
        PartyCardInfo.initialize();
        // 敵情報の初期化
        EnemyCardInfo.initialize(this.enemyApiBroker);
        // ロード画面非表示
        this.fViewLoading = false;
        if (this.fadePanel != null)
        {
            this.fadePanel.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// ロード画面表示
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadingView()
    {
        if (this.lblLoading == null)
        {
            yield break;
        }
        // One cycle is a 0.5 s fade in and a 0.5 s fade out. The flag is checked only between full
        // cycles.
        float blinkTime = 0.5f;
        float time = 0;
        this.fViewLoading = true;
        this.lblLoading.gameObject.SetActive(true);
        while (this.fViewLoading)
        {
            time = 0;
            while (time < blinkTime)
            {
                time += Time.deltaTime;
                // Clamping keeps alpha within 0..1. For example, time 0.48 plus a frame of 0.033
                // gives 0.513, which is clamped to 0.5, so alpha is 1.
                if (time > blinkTime)
                {
                    time = blinkTime;
                }
                this.lblLoading.alpha = time / blinkTime;
                yield return null;
            }
            time = blinkTime;
            while (time > 0)
            {
                time -= Time.deltaTime;
                if (time < 0)
                {
                    time = 0;
                }
                this.lblLoading.alpha = time / blinkTime;
                yield return null;
            }
        }
        // Resets the label so it is hidden again once the loop exits.
        this.lblLoading.alpha = 0;
        this.lblLoading.gameObject.SetActive(false);
    }

    /// <summary>
    /// バトルスタートボタンが押された時の処理
    /// </summary>
    protected void OnBattleStart()
    {
        // Attaching the SaveManager first makes SaveManager.Instance usable for the rest of the
        // method.
        SaveManagerBase<SaveManager>.Attach<SaveManager>("SaveManager");
        SaveManager.SugorokuData sd = SaveManager.Instance.sugorokudata;
        // パーティーカード取得
        IList<UserCardTableEntity> partyCardList = PartyCardInfo.getPartyCardList();
        // ピースセット
        // 攻撃力用の配列を残しておく
        PotisionSkill[] comboValue = null;
        // EP用の配列を残しておく
        PotisionSkill[] parallelValue = null;
        // Roulette pieces are built from the party list and written to Card/Piece7.png under the
        // persistent data path.
        this.pieceCreator.CreateRouletteBtlPiece(partyCardList,
            Application.persistentDataPath + "/Card/Piece7.png");

        PositionSFormation formationService = new PositionSFormation();
        // The formation service computes per-position bonuses from the party list. GetCombo and
        // GetParallel are read later and indexed by party slot.
        formationService.SetSkill(partyCardList);
        // ビルド名作成
        // ゲーム外なので適当に
        MainQuestMenu.CategoryId = 0;
        MainQuestMenu.WorldId = 0;
        MainQuestMenu.WorldIndex = 0;
        MainQuestMenu.StageIndex = 0;
        MainQuestMenu.WorldName = "Battle Simulation";
        // ヘルパー
        SaveManager.Instance.sugorokudata.data.HelperIndex = 0;
        // カードパラメータをセット
        CardApplicationService cardApplicationService = new CardApplicationService(
            CardApplicationContext.Instance.MasterCardDictionary);
        comboValue = formationService.GetCombo();
        parallelValue = formationService.GetParallel();
        // At most six party members get unit parameters.
        int count = partyCardList.Count;
        if (count >= 6)
        {
            count = 6;
        }
        for (int i = 0; i < count; i++)
        {
            UserCardTableEntity userCard = partyCardList[i];
            SaveManager.Instance.sugorokudata.data.PlayerParam[i] = new SaveManager.SugorokuData.UnitParameter();
            // Attack is the card's current attack scaled by the combo percentage, then truncated
            // to short. For example, attack 1200 with combo Val 25 gives 1200 × 1.25 = 1500.
            SaveManager.Instance.sugorokudata.data.PlayerParam[i].Attack = (short)(cardApplicationService.GetCurrentAttack(userCard) * (1 + (comboValue[i].Val / 100.0f)));
            SaveManager.Instance.sugorokudata.data.PlayerParam[i].CardId = (short)(userCard.CardId);
            SaveManager.Instance.sugorokudata.data.PlayerParam[i].HpRevise = 1.0f;
            SaveManager.Instance.sugorokudata.data.PlayerParam[i].AtkRevise = 1.0f;
            SaveManager.Instance.sugorokudata.data.PlayerParam[i].exist = true;
            SaveManager.Instance.sugorokudata.data.PlayerParam[i].Kind = (byte)(cardApplicationService.GetElement(userCard));
            SaveManager.Instance.sugorokudata.data.PlayerParam[i].skillLevel = userCard.BoostSkillLv;
            // Both current and max total HP get each card's HP scaled by the parallel percentage.
            // For example, HP 2000 with Val 50 adds 3000 to each.
            SaveManager.Instance.sugorokudata.data.TotalHp += (int)(cardApplicationService.GetCurrentHp(userCard) * (1 + (parallelValue[i].Val / 100.0f)));
            SaveManager.Instance.sugorokudata.data.TotalMaxHp += (int)(cardApplicationService.GetCurrentHp(userCard) * (1 + (parallelValue[i].Val / 100.0f)));
        }
        
        // しおりデータ作成
        SaveManager.Instance.sugorokudata.data.Category = (short)MainQuestMenu.CategoryId;
        SaveManager.Instance.sugorokudata.data.World = (short)MainQuestMenu.WorldIndex;
        SaveManager.Instance.sugorokudata.data.Stage = (short)MainQuestMenu.StageIndex;
        SaveManager.Instance.sugorokudata.data.DeckIndex = 99;      // 強制的に99にしておく
        int skillIndex = 0;
        int count2 = 0;
        int[] checkSkillId = new int[28];
        // Every skill slot is first marked empty with CharaIdx and CardID set to -1, so slots that
        // the loop below does not fill stay recognizable.
        for (int i = 0; i < SaveManager.PLAYER_SKILL_MAX; i++)
        {
            SaveManager.Instance.sugorokudata.data.Skill[i] = new SaveManager.SugorokuData.SkillInfo();
            SaveManager.Instance.sugorokudata.data.Skill[i].CharaIdx = -1;
            SaveManager.Instance.sugorokudata.data.Skill[i].CardID = -1;
        }
        // Walks the six party slots and each card's master skill list. Category 1 skills are
        // packed into consecutive Skill slots, in card order and then list order. Category 2
        // skills become leader skills only for slots 0 and 5. Other categories are ignored.
        for (int i = 0; i < 6; i++)
        {
            UserCardTableEntity userCard = partyCardList[i];
            int cardId = userCard.CardId;
            CardMasterListJSONEntity cardMasterList =
                CardApplicationContext.Instance.GetMasterCardWithSkillIdList(cardId);
            IList<CardSkillTableEntity> cardSkillList = cardMasterList.SkillList;
            foreach (CardSkillTableEntity cst in cardSkillList)
            {
                SkillTableEntity skillTableEntity =
                SingletonMonoBehaviour<CardApplicationContext>.Instance.SkillDictionary[cst.SkillId];
                switch (skillTableEntity.Category)
                {
                    case 1:
                        SaveManager.Instance.sugorokudata.data.Skill[skillIndex] = new SaveManager.SugorokuData.SkillInfo();
                        SaveManager.Instance.sugorokudata.data.Skill[skillIndex].Category = skillTableEntity.Category;
                        SaveManager.Instance.sugorokudata.data.Skill[skillIndex].Cost = skillTableEntity.Cost;
                        SaveManager.Instance.sugorokudata.data.Skill[skillIndex].CostItem = skillTableEntity.CostItem;
                        SaveManager.Instance.sugorokudata.data.Skill[skillIndex].GraphicId = skillTableEntity.GraphicId;
                        SaveManager.Instance.sugorokudata.data.Skill[skillIndex].EffectValue1 = skillTableEntity.EffectValue1;
                        SaveManager.Instance.sugorokudata.data.Skill[skillIndex].EffectValue2 = skillTableEntity.EffectValue2;
                        SaveManager.Instance.sugorokudata.data.Skill[skillIndex].EffectValue3 = skillTableEntity.EffectValue3;
                        SaveManager.Instance.sugorokudata.data.Skill[skillIndex].EffectValue4 = skillTableEntity.EffectValue4;
                        SaveManager.Instance.sugorokudata.data.Skill[skillIndex].EffectValue5 = skillTableEntity.EffectValue5;
                        // The name comes from the card's skill entry, not from the skill table.
                        SaveManager.Instance.sugorokudata.data.Skill[skillIndex].Name = cst.SkillName;

                        SaveManager.Instance.sugorokudata.data.Skill[skillIndex].SkillId = skillTableEntity.SkillId;
                        SaveManager.Instance.sugorokudata.data.Skill[skillIndex].Target = skillTableEntity.Target;
                        SaveManager.Instance.sugorokudata.data.Skill[skillIndex].TargetId1 = skillTableEntity.TargetId1;
                        SaveManager.Instance.sugorokudata.data.Skill[skillIndex].TargetId2 = skillTableEntity.TargetId2;
                        SaveManager.Instance.sugorokudata.data.Skill[skillIndex].TargetId3 = skillTableEntity.TargetId3;
                        SaveManager.Instance.sugorokudata.data.Skill[skillIndex].TargetId4 = skillTableEntity.TargetId4;
                        SaveManager.Instance.sugorokudata.data.Skill[skillIndex].TargetId5 = skillTableEntity.TargetId5;
                        SaveManager.Instance.sugorokudata.data.Skill[skillIndex].TargetId6 = skillTableEntity.TargetId6;
                        SaveManager.Instance.sugorokudata.data.Skill[skillIndex].TargetId7 = skillTableEntity.TargetId7;
                        SaveManager.Instance.sugorokudata.data.Skill[skillIndex].Turn = skillTableEntity.Turn;
                        SaveManager.Instance.sugorokudata.data.Skill[skillIndex].Type = skillTableEntity.Type;
                        SaveManager.Instance.sugorokudata.data.Skill[skillIndex].CharaIdx = (short)i;
                        SaveManager.Instance.sugorokudata.data.Skill[skillIndex].CardID = (short)cardId;
                        SaveManager.Instance.sugorokudata.data.Skill[skillIndex].Effect = skillTableEntity.Description;
                        skillIndex++;
                        break;
                    case 2:
                        if (i == 5 || i == 0)
                        {
                            // The last party slot fills leader skill 0, and the first slot fills
                            // leader skill 1.
                            if (i == 5)
                            {
                                SaveManager.Instance.sugorokudata.data.setLeaderSkill(0, skillTableEntity, cst);
                            }
                            else
                            {
                                SaveManager.Instance.sugorokudata.data.setLeaderSkill(1, skillTableEntity, cst);
                            }
                        }
                        break;
                }
            }
        }
        // バトルインデックス
        SaveManager.Instance.sugorokudata.data.BattleIndex = 127;
        SaveManager.Instance.btldata.data.IsBoss = true;

        // 敵ID
        BtlInit.SetEnemyID(EnemyCardInfo.getEnemyIds());
        // Set before LoadLevel so the battle scene sees the simulation state when it starts.
        fSimulation = true;
        FadeManager.Instance.LoadLevel("btl", ConstManager.FADE_INOUT_SPD);
    }
}
