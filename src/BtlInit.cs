/*
 * Moves battle data between the board-game save and the battle save held by SaveManager. A static
 * list of enemy IDs set through SetEnemyID chooses which rows of EnemyApiBroker.EnemyList become
 * the battle's enemies. DataSetMap2Btl must run first: it copies player units, HP and enemy stats
 * into btldata, sets the first enemy's attack values on BtlHeader and clears the battle rewards.
 * SetEnemy then recomputes attacks and the round label when play moves to another enemy index.
 * DataSetBtl2Map writes the HP back and adds the battle's boxes, cards, EXP and medals to the
 * board-game bonus totals.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Sugoroku.Api.Db.Master;
using Sugoroku.Card;

/// <summary>
/// BtlInit
/// </summary>
public class BtlInit : MonoBehaviour
{
    /// <summary>
    /// Static, so the IDs stay set across instances and scenes until the next SetEnemyID call
    /// replaces them; DataSetMap2Btl and SetEnemy both read it by enemy slot index.
    /// </summary>
    static List<int> BtlEnemyID = new List<int>();

    public static void SetEnemyID(int ID)
    {
        // Wraps the single ID in an array so that both overloads share the same replace-the-list
        // behaviour.
        SetEnemyID(new int[] { ID });
    }

    public static void SetEnemyID(int[] ID)
    {
        // Cleared first, so each call replaces the previous encounter's IDs rather than adding to
        // them; an empty array leaves no enemies.
        BtlEnemyID.Clear();
        for (int i = 0; i < ID.Length; i++)
        {
            BtlEnemyID.Add(ID[i]);
        }
    }

    public static int GetEnemyID(int ID)
    {
        // The argument is a slot position in the list, not an enemy ID; a position past the last
        // stored ID throws.
        return BtlEnemyID[ID];
    }

    /// <summary>
    /// マップバトルのデータセット
    /// </summary>
    public void DataSetMap2Btl()
    {
        // バトルデータ初期化
        // PlayerのHP等は前ステージから引き継ぐ必要があるので
        // バトルに入る前に常駐セーブデータから値を作ってバトルデータにセットしておく
        SaveManager.Instance.btldata.data.PlayerParam = null;
        // Always six player slots, copied by position, so sugorokudata.data.PlayerParam needs at
        // least six entries.
        SaveManager.Instance.btldata.data.PlayerParam = new SaveManager.BtlData.PlayerUnitParameter[6];

        for (int i = 0; i < 6; i++)
        {
            SaveManager.Instance.btldata.data.PlayerParam[i] = new SaveManager.BtlData.PlayerUnitParameter();
            SaveManager.Instance.btldata.data.PlayerParam[i].Attack = SaveManager.Instance.sugorokudata.data.PlayerParam[i].Attack;
            SaveManager.Instance.btldata.data.PlayerParam[i].CardId = SaveManager.Instance.sugorokudata.data.PlayerParam[i].CardId;
            SaveManager.Instance.btldata.data.PlayerParam[i].HpRevise = SaveManager.Instance.sugorokudata.data.PlayerParam[i].HpRevise;
            SaveManager.Instance.btldata.data.PlayerParam[i].AtkRevise = SaveManager.Instance.sugorokudata.data.PlayerParam[i].AtkRevise;
            SaveManager.Instance.btldata.data.PlayerParam[i].exist = SaveManager.Instance.sugorokudata.data.PlayerParam[i].exist;
            SaveManager.Instance.btldata.data.PlayerParam[i].Kind = SaveManager.Instance.sugorokudata.data.PlayerParam[i].Kind;
            SaveManager.Instance.btldata.data.PlayerParam[i].skillLevel = SaveManager.Instance.sugorokudata.data.PlayerParam[i].skillLevel;
            // Status conditions are not carried over from the board game; every player unit starts
            // the battle with none.
            SaveManager.Instance.btldata.data.PlayerParam[i].cond.Clear();
        }
        SaveManager.Instance.btldata.data.TotalHp = SaveManager.Instance.sugorokudata.data.TotalHp;
        SaveManager.Instance.btldata.data.TotalMaxHp = SaveManager.Instance.sugorokudata.data.TotalMaxHp;
        // TotalHp and TotalMaxHp carry over from the board game, while NowHp starts the battle at
        // zero.
        SaveManager.Instance.btldata.data.NowHp = 0;

        // エネミーのパラメータに値を入れる
        SaveManager.Instance.btldata.data.EnemyIndex = 0;
        SaveManager.Instance.btldata.data.EnemyParam = null;
        // Four enemy slots are always allocated and filled with default objects, so slots with no
        // matching ID keep default values.
        SaveManager.Instance.btldata.data.EnemyParam = new SaveManager.BtlData.EnemyUnitParameter[4];
        for (int i = 0; i < SaveManager.Instance.btldata.data.EnemyParam.Length; i++)
        {
            SaveManager.Instance.btldata.data.EnemyParam[i] = new SaveManager.BtlData.EnemyUnitParameter();
        }

        // EnemyList is indexed by ID minus one below, so each ID in BtlEnemyID must be 1 or more
        // and no larger than the list's count.
        List<EnemyTableEntity> enemy_list = GameObject.Find("EnemyApiBroker").GetComponent<EnemyApiBroker>().EnemyList;
        List<EnemyDropEntity> drop_list = GameObject.Find("EnemyApiBroker").GetComponent<EnemyApiBroker>().DropList;

        // 体験チュートリアルの場合は判定を分ける
        if (GlobalTutorial.IsTutorial && SaveManager.Instance.sugorokudata.data.Stage == 0)
        {
            // The tutorial's first stage ignores BtlEnemyID and fills only slot 0 with fixed
            // values; slots 1 to 3 stay default.
            SaveManager.BtlData.EnemyUnitParameter enemy_param = SaveManager.Instance.btldata.data.EnemyParam[0];
            enemy_param.CardId = 217;
            enemy_param.HitPoint = 218900;
            enemy_param.MaxHitPoint = 218900;
            enemy_param.Attack = 30000;
            enemy_param.Defence = 0;
            enemy_param.HpRevise = 1.0f;
            enemy_param.AtkRevise = 1.0f;
            enemy_param.Name = "冥王の娘　オディール";
            enemy_param.exist = true;
            enemy_param.Kind = 5;
            enemy_param.Boss = true;
            enemy_param.DropId = 0;
            enemy_param.PatternId = 0;
            enemy_param.DropPercent = 0;
            enemy_param.EXP = 160;
            enemy_param.Medal = 3000;
            enemy_param.EventPoint= 0;

            // Fixed multipliers take the place of the pattern table; with Attack 30000, attacks[0]
            // is 15000, attacks[1] is 3000 and attacks[3] is 30000, while attacks[2] is a flat
            // 21000.
            int[] attacks = new int[6];
            attacks[0] = (int)((float)enemy_param.Attack * 0.5f);
            attacks[1] = (int)((float)enemy_param.Attack * 0.1f);
            attacks[2] = 21000;
            attacks[3] = (int)((float)enemy_param.Attack * 1.0f);
            attacks[4] = (int)((float)enemy_param.Attack * 0.28f);
            attacks[5] = (int)((float)enemy_param.Attack * 0.3f);

            BtlHeader.Instance.SetParam(attacks, false);
        }
        // 通常処理
        else
        {
            // One slot per stored ID, so more than four IDs would index past the four-slot
            // EnemyParam array; every enemy here is marked as a boss.
            for (int i = 0; i < BtlEnemyID.Count; i++)
            {
                EnemyTableEntity enemy_info = enemy_list[BtlEnemyID[i] - 1];
                SaveManager.BtlData.EnemyUnitParameter enemy_param = SaveManager.Instance.btldata.data.EnemyParam[i];
                enemy_param.CardId = (short)enemy_info.CardId;
                enemy_param.HitPoint = enemy_info.Hp;
                enemy_param.MaxHitPoint = enemy_info.Hp;
                enemy_param.Attack = enemy_info.Atk;
                enemy_param.Defence = enemy_info.Def;
                enemy_param.HpRevise = 1.0f;
                enemy_param.AtkRevise = 1.0f;
                enemy_param.Name = enemy_info.Name;
                enemy_param.exist = true;
                enemy_param.Kind = (byte)enemy_info.Attribute;
                enemy_param.Boss = true;
                enemy_param.DropId = enemy_info.LotId;
                enemy_param.PatternId = enemy_info.PatternId;
                enemy_param.DropPercent = enemy_info.ProbabilityDrop;

                // Collects every drop-table row sharing the enemy's LotId, so an enemy may get
                // several prizes or none.
                enemy_param.DropPrize.Clear();
                for (int j = 0; j < drop_list.Count; j++)
                {
                    if (drop_list[j].LotId == enemy_info.LotId)
                    {
                        SaveManager.BtlData.DropParameter dropParam = new SaveManager.BtlData.DropParameter();
                        dropParam.ObjectNo = drop_list[j].ObjectId;
                        dropParam.Num = drop_list[j].ObjectNum;
                        dropParam.Rate = drop_list[j].Probability;
                        Log.i(" ====>>> BtlInit Enemy DropPrize[" + enemy_param.DropPrize.Count + "]:" + dropParam.ObjectNo + "/" + dropParam.Num + "/" + dropParam.Rate);
                        enemy_param.DropPrize.Add(dropParam);
                    }
                }

                CardApplicationContext card_mgr = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
                // A SkillId_1 of 0 means no skill, and the enemy keeps the default skill value of
                // its newly created parameter object.
                if (enemy_info.SkillId_1 != 0)
                {
                    SkillTableEntity tmpSkill = card_mgr.SkillDictionary[(uint)enemy_info.SkillId_1];
                    enemy_param.skill = tmpSkill;
                }

                // EXP, Medal and EventPoint are narrowed to short, so table values outside the
                // short range wrap around.
                enemy_param.EXP = (short)enemy_info.Exp;
                enemy_param.Medal = (short)enemy_info.Medal;
                enemy_param.EventPoint = (short)enemy_info.EventPoint;

                // EnemyIndex was set to 0 above, so attacks are built only for the first enemy;
                // the others get theirs later through SetEnemy.
                if (i == SaveManager.Instance.btldata.data.EnemyIndex)
                {
                    EnemyPatternEntity petternInfo = GameObject.Find("EnemyApiBroker").GetComponent<EnemyApiBroker>().PetternList[enemy_info.PatternId - 1];
                    List<EnemyActionEntity> actionList = GameObject.Find("EnemyApiBroker").GetComponent<EnemyApiBroker>().ActionList;

                    int[] attacks = new int[6];
                    // Each action's Value is a percentage of Attack; for example, Attack 2000 with
                    // an action Value of 150 gives 2000 × 1.5 = 3000. Action IDs are 1-based
                    // indexes into ActionList.
                    attacks[0] = (int)((float)enemy_param.Attack * ((float)actionList[petternInfo.Action1 - 1].Value / 100f));
                    attacks[1] = (int)((float)enemy_param.Attack * ((float)actionList[petternInfo.Action2 - 1].Value / 100f));
                    attacks[2] = (int)((float)enemy_param.Attack * ((float)actionList[petternInfo.Action3 - 1].Value / 100f));
                    attacks[3] = (int)((float)enemy_param.Attack * ((float)actionList[petternInfo.Action4 - 1].Value / 100f));
                    attacks[4] = (int)((float)enemy_param.Attack * ((float)actionList[petternInfo.Action5 - 1].Value / 100f));
                    attacks[5] = (int)((float)enemy_param.Attack * ((float)actionList[petternInfo.Action6 - 1].Value / 100f));

                    BtlHeader.Instance.SetParam(attacks, false);
                }
            }
        }

        // 画面表示
        GameObject o = GameObject.Find("EnemyRound");
        // EnemyIndex was reset to 0 above, so the label and EnemyNowHp use the first enemy.
        o.GetComponent<UILabel>().text = "Round " + (SaveManager.Instance.btldata.data.EnemyIndex + 1).ToString() + "/" + SaveManager.Instance.btldata.GetBossCount().ToString();

        // 敵の現在のHPを初期化
        SaveManager.Instance.btldata.data.EnemyNowHp = SaveManager.Instance.btldata.data.EnemyParam[SaveManager.Instance.btldata.data.EnemyIndex].HitPoint;


        // バトルで獲得したアイテムなどのデータを初期化
        SaveManager.Instance.btldata.data.box.BoxRed = 0;
        SaveManager.Instance.btldata.data.box.BoxSilver = 0;
        SaveManager.Instance.btldata.data.box.BoxGold = 0;
        SaveManager.Instance.btldata.data.box.BoxPlatinum = 0;
        SaveManager.Instance.btldata.data.box.BoxRainbow = 0;

        SaveManager.Instance.btldata.data.card.CardRed = 0;
        SaveManager.Instance.btldata.data.card.CardSilver = 0;
        SaveManager.Instance.btldata.data.card.CardGold = 0;
        SaveManager.Instance.btldata.data.card.CardPlatinum = 0;
        SaveManager.Instance.btldata.data.card.CardRainbow = 0;

        SaveManager.Instance.btldata.data.SklUseRecord = 0;

        // These static counters live outside the save data, so they are cleared here alongside the
        // saved box and card counts.
        BtlDropObject.BoxNum = 0;
        BtlDropObjectCard.CardNum = 0;
        SaveManager.Instance.btldata.data.cond.Clear();

        return;
    }

    /// <summary>
    /// Recomputes attack values and the round label for the enemy at the given slot, but does not
    /// change EnemyIndex or EnemyNowHp.
    /// </summary>
    public void SetEnemy(int index)
    {
        List<EnemyTableEntity> enemy_list = GameObject.Find("EnemyApiBroker").GetComponent<EnemyApiBroker>().EnemyList;
        EnemyTableEntity enemy_info = enemy_list[BtlEnemyID[index] - 1];
        // The base Attack comes from the slot passed in, while the rate below reads conditions
        // from the slot at the current EnemyIndex.
        SaveManager.BtlData.EnemyUnitParameter enemy_param = SaveManager.Instance.btldata.data.EnemyParam[index];

        EnemyPatternEntity petternInfo = GameObject.Find("EnemyApiBroker").GetComponent<EnemyApiBroker>().PetternList[enemy_info.PatternId - 1];
        List<EnemyActionEntity> actionList = GameObject.Find("EnemyApiBroker").GetComponent<EnemyApiBroker>().ActionList;

        int[] attacks = new int[6];

	    // The rate starts at 100 percent, is raised by condition 1 and lowered by condition 2;
	    // with values 20 and 10, the rate is 110 and each attack is multiplied by 1.1.
	    float rate = 100f;
	    rate += SaveManager.Instance.btldata.data.EnemyParam[SaveManager.Instance.btldata.data.EnemyIndex].cond.GetValue(1);
	    rate -= SaveManager.Instance.btldata.data.EnemyParam[SaveManager.Instance.btldata.data.EnemyIndex].cond.GetValue(2);
	
        // Example: Attack 1000, an action Value of 120 and a rate of 110 give 1000 × 1.2 × 1.1 =
        // 1320 after truncation toward zero.
        attacks[0] = (int)((float)enemy_param.Attack * ((float)actionList[petternInfo.Action1 - 1].Value / 100f) * ( rate / 100f));
        attacks[1] = (int)((float)enemy_param.Attack * ((float)actionList[petternInfo.Action2 - 1].Value / 100f) * ( rate / 100f));
        attacks[2] = (int)((float)enemy_param.Attack * ((float)actionList[petternInfo.Action3 - 1].Value / 100f) * ( rate / 100f));
        attacks[3] = (int)((float)enemy_param.Attack * ((float)actionList[petternInfo.Action4 - 1].Value / 100f) * ( rate / 100f));
        attacks[4] = (int)((float)enemy_param.Attack * ((float)actionList[petternInfo.Action5 - 1].Value / 100f) * ( rate / 100f));
        attacks[5] = (int)((float)enemy_param.Attack * ((float)actionList[petternInfo.Action6 - 1].Value / 100f) * ( rate / 100f));

        BtlHeader.Instance.SetParam(attacks, false);

        // 画面表示
        GameObject.Find("EnemyRound").GetComponent<UILabel>().text = "Round " + (index + 1).ToString() + "/" + SaveManager.Instance.btldata.GetBossCount().ToString();


        return;
    }

    /// <summary>
    /// マップに帰ってきたときのデータセット
    /// </summary>
    public void DataSetBtl2Map()
    {
        // Only TotalHp returns to the board game; TotalMaxHp and the per-unit values copied in
        // DataSetMap2Btl are not written back.
        SaveManager.Instance.sugorokudata.data.TotalHp = SaveManager.Instance.btldata.data.TotalHp;

        // The bonus counts are added, not assigned, so calling this twice for one battle counts
        // the rewards twice.
        SaveManager.Instance.sugorokudata.data.Bonus.BoxRed += SaveManager.Instance.btldata.data.box.BoxRed;
        SaveManager.Instance.sugorokudata.data.Bonus.BoxSilver += SaveManager.Instance.btldata.data.box.BoxSilver;
        SaveManager.Instance.sugorokudata.data.Bonus.BoxGold += SaveManager.Instance.btldata.data.box.BoxGold;
        SaveManager.Instance.sugorokudata.data.Bonus.BoxPlatinum += SaveManager.Instance.btldata.data.box.BoxPlatinum;
        SaveManager.Instance.sugorokudata.data.Bonus.BoxRainbow += SaveManager.Instance.btldata.data.box.BoxRainbow;

        SaveManager.Instance.sugorokudata.data.Bonus.CharaRed += SaveManager.Instance.btldata.data.card.CardRed;
        // Card colours map onto differently named bonus fields: silver goes to CharaWhite and
        // platinum to CharaBlack.
        SaveManager.Instance.sugorokudata.data.Bonus.CharaWhite += SaveManager.Instance.btldata.data.card.CardSilver;
        SaveManager.Instance.sugorokudata.data.Bonus.CharaGold += SaveManager.Instance.btldata.data.card.CardGold;
        SaveManager.Instance.sugorokudata.data.Bonus.CharaBlack += SaveManager.Instance.btldata.data.card.CardPlatinum;
        SaveManager.Instance.sugorokudata.data.Bonus.CharaRainbow += SaveManager.Instance.btldata.data.card.CardRainbow;

        int exp = 0;
        int medal = 0;
        // Sums EXP and medals over the first GetBossCount slots without checking whether each
        // enemy was defeated.
        for (int i = 0; i < SaveManager.Instance.btldata.GetBossCount(); i++)
        {
            exp += SaveManager.Instance.btldata.data.EnemyParam[i].EXP;
            medal += SaveManager.Instance.btldata.data.EnemyParam[i].Medal;
        }
        SaveManager.Instance.sugorokudata.data.Bonus.Exp += exp;
        SaveManager.Instance.sugorokudata.data.Bonus.Medal += medal; 

        return;
    }
}
