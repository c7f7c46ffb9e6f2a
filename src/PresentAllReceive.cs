/*
 * Receives every pending present through the present box API and applies each reward to the local
 * user data. Connection hands a lazily created shared instance to PresentBoxApiBroker, and the
 * broker's later call to Execute or Fail ends the request. Callers poll isConnection until it
 * turns false, then read isSuccess and getDataList. Execute lists each present and adds its card,
 * medals, rings or stones to the user, refreshing the header display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sugoroku.Api.PresentBox;
using Sugoroku.Api.Db.User;
using Sugoroku.Card;

public class PresentAllReceive : IPresentListStrategy
{
    /// <summary>
    /// Fail returns this value, which is null.
    /// </summary>
    private const String FAIL_TEST_JSON = null;

    private static PresentAllReceive instance = null;
    /// <summary>
    /// インスタンスを取得する。
    ///  存在しなければ新規作成する。
    /// </summary>
    /// <returns>インスタンス</returns>
    public static PresentAllReceive getInstance()
    {
        if (instance == null)
        {
            instance = new PresentAllReceive();
            // Initialize runs once on creation, so the list exists before the first Connection.
            instance.Initialize();
        }
        return instance;
    }
    /// <summary>
    /// インスタンス削除
    /// </summary>
    public static void deleteInstance()
    {
        if (instance != null)
        {
            instance.clearData();
            instance = null;
        }
    }

    private bool fConnect;
    private bool fSuccess;

    private List<PresentData> pDataList;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
        // Keeps the existing list object but empties it, so results from an earlier request never
        // mix with the next one.
        clearData();
        if (pDataList == null)
        {
            pDataList = new List<PresentData>();
        }
        fSuccess = false; // 成功可否

        fConnect = false; // 接続中
    }

    /// <summary>
    /// 接続
    /// </summary>
    /// <param name="apiBroker">apiブローカー</param>
    /// <param name="fTutorial">チュートリアルフラグ</param>
    public void Connection(PresentBoxApiBroker apiBroker, Boolean fTutorial)
    {
        // With a null broker the reset state stays, so isConnection and isSuccess are both false
        // straight away.
        Initialize();
        if (apiBroker == null)
        {
            return;
        }
        // Set before the request, so isConnection reports true until Execute or Fail clears it.
        fConnect = true;
        apiBroker.RequestAllPresentReceive(this, fTutorial);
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
        // The response holds a success dictionary whose values are each one present. If the key is
        // missing or its value is not a dictionary, nothing is listed, fSuccess stays false and
        // only the connection flag is cleared.
        if (DictionaryConverter.isExistKey(result, "success"))
        {
            result = result["success"] as IDictionary;
            if (result != null)
            {
                // These are fetched once before the loop. Any of them may be null, and each reward
                // case then skips that part of the update while still listing the present.
                CardApplicationContext cardCtxt = ObjectAccess.getCardContext();
                UserApiBroker userBroker = ObjectAccess.getUserBroker();
                HeaderConfig hConfig = ObjectAccess.getMainHeaderConfig();
                UserStoneApiBroker stoneBroker = ObjectAccess.getStoneBroker();

                foreach (IDictionary entity in result.Values)
                {
                    PresentTableEntity pEntity = PresentTableEntity.createInstance(entity, dateFormat);
                    // Entries that fail to parse are skipped and not listed. Types other than the
                    // four below are listed without changing user data.
                    if (pEntity != null)
                    {
                        PresentData pData = new PresentData(pEntity);
                        pDataList.Add(pData);
                        // ユーザーデータ更新
                        switch (pEntity.PType)
                        {
                            case PresentTableEntity.PresentType.Card:
                                if (pEntity.CardInfo != null && cardCtxt != null)
                                {
                                    cardCtxt.AddUserCard(pEntity.CardInfo);
                                }
                                break;
                            case PresentTableEntity.PresentType.Medal:
                                if (userBroker != null)
                                {
                                    // Rewards add Value1 to the current total; for example, 100
                                    // medals plus a Value1 of 50 gives 150. SetParameter then
                                    // refreshes the header.
                                    userBroker.userStatusTableEntity.Medal += pEntity.Value1;
                                }
                                if (hConfig != null)
                                {
                                    hConfig.SetParameter();
                                }
                                break;
                            case PresentTableEntity.PresentType.Soul:
                                if (userBroker != null)
                                {
                                    userBroker.userStatusTableEntity.Ring += pEntity.Value1;
                                }
                                if (hConfig != null)
                                {
                                    hConfig.SetParameter();
                                }
                                break;
                            case PresentTableEntity.PresentType.Stone:
                                if (stoneBroker != null)
                                {
                                    // Stones raise both the total and the free count by the same
                                    // amount.
                                    stoneBroker.userStoneTableEntity.StoneNum += pEntity.Value1;
                                    stoneBroker.userStoneTableEntity.FreeStoneNum += pEntity.Value1;
                                }
                                // Stoneの場合はヘッダコンフィグの表示のみ変更する。
                                if (hConfig != null)
                                {
                                    hConfig.SetParameter();
                                }
                                break;
                        }
                    }
                }
                // Set as soon as the success dictionary is present, even when it holds no
                // presents.
                fSuccess = true;
            }
        }
        fConnect = false;
    }
    /// <summary>
    /// エラー処理
    /// </summary>
    /// <param name="exception">エラー内容</param>
    public String Fail(Sugoroku.Api.ApiException exception)
    {
        fConnect = false;
        return FAIL_TEST_JSON;
    }
    /// <summary>
    /// 成功可否
    /// </summary>
    public Boolean isSuccess()
    {
        return fSuccess;
    }

    /// <summary>
    /// Returns null for an empty result; otherwise returns a new array copied from the list.
    /// </summary>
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
