/*
 * Fetches the rank master from "user/rank" and indexes it by rank. Callers poll isFinish, which
 * each request clears and the response handler sets. The lookups treat next_exp as the cumulative
 * experience needed to leave a rank, so experience within a rank is the total minus the previous
 * rank's next_exp.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Db.Master;

/// <summary>
/// ユーザーランクのマスタ (ランクごとの必要経験値とランクアップ報酬) を取得する。
/// </summary>
public class UserRankApiBroker : Sugoroku.Api.ApiBroker
{
    private const string PATH_RANK_LIST = "user/rank";

    /// <summary>ランクごとのマスタ (取得するまで null)</summary>
    public Dictionary<int, RankTableEntity> RankTable { get; private set; }

    public bool isFinish { get; private set; }

    public void RequestRecoverGet()
    {
        // Cleared first so that pollers wait for this request rather than an earlier one.
        isFinish = false;
        StartCoroutine(GetJSON(PATH_RANK_LIST, new Action<string>(RespondRecoverGet), (IDictionary<string, string>)null));
    }

    private void RespondRecoverGet(string json)
    {
        // A null parse leaves RankTable as it was but still sets isFinish, so waiters don't hang.
        IDictionary jsonRoot = (IDictionary)MiniJSON.Json.Deserialize(json);
        if (jsonRoot != null)
        {
            Dictionary<int, RankTableEntity> table = new Dictionary<int, RankTableEntity>();
            // Root keys are ignored; each entry's own "rank" field becomes its key, and missing
            // fields read as 0.
            foreach (IDictionary rankDict in jsonRoot.Values)
            {
                DictionaryConverter converter = new DictionaryConverter(rankDict);
                RankTableEntity entity = new RankTableEntity();
                entity.rank = converter.convertInt("rank", 0);
                entity.exp = converter.convertInt("exp", 0);
                entity.next_exp = converter.convertInt("next_exp", 0);
                entity.stamina_max = converter.convertInt("stamina_max", 0);
                entity.deck_cost = converter.convertInt("deck_cost", 0);
                entity.friend_num = converter.convertInt("friend_num", 0);
                // Indexing rather than Add lets a duplicate rank overwrite the earlier entry
                // instead of throwing.
                table[entity.rank] = entity;
            }
            // Assigned only once the table is complete, so readers never see a half-built table.
            RankTable = table;
        }
        isFinish = true;
    }

    /// <summary>rank から次のランクになるのに必要な累計経験値 (マスタに無いランクは 0)</summary>
    public int GetNextLevelExp(int rank)
    {
        RankTableEntity entity;
        if (RankTable == null || !RankTable.TryGetValue(rank, out entity)) return 0;
        return entity.next_exp;
    }

    /// <summary>今のランクになってから得た経験値</summary>
    public int GetNowExp(int rank, long exp)
    {
        // Example: rank 5 with exp 1200, where rank 4's next_exp is 1000, gives 200.
        return (int)exp - GetNextLevelExp(rank - 1);
    }

    /// <summary>rank の次のランクのマスタ (ランクアップで増える値)</summary>
    public RankTableEntity GetNextLevelInfo(int rank)
    {
        RankTableEntity entity;
        // A missing next rank yields a default entity rather than null, so callers can read its
        // fields without a check.
        if (RankTable == null || !RankTable.TryGetValue(rank + 1, out entity)) return new RankTableEntity();
        return entity;
    }
}
