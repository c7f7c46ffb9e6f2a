/*
 * Adds connection-state tracking on top of ApiBroker. Request sets fConnect, bumps requestCount,
 * stores the caller's handler and starts the base GetJSON coroutine with Response as its JSON
 * callback. Response either flags failure when apiException is set, or deserializes the JSON with
 * MiniJSON, passes it to the stored handler and clears fConnect. OnConnect, which subclasses start
 * by its string name, calls execConnection once per frame while a request is open and then resets
 * everything through stopConnection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class ExApiBroker :Sugoroku.Api.ApiBroker
{
    // Response型.
    protected delegate void FuncResponse(object result);
    // Response用ファンクション.
    protected FuncResponse funcResponse;

    /**コネクションフラグ*/
    protected bool fConnect;
    /**失敗フラグ*/
    protected bool fFailed;
    /**リクエスト回数*/
    private int requestCount;

    /**
	 * [override] 破棄を通知.
	 */
    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Stopping after base teardown ensures no OnConnect loop or stored handler outlives the
        // component.
        stopConnection();
    }

    /**
     * コネクション実行用.
     */
    protected abstract void execConnection();

    /**
     * コネクション中かどうか.
     */
    public virtual bool isConnect()
    {
        return fConnect;
    }

    /**
     * 失敗しているかどうか.
     */
    public virtual bool isFailed()
    {
        return fFailed;
    }

    /**
     * コネクション停止.
     */
    public virtual void stopConnection()
    {
        // Only a coroutine started by the string name is stopped here. The GetJSON coroutine
        // started by Request keeps running, and when its Response arrives it finds funcResponse
        // null and only clears fConnect.
        StopCoroutine("OnConnect");

        fConnect = false;
        // Because fFailed is cleared here too, isFailed reads true only between a failed Response
        // and the next frame of OnConnect, which then ends and calls this method.
        fFailed = false;

        funcResponse = null;
    }

    /**
     * サーバーとのコネクション処理.
     */
    protected IEnumerator OnConnect()
    {
        while (isConnect())
        {
            yield return null;
            // The check follows the yield, so a failure flagged during the frame ends the loop
            // before execConnection runs again.
            if (fFailed)
            {
                break;
            }
            execConnection();
        }

        stopConnection();
    }

    /**
	 * Api request.
	 * @param	path			リクエストの行先.
	 * @param	cancelRetryErrorCode	リトライしないエラーコード.
	 * @param	response		API戻りハンドラ
	 */
    protected virtual void Request(string path, string queryKey, string queryValue, FuncResponse response, long[] cancelRetryErrorCode = null)
    {

        IDictionary<string, string> queryDict = null;
        // With a null key no query dictionary is built and queryValue is ignored.
        if (queryKey != null)
        {
            queryDict = new Dictionary<string, string>();
            queryDict.Add(queryKey, queryValue);
        }

        Request(path, queryDict, response, cancelRetryErrorCode);
    }

    /**
	 * Api request.
	 * @param	path			リクエストの行先.
	 * @param	queryDict		クエリ辞書
	 * @param	cancelRetryErrorCode	リトライしないエラーコード.
	 * @param	response		API戻りハンドラ
	 */
    protected virtual void Request(string path, IDictionary<string, string> queryDict, FuncResponse response, long[] cancelRetryErrorCode = null)
    {
        // 接続開始.
        fConnect = true;
        // Response compares this counter before and after calling the handler to see whether the
        // handler issued a new request.
        requestCount++;
        fFailed = false;

        // Response記憶.
        funcResponse = response;
        StartCoroutine(GetJSON(path, Response, queryDict, cancelRetryErrorCode));
    }

    /**
     * デフォルトJSONハンドラ.
     */
    protected virtual void Response(string json)
    {
        Log.i("Response JSON = " + json);

        // エラーチェック.
        if (apiException != null)
        {
            // fConnect stays true here; the OnConnect loop sees fFailed, stops and resets the
            // state.
            fFailed = true;
			return;
        }

        if (funcResponse != null)
        {
            object result = MiniJSON.Json.Deserialize(json);

            int count = requestCount;
            funcResponse(result);
            // Example: count is 5, the handler calls Request, which makes requestCount 6. The
            // mismatch returns early, so fConnect stays true for the newer request.
            if (count != requestCount)
            {
                return;
            }
        }

        fConnect = false;

    }
}
