/*
 * Collects the list of pending presents from the present box API into a scene-level component.
 * Awake keeps the first instance as the shared one and removes duplicate components. Initialize
 * empties the list and marks a request as running; Execute or Fail then clears that flag, and
 * callers read getDataList afterwards. Execute also sets the shared PresentData.nowDate from the
 * response.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api;
using Sugoroku.Api.PresentBox;
using Sugoroku.Api.Db.User;

public class PresentListStrategy : MonoBehaviour, IPresentListStrategy
{
    public static PresentListStrategy instance = null;
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        if (instance != this)
        {
            // Destroy(this) removes only this component, not its GameObject.
            Destroy(this);
            return;
        }
        pDataList = new List<PresentData>();
        fConnect = false;
    }
    void OnDestroy()
    {
        // Only the registered instance clears the shared reference, so destroying a duplicate
        // leaves it intact.
        if (instance == this)
        {
            clearData();
            pDataList = null;
            instance = null;
        }
    }

    private List<PresentData> pDataList;

    private Boolean fConnect;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
        clearData();
        fConnect = true;
    }

    /// <summary>
    /// 接続中可否取得
    /// </summary>
    /// <returns>接続中なら真、接続してないなら偽。</returns>
    public Boolean isConnection()
    {
        return fConnect;
    }
    /// <summary>
    /// 実行
    /// </summary>
    /// <param name="result">結果</param>
    /// <param name="dateFormat">日付フォーマット</param>
    public void Execute(IDictionary result, string dateFormat)
    {
        DictionaryConverter dc = null;
        dc = new DictionaryConverter(result);
        DateTime date;
        if (DictionaryConverter.isExistKey(result, "date_time"))
        {
            date = dc.convertDate("date_time", dateFormat);
        }
        else
        {
            // Without a date_time key, the device clock is used as the current date.
            date = DateTime.Now;
        }
        dc = null;

        // This field is static, so every PresentData sees this date, not only the ones built here.
        PresentData.nowDate = date;

        // プレゼント
        if (DictionaryConverter.isExistKey(result, "present"))
        {
            result = result["present"] as IDictionary;
        }
        else
        {
            // A missing present key adds nothing, but the request still ends below.
            result = null;
        }

        if (result != null)
        {
            Log.i("=>PresentListStrategy Count=" + result.Count);
            foreach (IDictionary entity in result.Values)
            {
                Sugoroku.Api.Db.User.PresentTableEntity pEntity = PresentTableEntity.createInstance(entity, dateFormat);
                if (pEntity != null)
                {
                    PresentData pData = new PresentData(pEntity);
                    // Execute only appends, so the list grows across calls unless Initialize
                    // empties it first.
                    pDataList.Add(pData);
                }
            }
        }
        fConnect = false;
    }
    /// <summary>
    /// エラー処理
    /// </summary>
    /// <param name="exception">エラー内容</param>
    public String Fail(ApiException exception)
    {
        fConnect = false;
        return null;
    }

    public PresentData[] getDataList()
    {
        if (pDataList == null)
        {
            return null;
        }
        if (pDataList.Count <= 0)
        {
            return null;
        }
        return pDataList.ToArray();
    }
    /// <summary>
    /// 初期化
    /// </summary>
    public void clearData()
    {
        if (pDataList != null)
        {
            pDataList.Clear();
        }
    }
}
