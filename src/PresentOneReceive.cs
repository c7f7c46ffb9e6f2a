/*
 * Receives a single present by its id through the present box API and applies its reward to the
 * local user data. Connection resets state, stores the id and hands the shared instance to
 * PresentBoxApiBroker, whose later call to Execute or Fail ends the request. Execute succeeds only
 * when the present in the response has the requested id, and only then are cards, medals, rings or
 * stones added and the header refreshed. Callers poll isConnection and then read isSuccess.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sugoroku.Api.PresentBox;
using Sugoroku.Api.Db.User;
using Sugoroku.Card;

public class PresentOneReceive : IPresentListStrategy
{
    private const String FAIL_TEST_JSON = null;

    private static PresentOneReceive instance = null;
    /// <summary>
    /// インスタンスを取得する。
    ///  存在しなければ新規作成する。
    /// </summary>
    /// <returns>インスタンス</returns>
    public static PresentOneReceive getInstance()
    {
        if (instance == null)
        {
            instance = new PresentOneReceive();
            // Initialize runs once on creation, so the flags start false and the id starts at 0.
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
            // Unlike the all-receive strategy, nothing is cleared here; the next getInstance
            // builds a fresh instance.
            instance = null;
        }
    }

    private Boolean fConnect;
    private UInt32 presentId;
    private Boolean fSuccess;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
        presentId = 0; // 取得プレゼント番号
        fSuccess = false; // 成功可否

        fConnect = false; // 接続中
    }

    /// <summary>
    /// 接続
    /// </summary>
    /// <param name="apiBroker">apiブローカー</param>
    /// <param name="_presentId">プレゼント番号</param>
    public void Connection(PresentBoxApiBroker apiBroker, UInt32 _presentId)
    {
        Initialize();
        if (apiBroker == null)
        {
            return;
        }
        // The id is stored only after the null check, so a null broker leaves it at 0 with no
        // request running.
        presentId = _presentId;

        fConnect = true;
        apiBroker.RequestOnePresentReceive(this, presentId);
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
        if (result != null)
        {
            // The whole result is parsed as one present, with no wrapping success key.
            PresentTableEntity pEntity = PresentTableEntity.createInstance(result, dateFormat);
            if (pEntity != null)
            {
                // For example, requesting id 12 and getting back 12 succeeds, while getting back
                // 13 leaves fSuccess false and changes no user data.
                fSuccess = (presentId == pEntity.PresentId);
                if (fSuccess)
                {
                    UserApiBroker userBroker = ObjectAccess.getUserBroker();
                    HeaderConfig hConfig = ObjectAccess.getMainHeaderConfig();
                    UserStoneApiBroker stoneBroker = ObjectAccess.getStoneBroker();
                    // ユーザーデータ更新
                    switch (pEntity.PType)
                    {
                        case PresentTableEntity.PresentType.Card:
                            if (pEntity.CardInfo != null)
                            {
                                // The card context is looked up only for card rewards, and the
                                // card is added only when both the context and the card info
                                // exist.
                                CardApplicationContext cardCtxt = ObjectAccess.getCardContext();
                                if (cardCtxt != null)
                                {
                                    cardCtxt.AddUserCard(pEntity.CardInfo);
                                }
                            }
                            break;
                        case PresentTableEntity.PresentType.Medal:
                            if (userBroker != null )
                            {
                                // Adds Value1 to the current total. A null broker skips this step,
                                // but the header is still refreshed.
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
                                // Both the total and the free stone counts grow by Value1.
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
        }
        // Reached on every path through Execute, including a null or unparsable result, which
        // leaves fSuccess false.
        fConnect = false;
    }
    /// <summary>
    /// エラー処理
    /// </summary>
    /// <param name="exception">エラー内容</param>
    public String Fail(Sugoroku.Api.ApiException exception)
    {
        // Failure leaves fSuccess as Initialize set it, which is false.
        fConnect = false;
        return null;
    }
    /// <summary>
    /// 成功可否
    /// </summary>
    public Boolean isSuccess()
    {
        return fSuccess;
    }
}
