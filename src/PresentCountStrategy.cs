/*
 * Fetches the number of pending presents. A shared instance is passed to PresentBoxApiBroker,
 * which later calls Execute or Fail to store the count and end the request. The static helpers
 * wrap this for callers without a broker. connectPresentCount creates a temporary GameObject with
 * a broker and starts the request. waitConnectPresentCount is polled until it stops returning -1,
 * and at that point it destroys the temporary object and the shared instance.
 */
using System;
using System.Collections;
using UnityEngine;
using Sugoroku.Api;
using Sugoroku.Api.PresentBox;

public class PresentCountStrategy : IPresentStrategy
{
    /// <summary>
    /// プレゼントBOX用インスタンス
    /// </summary>
    private static PresentCountStrategy instance;
    /// <summary>
    /// インスタンスを取得する。
    ///  存在しなければ新規作成する。
    /// </summary>
    /// <returns>インスタンス</returns>
    public static PresentCountStrategy getInstance()
    {
        if (instance == null)
        {
            instance = new PresentCountStrategy();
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
            instance = null;
        }
    }

    private Boolean fConnect;
    private int count;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
        count = 0;
        fConnect = false;
    }

    /// <summary>
    /// 接続
    /// </summary>
    /// <param name="apiBroker">apiブローカー</param>
    public void Connection(PresentBoxApiBroker apiBroker)
    {
        Initialize();
        if (apiBroker == null)
        {
            return;
        }
        fConnect = true;
        apiBroker.RequestPresentCount(this, false);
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
    public void Execute(IDictionary result)
    {
        // プレゼント数取得
        if (result != null && result.Contains("count"))
        {
            // A response without a count key leaves count at 0 from Initialize.
            count = Convert.ToInt32(result["count"]);
            Log.i("PresentCountStrategy: count=" + count);
        }
        fConnect = false;
    }
    /// <summary>
    /// エラー処理
    /// </summary>
    /// <param name="exception">エラー内容</param>
    public String Fail(ApiException exception)
    {
        // Failure reports 0, so the polling helper returns 0 rather than -1.
        count = 0;
        fConnect = false;
        return null;
    }

    public int getCount()
    {
        return count;
    }

    /// <summary>
    /// A non-null pbBroker means a helper request is running. pbCount keeps the last result and is
    /// -1 until one arrives.
    /// </summary>
    private static PresentBoxApiBroker pbBroker;
    private static int pbCount = -1;
    /// <summary>
    /// プレゼント取得ユーザー情報API接続用ヘルパー関数
    /// </summary>
    public static void connectPresentCount()
    {
        // A call while a request is running does nothing, so only one temporary broker exists at a
        // time.
        if (pbBroker != null)
        {
            return;
        }
        GameObject localObj = new GameObject();

        localObj.name = "TempPresentBoxApiBroker";
        pbBroker = localObj.AddComponent<PresentBoxApiBroker>();
        pbCount = -1;

        PresentCountStrategy.getInstance().Connection(pbBroker);
    }
    private static void deleteConnectPresentCount()
    {
        if (pbBroker != null)
        {
            GameObject localObj = pbBroker.gameObject;
        
            pbBroker = null;
            UnityEngine.Object.Destroy(localObj);
            deleteInstance();
        }
    }
    public static void deleteConnectPresentCount(PresentBoxApiBroker broker)
    {
        if (broker == null)
        {
            return;
        }
        if (pbBroker == null)
        {
            return;
        }

        // Only the helper's own broker object triggers cleanup; other brokers are ignored.
        if (broker.gameObject.Equals(pbBroker.gameObject))
        {
            deleteConnectPresentCount();
        }
    }
    /// <summary>
    /// プレゼント取得ユーザー情報API結果取得用ヘルパー関数
    /// </summary>
    /// <returns>
    ///  成功時は取得できたプレゼント数を返す。
    ///  失敗時は0を返す。
    ///  未実行時は-1を返す。
    /// </returns>
    public static int waitConnectPresentCount()
    {
        if (pbBroker == null)
        {
            // After cleanup the cached result keeps being returned: a count of 4 stays 4 on later
            // calls until connectPresentCount resets it to -1.
            return pbCount;
        }

        if (getInstance().isConnection())
        {
            return -1;
        }

        pbCount = getInstance().getCount();

        // Destroys the temporary object and the shared instance, so the next request starts from a
        // fresh, zeroed instance.
        deleteConnectPresentCount();
        return pbCount;
    }
}
