/*
 * Drives the tutorial by handing out preset outcomes and by deciding which tip messages to show.
 * createInstance reads the save data and, only when a tutorial is running, loads a per-stage JSON
 * line of forced values: roulette values, treasure slot icons, jackpot reel triples, direction
 * choices, scenario tip flags and skill character indexes. Roulette, skill and scenario tip values
 * are looked up by the saved tutorial turn, which setNextTurn advances. Slot, jackpot and
 * direction values are consumed through their own saved cursors that advance on each read. Tip
 * visibility uses bit flags in the app save, indexed by TipsType values, and getTipsScript turns a
 * tip into a script file name.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// チュートリアル用処理
/// </summary>
public class MapTutorialManager
{
    // ﾘｶﾊﾞﾘ用
    public const int TUTORIAL_STAGE_NUM = 2;

    // チュートリアルで強制表示するTipsビットの参照先
    public enum TipsType
    {
        /// <summary>
        /// None is returned where no tip applies, and isTipsFinished treats it as already seen.
        /// </summary>
        None = -1,      // マスのTipsとして検索して見つからない場合これを返限定

        // イベントマスのTips
        TipsMassStart       = 0,
        /// <summary>
        /// Several names share a value, so TipsMassStart and MassTresureSlot are the same tip and
        /// flag bit 0.
        /// </summary>
        MassTresureSlot		= 0,    // 宝箱ゲット(ボーナス)
        MassTresureBox		= 1,    // 宝箱ゲット(アイテム)
        MassRoulette		= 2,    // ルーレットゲット
        MassWarp			= 3,    // ワープゲート
        MassRecover			= 4,    // 回復マス
        MassTrap			= 5,    // ドツボ
        MassCard			= 6,    // カードゲット
        MassEventPoint      = 7,    // ｲﾍﾞﾝﾄﾎﾟｲﾝﾄ
        TipsEventReserve_08 = 8,    // 割り当てなし
        TipsEventReserve_09 = 9,    // 割り当てなし
        TipsEventReserve_10 = 10,   // 割り当てなし
        TipsEventReserve_11 = 11,   // 割り当てなし
        TipsEventReserve_12 = 12,   // 割り当てなし
        TipsEventReserve_13 = 13,   // 割り当てなし
        TipsEventReserve_14 = 14,   // 割り当てなし
        TipsEventReserve_15 = 15,   // 割り当てなし
        TipsEventReserve_16 = 16,   // 割り当てなし
        TipsEventReserve_17 = 17,   // 割り当てなし
        TipsEventReserve_18 = 18,   // 割り当てなし
        TipsEventReserve_19 = 19,   // 割り当てなし
        TipsEventReserve_20 = 20,   // 割り当てなし
        TipsEventReserve_21 = 21,   // 割り当てなし
        TipsEventReserve_22 = 22,   // 割り当てなし
        TipsEventReserve_23 = 23,   // 割り当てなし
        TipsEventReserve_24 = 24,   // 割り当てなし
        TipsEventReserve_25 = 25,   // 割り当てなし
        TipsEventReserve_26 = 26,   // 割り当てなし
        TipsEventReserve_27 = 27,   // 割り当てなし
        TipsEventReserve_28 = 28,   // 割り当てなし
        TipsEventReserve_29 = 29,   // 割り当てなし
        TipsEventReserve_30 = 30,   // 割り当てなし
        TipsEventReserve_31 = 31,   // 割り当てなし

        // マップ描画用Tips
        TipsMassMax = 32,   // MapEventInfo.csとの同期用
        TipsEvent   = 32,   // MapEventInfo.csとの同期用
        FirstStart  = 32,   // ゲーム開始1回目
        FirstActiveSkill = 33,   // 初回だけﾊﾟｯｼﾌﾞｱｸﾃｨﾌﾞｽｷﾙ
        FirstJPStage = 34,   // ジャックポットになった最初のステージ
        FirstSelectDirSt1 = 35,  // ステージ１方向選択（リカバリ用のみ）
        SecondSelectDirSt1= 36,  // 2回目以降の
        FirstSelectDirSt2 = 37,  // ステージ２方向選択（リカバリ用のみ）
        SecondSelectDirSt2= 38,  // 2回目以降の
        FirstDeath = 39,   // 初回だけ消化試合イベントになる
        FirstLegend = 40,   // T26でLegendレアが当たらなかったらT27で当たるようにするヤツ
        /// <summary>
        /// From here on, isTipsFinished ignores the saved flag and counts the tip as unseen during
        /// a tutorial and seen outside it.
        /// </summary>
        TutorialOnly= 41,   //         この値以上はﾁｭｰﾄﾘｱﾙのみ使用
        TutorialStage1 = 41,   // チュートリアル用メッセージ
        FirstEventTips0 = 41,   // チュートリアルのステージ別Tips（+ステージ番号）
        TutorialStage2 = 42,   // チュートリアル用メッセージ
        TipsEventReserve_43 = 43,   // 割り当てなし
        TipsEventReserve_44 = 44,   // 割り当てなし
        TipsEventReserve_45 = 45,   // 割り当てなし
        TipsEventReserve_46 = 46,   // 割り当てなし
        TipsEventReserve_47 = 47,   // 割り当てなし
        TipsEventReserve_48 = 48,   // 割り当てなし
        TipsEventReserve_49 = 49,   // 割り当てなし
        TipsEventReserve_50 = 50,   // 割り当てなし
        TipsEventReserve_51 = 51,   // 割り当てなし
        TipsEventReserve_52 = 52,   // 割り当てなし
        TipsEventReserve_53 = 53,   // 割り当てなし
        TipsEventReserve_54 = 54,   // 割り当てなし
        TipsEventReserve_55 = 55,   // 割り当てなし
        TipsEventReserve_56 = 56,   // 割り当てなし
        TipsEventReserve_57 = 57,   // 割り当てなし
        TipsEventReserve_58 = 58,   // 割り当てなし
        TipsEventReserve_59 = 59,   // 割り当てなし
        TipsEventReserve_60 = 60,   // 割り当てなし
        TipsEventReserve_61 = 61,   // 割り当てなし
        TipsEventReserve_62 = 62,   // 割り当てなし
        TipsEventReserve_63 = 63,   // 割り当てなし
        TipsEventMax = 64,   // MapEventInfo.csとの同期用
        TipsMax = 64,   // MapEventInfo.csとの同期用
    };

    /// <summary>
    /// Set by createInstance and cleared by deleteInstance; a second createInstance returns the
    /// existing object without reloading.
    /// </summary>
    public static MapTutorialManager instance { get; private set; }

    public static MapTutorialManager createInstance()
    {
        if( instance == null )
        {
            instance = new MapTutorialManager();
            instance.initialize();
        }
        return instance;
    }

    public static void deleteInstance()
    {
        if( instance == null )
            return;

        instance.release();
        instance = null;
    }

    /// <summary>
    /// チュートリアル中であるか
    /// </summary>
    public bool fTutorial{ get; private set; }

    // ルーレット強制上乗せターン
    private int[]                   forcedRouletteValue         = null;
    // 宝箱でのボーナス強制値
    private MapReelData.IconType[]  forcedTresureSlotReel       = null;
    // JPチャンスの強制値
    private int[][]                 forcedJackPotSlotReel       = null;
    // 方向選択の強制値
    private MapDefine.MoveDirect[]  forcedSelectDir             = null;
    // シナリオTipsの強制表示
    private bool[]                  forcedScenarioTips          = null;
    // スキル発動の強制表示
    private int[]                   forcedSkillCharaIndex      = null;


    // マップイベント表示用
    private Dictionary<TipsType, bool>  fmTipsDict = null;

    // セーブデータ
    private AppSave.AppSaveData  saveData=null;

    /// <summary>
    /// チュートリアル初期化
    /// </summary>
    private void initialize()
    {
        // The app save is attached first so that saveData is available; if it is null, fTutorial
        // stays false and no forced data is loaded.
        SaveManagerBase<AppSave>.Attach<AppSave>("AppSave");
        saveData = SingletonMonoBehaviour<AppSave>.Instance.appsave;

        // ゲーム開始時ﾁｭｰﾄﾘｱﾙかを判定
        if (saveData != null)
        {
            // GlobalTutorial.IsTutorialで判定してれ
            fTutorial = GlobalTutorial.IsTutorial;
        }

        if (fTutorial == true)
        {
            SaveManager.SugorokuData save = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata;

            // The file name uses the saved stage number padded to two digits, so stage 1 reads
            // "bin/Map/tutorial_value_01".
            string[] tutorialLines = MyFileAccess.readText("bin/Map/" + string.Format("tutorial_value_{0:D2}", save.data.Stage));
             
            // Only the first line of the file is parsed, and it must hold the whole JSON object.
            if (tutorialLines != null && tutorialLines.Length > 0 && string.IsNullOrEmpty(tutorialLines[0]) == false)
            {
                var json = MiniJSON.Json.Deserialize(tutorialLines[0]) as System.Collections.IDictionary;
                System.Collections.IList list = null;
                if (json != null)
                {
                    // Each key is optional; a missing or empty list leaves its array null, and the
                    // matching getter then returns its sentinel (-1, NoData, None or null).
                    if (json.Contains("roulette"))
                    {
                        list = json["roulette"] as System.Collections.IList;
                        if (list != null && list.Count > 0)
                        {
                            forcedRouletteValue = new int[list.Count];
                            for (int i = 0, max = list.Count; i < max; ++i)
                            {
                                forcedRouletteValue[i] = System.Convert.ToInt32(list[i]);
                            }
                        }
                    }
                    if (json.Contains("slot"))
                    {
                        list = json["slot"] as System.Collections.IList;
                        if (list != null && list.Count > 0)
                        {
                            forcedTresureSlotReel = new MapReelData.IconType[list.Count];
                            for (int i = 0, max = list.Count; i < max; ++i)
                            {
                                forcedTresureSlotReel[i] = (MapReelData.IconType)System.Convert.ToInt32(list[i]);
                            }
                        }
                    }
                    if (json.Contains("jp"))
                    {
                        list = json["jp"] as System.Collections.IList;
                        if (list != null && list.Count > 0)
                        {
                            // The outer array has one slot per entry, but entries that are not
                            // lists of at least three numbers stay null, so that jackpot draw
                            // later yields null while still using up its place.
                            forcedJackPotSlotReel = new int[list.Count][];
                            for (int i = 0, max = list.Count; i < max; ++i)
                            {
                                System.Collections.IList three = list[i] as System.Collections.IList;
                                if (three == null || three.Count < 3) continue;

                                forcedJackPotSlotReel[i] = new int[3];
                                forcedJackPotSlotReel[i][0] = System.Convert.ToInt32(three[0]);
                                forcedJackPotSlotReel[i][1] = System.Convert.ToInt32(three[1]);
                                forcedJackPotSlotReel[i][2] = System.Convert.ToInt32(three[2]);
                            }
                        }
                    }
                    if (json.Contains("select"))
                    {
                        list = json["select"] as System.Collections.IList;
                        if (list != null && list.Count > 0)
                        {
                            forcedSelectDir = new MapDefine.MoveDirect[list.Count];
                            for (int i = 0, max = list.Count; i < max; ++i)
                            {
                                forcedSelectDir[i] = (MapDefine.MoveDirect)(System.Convert.ToInt32(list[i]));
                            }
                        }
                    }
                    if (json.Contains("tips"))
                    {
                        list = json["tips"] as System.Collections.IList;
                        if (list != null && list.Count > 0)
                        {
                            forcedScenarioTips = new bool[list.Count];
                            for (int i = 0, max = list.Count; i < max; ++i)
                            {
                                // Any nonzero number marks that turn as having a scenario tip.
                                forcedScenarioTips[i] = System.Convert.ToInt32(list[i]) != 0;
                            }
                        }
                    }
                    if (json.Contains("skill"))
                    {
                        list = json["skill"] as System.Collections.IList;
                        if (list != null && list.Count > 0)
                        {
                            forcedSkillCharaIndex = new int[list.Count];
                            for (int i = 0, max = list.Count; i < max; ++i)
                            {
                                forcedSkillCharaIndex[i] = System.Convert.ToInt32(list[i]);
                            }
                        }
                    }
                }
            }

            // Cursors are raised to 0 if negative so the consuming getters never index below the
            // start of their arrays.
            if (save.data.Tutorial.TresureSlotIndex < 0)
                save.data.Tutorial.TresureSlotIndex = 0;

            if (save.data.Tutorial.JackpotSlotIndex < 0)
                save.data.Tutorial.JackpotSlotIndex = 0;

            if (save.data.Tutorial.SelectDirIndex < 0)
                save.data.Tutorial.SelectDirIndex = 0;

            if (save.data.Tutorial.TutorialTurn < 0)
                save.data.Tutorial.TutorialTurn = 0;
        }
    }

    /// <summary>
    /// The forced arrays and pending first-view tips are dropped; saveData and fTutorial are not
    /// changed.
    /// </summary>
    private void release()
    {
        forcedTresureSlotReel = null;
        forcedRouletteValue = null;
        forcedJackPotSlotReel = null;
        forcedSelectDir = null;
        forcedScenarioTips = null;
        forcedSkillCharaIndex = null;

        if (fmTipsDict != null)
        {
            fmTipsDict.Clear();
            fmTipsDict = null;
        }
    }

    /// <summary>
    /// サイコロandゴールでターンが進む時に呼ぶのです
    /// </summary>
    public void setNextTurn()
    {
        // Outside a tutorial the turn counter is not touched, so the turn-indexed getters keep
        // reading the same entry.
        if (fTutorial == false) return;

        var save = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata;
        save.data.Tutorial.TutorialTurn++; 
    }

    public string getForcedEventTipsTag()
    {
        if (forcedScenarioTips == null) return null;

        var save = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata;
        // Turn-indexed values are read, not consumed: repeated calls in one turn return the same
        // result until setNextTurn runs.
        int turn = save.data.Tutorial.TutorialTurn;
        if (turn < 0 || turn >= forcedScenarioTips.Length) return null;

        if (forcedScenarioTips[turn]){
            // The tag is one-based, so turn 0 with a true flag gives "Turn1".
            return "Turn" + (turn + 1);
        }
        return null;
    }

    public int getForcedSkillCharaIndex()
    {
        // -1 means no forced skill for this turn, either because no list was loaded or the turn is
        // past its end.
        if (forcedSkillCharaIndex == null) return -1;

        var save = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata;
        int turn = save.data.Tutorial.TutorialTurn;

        if (turn < 0 || turn >= forcedSkillCharaIndex.Length) return -1;
        Log.i(" +++ MapTutorialManager : getForcedSkillCharaIndex[" + turn + "] = " + forcedSkillCharaIndex[turn]);
        return forcedSkillCharaIndex[turn];
    }

    public int getForcedRouletteValue()
    {
        // Same turn lookup as the skill index; -1 means no forced roulette value.
        if (forcedRouletteValue == null) return -1;

        var save = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata;
        int turn = save.data.Tutorial.TutorialTurn;

        if (turn < 0 || turn >= forcedRouletteValue.Length) return -1;
        Log.i(" +++ MapTutorialManager : getForcedRouletteValue[" + turn + "] = " + forcedRouletteValue[turn]);
        return forcedRouletteValue[turn];
    }

    /// <summary>
    /// 次にルーレットすすめられる係数を取得
    /// </summary>
    /// <returns></returns>
    public MapReelData.IconType getForcedTresureSlotReel()
    {
        if (forcedTresureSlotReel == null) return MapReelData.IconType.NoData;

        var save = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata;
        // Once the cursor reaches the end, NoData is returned and the cursor stops advancing.
        if (save.data.Tutorial.TresureSlotIndex >= forcedTresureSlotReel.Length) return MapReelData.IconType.NoData;

        int index = save.data.Tutorial.TresureSlotIndex;
        // The cursor is saved in the sugoroku save data, so the sequence continues where it left
        // off across reloads, and each call uses up one entry.
        save.data.Tutorial.TresureSlotIndex++;

        return forcedTresureSlotReel[index];
    }

    /// <summary>
    /// 次にJPチャンスが止まる絵柄を取得
    /// </summary>
    /// <returns></returns>
    public int[] getForcedJackPotSlotReel()
    {
        if (forcedJackPotSlotReel == null) return null;

        var save = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata;
        // Returns null when the list is missing or used up; the returned array is the stored one
        // itself.
        if (save.data.Tutorial.JackpotSlotIndex >= forcedJackPotSlotReel.Length) return null;

        int index = save.data.Tutorial.JackpotSlotIndex;
        save.data.Tutorial.JackpotSlotIndex++;

        return forcedJackPotSlotReel[index];
    }

    /// <summary>
    /// 次に進む方角を取得
    /// </summary>
    /// <returns></returns>
    public MapDefine.MoveDirect getForcedSelectDir()
    {
        if (forcedSelectDir == null) return MapDefine.MoveDirect.None;

        var save = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata;
        // Same consuming cursor pattern as the treasure slot, with None once the list is used up.
        if (save.data.Tutorial.SelectDirIndex >= forcedSelectDir.Length) return MapDefine.MoveDirect.None;

        int index = save.data.Tutorial.SelectDirIndex;
        save.data.Tutorial.SelectDirIndex++;

        return forcedSelectDir[index];
    }


    //-------------------------------------------------
    // 最初に止まったマスのイベント情報
    public void addFirstViewMassEvent(MapEvent mEvent)
    {
        if (mEvent == null) return;

        MapTutorialManager.TipsType tips = MapTutorialManager.TipsType.None;
        // Only Spin events are recorded, as FirstDeath; any other event type returns without
        // changes.
        if (mEvent.eventType == MapEventDefine.MapEventType.Spin)
        {
            tips = MapTutorialManager.TipsType.FirstDeath;
        }
        else
        {
            return;
        }

        // リストに登録しておく
        if (fmTipsDict == null)
        {
            // Created on first use and set to null again by getFirstViewMassEvent once it is
            // empty.
            fmTipsDict = new Dictionary<TipsType, bool>();
        }
        // Recording the same tip twice leaves a single entry, so it is handed out once.
        fmTipsDict[tips] = true;
    }

    /// <summary>
    /// 最初に止まったマスイベントを返す
    /// </summary>
    /// <returns></returns>
    public TipsType getFirstViewMassEvent()
    {
        // 最初に止ったマスの情報がない
        if (fmTipsDict == null) return TipsType.None;

        TipsType retTips = TipsType.None;

        // フラグ
        if (fmTipsDict.ContainsKey(TipsType.FirstDeath))
        {
            retTips = TipsType.FirstDeath;
        }

        // 渡したらもういらない
        if (retTips != TipsType.None)
        {
            // A returned tip is removed, so it is handed out once; when nothing is left, the
            // dictionary is dropped and later calls return None until another Spin is recorded.
            fmTipsDict.Remove(retTips);
            if (fmTipsDict.Count <= 0)
            {
                fmTipsDict.Clear();
                fmTipsDict = null;
            }
        }

        return retTips;
    }

    /// <summary>
    /// マスのイベント種別から参照するヒントの種類を返す
    /// </summary>
    /// <param name="mEvent"></param>
    /// <returns></returns>
    public TipsType getTipsTypeOfMass(MapEvent mEvent)
    {
        if (mEvent == null) return TipsType.None;

        switch (mEvent.eventType)
        {
	    // Both treasure slot types share tip 0, the same value as MassTresureSlot.
	    case MapEventDefine.MapEventType.TresureSlot:				
	    case MapEventDefine.MapEventType.TresureSlotS:		return TipsType.TipsMassStart;
        
        case MapEventDefine.MapEventType.TresureBox:		return TipsType.MassTresureBox;
        case MapEventDefine.MapEventType.CharaBox:			return TipsType.MassCard;
        case MapEventDefine.MapEventType.Roulette:			return TipsType.MassRoulette;
        case MapEventDefine.MapEventType.Heal:				return TipsType.MassRecover;
       
        case MapEventDefine.MapEventType.EventPoint:		return TipsType.MassEventPoint;
      }

        // Event types not listed in the switch get no tip.
        return TipsType.None;
    }

    //---------------------------------------------
    /// <summary>
    /// Tipsメッセージ閲覧済み
    /// </summary>
    public bool isTipsFinished(TipsType tips)
    {
        // Without save data every tip counts as seen, so getTipsScript returns null and never
        // writes a flag.
        if (saveData == null) return true;
        if (tips == TipsType.None) return true;
        // 進捗度ﾌﾗｸﾞ
        // Tip ind is bit ind of the flags, the layout AppSave converts older saves to.
        int ind = (int)tips;

        // Tipsの最初以降かつﾁｭｰﾄﾘｱﾙ中以外でﾌﾗｸﾞが経ってたら”閲覧済み”
        if ((tips == TipsType.FirstSelectDirSt1 || tips == TipsType.FirstActiveSkill || (int)tips >= (int)TipsType.TutorialStage1))
        {
            // These tips skip the saved flag, so during a tutorial they are reported as unseen
            // every time they are asked for.
            if (fTutorial == false) return true;

        }
        else
        {
            // For example MassRoulette checks bit 2 of TipsViewFlg.
            if (BitFlag.Get(saveData.TipsViewFlg, ind))
                return true;
        }

        return false;
    }

    public string getTipsScript(TipsType tips)
    {
        // 既読済みは何も返さない
        if (isTipsFinished(tips))
            return null;


        // The seen check above runs on the requested tip, and the replacement below only picks
        // which variant's script and flag bit are used.
        if (tips == TipsType.FirstSelectDirSt1)
        {
            if (SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Tutorial.SelectDirIndex > 0)
            {
                tips = TipsType.SecondSelectDirSt1;
            }
            if (SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Stage > 0)
            {
                // The same distance from FirstSelectDirSt1 is kept on stage 2, so 35 becomes 37
                // and 36 becomes 38.
                tips = (TipsType)((int)TipsType.FirstSelectDirSt2 + ((int)tips - (int)TipsType.FirstSelectDirSt1));
            }
        }


        // saveData is non-null here, because isTipsFinished returns true when it is null.
        int ind = (int)tips;
        // 進捗度ﾌﾗｸﾞ立てﾙ
        // The flag is set on the resolved tip before the file name is returned.
        BitFlag.Set(ref saveData.TipsViewFlg, ind);

        // 実際にマス用/マップ用に合わせて調整
        if (ind < (int)TipsType.TipsMassMax)
        {
            // For example MassRoulette gives "TipsMass_02.txt".
            return "TipsMass_" + string.Format("{0:D2}.txt", ind);
        }
        else
        {
            // Map tips are numbered from 0 in their own files, so FirstSelectDirSt2 (37) gives
            // "TipsMap_05.txt".
            ind -= (int)TipsType.TipsMassMax;
            return "TipsMap_" + string.Format("{0:D2}.txt", ind);
        }
    }
}
