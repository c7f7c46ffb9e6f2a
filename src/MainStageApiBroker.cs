/*
 * Loads the stage master table and then the player's per-stage progress from the server, each
 * grouped by world id, and finally asks MainApiBroker for the pickup list. Start only raises a
 * flag, and Update waits until no fade is running before calling RequestRecoverGet once. That call
 * either reuses the static master cache, when the date checker reports its time has not passed, or
 * clears the cache and requests stage/mstage. Either way RespondGet ends by marking the master
 * step finished and calling RequsetUstageGet, whose callback ResponsUStageGet rebuilds the
 * progress dictionary. The master dictionary and its checker are static, so every instance shares
 * them and they outlive any one instance; progress data belongs to each instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

using MiniJSON;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;

public class MainStageApiBroker : Sugoroku.Api.ApiBroker
{
    /// <summary>
    /// Relative paths handed to the base class's GetJSON; the master request goes first and its
    /// handler starts the user request.
    /// </summary>
    private const string PATH_STAGE_MSTAGE = "stage/mstage";
    private const string PATH_STAGE_USTAGE = "stage/ustage";
    /// <summary>
    /// Raised in Start and cleared by Update, so the stage load starts once and only after any
    /// running fade has ended.
    /// </summary>
    private bool fRequestStageList = false;

    /// <summary>
    /// Static master cache keyed by world id. A parsed master response replaces it, and a call to
    /// RespondGet with null leaves it as is, so readers may see data loaded by an earlier instance.
    /// </summary>
    public static Dictionary<Int32, List<StageMasterTableEntity>> stageMasterDictionary = null;
    /// <summary>
    /// Null from the moment a user request is sent until its response is parsed; during that time
    /// GetStageTravelInfoList returns empty lists.
    /// </summary>
    public Dictionary<Int32, List<StageUserTableEntity>> stageTravelDictionary = null;

    /// <summary>
    /// Becomes true once the master step has run, whether or not new master data arrived;
    /// RequestRecoverGet clears it again.
    /// </summary>
    private bool fFinishMasterList;

    public bool IsFinishMasterList { get { return fFinishMasterList; } }

    /// <summary>
    /// Created on the first master response that holds a stage object; while it exists and its time
    /// has not passed, later master requests are skipped.
    /// </summary>
    private static DateChecker stageMasterUpdateChecker = null;
    /// <summary>
    /// Lets one master request bypass the checker; RequestRecoverGet resets it to false before it
    /// sends.
    /// </summary>
    public static bool fForcedMasterUpdate = false;  // 強制更新

    /// <summary>
    /// Handles the stage/mstage response and is also called with null to reuse the cache. With
    /// null, or with no stage key, stageDict stays null and the static cache is untouched, but the
    /// method still marks the master step done and moves on to the user request.
    /// </summary>
    void RespondGet(string json)
    {
        IDictionary dict = null;
        IDictionary stageDict = null;

        if (json != null)
        {
            dict = (IDictionary)Json.Deserialize(json);
            if (dict != null)
            {
                if(dict.Contains("stage")) {
                    stageDict = (IDictionary)dict["stage"];
                }
            }
        }

        if (stageDict != null)
        {
            stageMasterDictionary = new Dictionary<Int32, List<StageMasterTableEntity>>();

            if(stageMasterUpdateChecker == null)
            {
                // 日付更新用インスタンスの生成
                stageMasterUpdateChecker = new DateChecker(DateManager.Instance.getCurrentTime(), 15, false);
            }

            // Keys are world ids as strings: "2" becomes world 2, and two keys that convert to the
            // same number leave only the later list.
            foreach (string worldIdKey in stageDict.Keys)
            {
                IDictionary listDict = (IDictionary)stageDict[worldIdKey];
                List<StageMasterTableEntity> list = new List<StageMasterTableEntity>();

                // Only the values of each world's object are read; the stage id comes from the
                // row's stage_id field, not from the inner key.
                foreach (IDictionary eachDict in listDict.Values)
                {
                    StageMasterTableEntity masterTable = new StageMasterTableEntity();
                    // Required fields are read without checks: a null value converts to 0 (or to
                    // null for the string casts), while a non-numeric string throws.
                    masterTable.WorldId = Convert.ToInt32(eachDict["world_id"]);
                    masterTable.StageId = Convert.ToInt32(eachDict["stage_id"]);
                    masterTable.Name = (String)eachDict["name"];
                    masterTable.BackGround = (String)eachDict["background"];
                    masterTable.Extra = Convert.ToInt32(eachDict["extra"]);
                    masterTable.SpecialRule = Convert.ToByte(eachDict["special_rule"]);
                    masterTable.Stamina = Convert.ToInt32(eachDict["stamina"]);
                    masterTable.DiceCount = Convert.ToInt32(eachDict["dice_count"]);
                    masterTable.RequestWorldId = Convert.ToInt32(eachDict["request_world_id"]);
                    masterTable.RequestStageId = Convert.ToInt32(eachDict["request_stage_id"]);

                    // Numbered fields are read in fixed order, so enemy_id_1 lands at index 0 of
                    // ten and boss_id_1 at index 0 of three.
                    masterTable.SetEnemyId(new Int32[] { Convert.ToInt32(eachDict["enemy_id_1"]), Convert.ToInt32(eachDict["enemy_id_2"]), Convert.ToInt32(eachDict["enemy_id_3"]), Convert.ToInt32(eachDict["enemy_id_4"]), Convert.ToInt32(eachDict["enemy_id_5"]), Convert.ToInt32(eachDict["enemy_id_6"]), Convert.ToInt32(eachDict["enemy_id_7"]), Convert.ToInt32(eachDict["enemy_id_8"]), Convert.ToInt32(eachDict["enemy_id_9"]), Convert.ToInt32(eachDict["enemy_id_10"]) });
                    masterTable.SetBossId(new Int32[] { Convert.ToInt32(eachDict["boss_id_1"]), Convert.ToInt32(eachDict["boss_id_2"]), Convert.ToInt32(eachDict["boss_id_3"]) });

                    masterTable.TableBoxBronze = Convert.ToInt32(eachDict["table_box_bronze"]);
                    masterTable.TableBoxSilver = Convert.ToInt32(eachDict["table_box_silver"]);
                    masterTable.TableBoxGold = Convert.ToInt32(eachDict["table_box_gold"]);
                    masterTable.MagnificationExp = Convert.ToInt32(eachDict["magnification_exp"]);
                    masterTable.MagnificationMedal = Convert.ToInt32(eachDict["magnification_medal"]);
                    masterTable.MagnificationEvent = Convert.ToInt32(eachDict["magnification_event"]);

                    // Falls back from the stage-level field to the world-level field and then to
                    // 3. For example, stage_lot_id_sbn null with world_lot_id_sbn 7 gives 7, and
                    // both absent gives 3; the hbn fields below follow the same chain with 4.
                    masterTable.SBSlotLotId = 3;
                    if (eachDict.Contains("stage_lot_id_sbn") && eachDict["stage_lot_id_sbn"] != null)
                    {
                        masterTable.SBSlotLotId = Convert.ToInt32(eachDict["stage_lot_id_sbn"]);
                    }
                    else if (eachDict.Contains("world_lot_id_sbn") && eachDict["world_lot_id_sbn"] != null)
                    {
                        masterTable.SBSlotLotId = Convert.ToInt32(eachDict["world_lot_id_sbn"]);
                    }
                    

                    masterTable.HBSlotLotId = 4;
                    if (eachDict.Contains("stage_lot_id_hbn") && eachDict["stage_lot_id_hbn"] != null)
                    {
                        masterTable.HBSlotLotId = Convert.ToInt32(eachDict["stage_lot_id_hbn"]);
                    }
                    else if (eachDict.Contains("world_lot_id_hbn") && eachDict["world_lot_id_hbn"] != null)
                    {
                        masterTable.HBSlotLotId = Convert.ToInt32(eachDict["world_lot_id_hbn"]);
                    }

                    masterTable.Active = Convert.ToInt32(eachDict["active"]);

                    // Optional slate bonus fields: when a value is null, the property keeps its
                    // default of 0.
                    if (eachDict["slate_bonus_type"] != null)
                    {
                        masterTable.SlateBonusType = Convert.ToInt32(eachDict["slate_bonus_type"]);
                    }
                    if (eachDict["slate_bonus_value_1"] != null)
                    {
                        masterTable.SlateBonusValue1 = Convert.ToInt32(eachDict["slate_bonus_value_1"]);
                    }
                    if (eachDict["slate_bonus_value_2"] != null)
                    {
                        masterTable.SlateBonusValue2 = Convert.ToInt32(eachDict["slate_bonus_value_2"]);
                    }

                    masterTable.Difficulty = Convert.ToInt32(eachDict["difficulty"]);

                    list.Add(masterTable);
                }

                stageMasterDictionary[Convert.ToInt32(worldIdKey)] = list;
            }
        }

        // Set before the user request is sent, so IsFinishMasterList turns true while progress may
        // still be loading.
        fFinishMasterList = true;
        RequsetUstageGet();
    }

    /// <summary>
    /// Unless forced, a live checker whose time has not passed skips the network through
    /// RespondGet(null). Otherwise the cache is cleared and set to null before the request, so it
    /// stays null until the response is parsed.
    /// </summary>
    void RequestRecoverGet()
    {
        fFinishMasterList = false;

        if (!fForcedMasterUpdate)
        {
            // 既に日付更新している場合は通信しない
            if (stageMasterUpdateChecker != null && !stageMasterUpdateChecker.isPastTime(true))
            {
                RespondGet(null);
                return;
            }
        }

        if (stageMasterDictionary != null)
        {
            stageMasterDictionary.Clear();
            stageMasterDictionary = null;
        }

        fForcedMasterUpdate = false;

        IDictionary<String, String> query = new Dictionary<String, String>();
        // マルチ口座を利用した（テーブルを2次元配列にして世界ごとに分けて取得する）通信を行う
        query.Add("multi_array", "1");

        StartCoroutine(GetJSON(PATH_STAGE_MSTAGE,
            new System.Action<String>(RespondGet),
            query
        ));
    }

    /// <summary>
    /// The dictionary is created even when user_stage is absent or null, so lookups then find no
    /// worlds instead of a null map. After the dictionary is stored, the method chains the
    /// pickup-list request through the scene's MainApiBroker object.
    /// </summary>
    void ResponsUStageGet(string json)
    {
        IDictionary dict = (IDictionary)Json.Deserialize(json);
        IDictionary stageDict = (IDictionary)dict["user_stage"];

        stageTravelDictionary = new Dictionary<Int32, List<StageUserTableEntity>>();

        if (stageDict != null)
        {
            foreach (string worldIdKey in stageDict.Keys)
            {
                IDictionary listDict = (IDictionary)stageDict[worldIdKey];
                List<StageUserTableEntity> list = new List<StageUserTableEntity>();

                foreach (IDictionary eachDict in listDict.Values)
                {
                    StageUserTableEntity wUserTable = new StageUserTableEntity();
                    wUserTable.WorldId = Convert.ToInt32(eachDict["world_id"]);
                    wUserTable.StageId = Convert.ToInt32(eachDict["stage_id"]);
                    wUserTable.Status = Convert.ToByte(eachDict["status"]);
                    wUserTable.Slate_1 = Convert.ToByte(eachDict["slate_1"]);
                    wUserTable.Slate_2 = Convert.ToByte(eachDict["slate_2"]);
                    wUserTable.Slate_3 = Convert.ToByte(eachDict["slate_3"]);
                    wUserTable.Slate_4 = Convert.ToByte(eachDict["slate_4"]);
                    wUserTable.Slate_5 = Convert.ToByte(eachDict["slate_5"]);
                    list.Add(wUserTable);
                }

                stageTravelDictionary[Convert.ToInt32(worldIdKey)] = list;
            }
        }

        // ピックアップリストのリクエストを飛ばす
        MainApiBroker mainApiBroker = GameObject.Find("MainApiBroker").GetComponent<MainApiBroker>();
        if(mainApiBroker != null)
        {
            mainApiBroker.RequestPickupList();
        }
    }

    void RequsetUstageGet()
    {
        IDictionary<string, string> query = new Dictionary<string, string>();
        // マルチ口座を利用した（テーブルを2次元配列にして世界ごとに分けて取得する）通信を行う
        query.Add("multi_array", "1");

        if (stageTravelDictionary != null)
        {
            stageTravelDictionary.Clear();
            stageTravelDictionary = null;
        }

        StartCoroutine(GetJSON(PATH_STAGE_USTAGE,
            new System.Action<string>(ResponsUStageGet),
            query
        ));
    }

    // Use this for initialization
    void Awake()
    {
        fFinishMasterList = false;
    }

    void Start()
    {
        fRequestStageList = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (fRequestStageList)
        {
            if (!SingletonMonoBehaviour<FadeManager>.Instance.isFading)
            {
                fRequestStageList = false;

                RequestRecoverGet();
            }
        }
    }

    /// 指定したワールド ID・ステージ IDに相当する
    ///	StageUserTableEntity を返す。
    public StageUserTableEntity GetStageTravelInfo(int WorldId, int StageId)
    {
        // Scans the world's list in order and returns the first row with a matching stage id, or
        // null when the world or stage is unknown or progress has not been loaded.
        List<StageUserTableEntity> list = GetStageTravelInfoList(WorldId);

        foreach (StageUserTableEntity stage in list)
        {
            if (stage.StageId == StageId)
            {
                return stage;
            }
        }
        return null;
    }

    public List<StageUserTableEntity> GetStageTravelInfoList(int WorldId)
    {
        // Returns a fresh empty list for a missing world or when no data exists. A found list is
        // the stored one itself, so changing it changes the cached progress.
        if (stageTravelDictionary == null || !stageTravelDictionary.ContainsKey(WorldId))
        {
            return new List<StageUserTableEntity>();
        }
        else
        {
            return stageTravelDictionary[WorldId];
        }
    }
}
