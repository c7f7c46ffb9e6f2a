/*
 * Queues failed API requests by retry code and, once per frame, decides whether to resend them,
 * ask the user first, or send the player back to the title. Callers report each request's outcome
 * through the static retry method. Success, or an error listed as not retryable, drops the
 * request's entry; any other error adds or moves an entry and marks it as no longer in flight.
 * Update waits while a dialog is open or a resend is in flight. It then handles ReturnTitle,
 * NoConnect, RetryConfirm and RetryNoDialog in that order, and OnRetry resends entries and counts
 * the rounds.
 */
using Sugoroku.Api;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 再試行ポップアップ
/// </summary>
public class PopupRetryMenu : MonoBehaviour
{
    /// <summary>再試行コード</summary>
    public enum Code : int
    {
        Success = 0,		// リクエスト成功

        /// <summary>
        /// RetryNoDialog is set to 1, so RetryConfirm, ReturnTitle and NoConnect take 2, 3 and 4.
        /// Update checks them by its own order, not by value.
        /// </summary>
        RetryNoDialog = 1,	// ダイアログ無しで再試行
        RetryConfirm,		// ダイアログ有りで再試行
        ReturnTitle,		// タイトルに戻る
        NoConnect,			// 接続不可では、無限に再試行
    }

    /// <summary>
    /// The {0} placeholder in the retry and return-title messages is filled with the entry's
    /// errorCode through string.Format. The no-connection text has no placeholder and is shown as
    /// it is.
    /// </summary>
    protected const string ERROR_MESSAGE_RETRY = "通信エラーが発生しました\nリトライします。\n\nエラーコード：{0}";
    protected const string ERROR_MESSAGE_RETURN_TITLE = "通信エラーが発生しました\nタイトルに戻ります。\n\nエラーコード：{0}";
    protected const string ERROR_MESSAGE_NO_CONNECT = "接続できません。\n電波の状況または端末の設定をご確認の上、\n再度お試し下さい。";

    /// <summary>
    /// Compared with retryCount using &gt;=. The NoConnect branch of Update never checks it, so
    /// that case can repeat without limit.
    /// </summary>
    protected const byte RETRY_MAX = 3;


    /// <summary>ポップアップ表示用オブジェクト</summary>
    protected PopupMenu popupMenu;
    /// <summary>リトライ回数</summary>
    protected byte retryCount;
    /// <summary>リトライ情報</summary>
    protected Dictionary<Code, List<RetryData>> retryQue = new Dictionary<Code, List<RetryData>>();

    /// <summary>インスタンス</summary>
    protected static PopupRetryMenu instance = null;


    /// <summary>
    /// Returns true only when the request was queued for another attempt. A null
    /// cancelRetryErrorCode cancels nothing, while a 0 anywhere in it cancels retrying for every
    /// error code. Example: eCode 500 with {404, 500} returns false and drops any queued entry for
    /// this broker and path.
    /// </summary>
    public static bool retry(Code code, long eCode, ApiBroker broker, string _path, Action<string> cb, IDictionary<string, string> query, long[] cancelRetryErrorCode)
    {
        if (code == Code.Success)
        {
            // リクエスト成功
            if (instance != null)
            {
                instance.pop(broker, _path);
            }
            return false;
        }

        if (cancelRetryErrorCode != null)
        {
            for (int i = 0, max = cancelRetryErrorCode.Length; i < max; ++i)
            {
                if ((cancelRetryErrorCode[i] == 0) || (eCode == cancelRetryErrorCode[i]))
                {
                    // リトライ無しエラー
                    if (instance != null)
                    {
                        instance.pop(broker, _path);
                    }
                    return false;
                }
            }
        }

        createInstance();
        if (instance == null)
        {
            return false;
        }

        instance.push(code, eCode, broker, _path, cb, query);
        return true;
    }

    /// <summary>
    /// タイトル戻り
    /// </summary>
    /// <param name="eCode"></param>
    public static void popupTitleReturn(long eCode)
    {
        createInstance();

        if (instance != null)
        {
            // タイトル戻り
            RetryData rData = new RetryData();
            // The entry is shown at once and never queued. With no broker or path, Set keeps its
            // code as ReturnTitle, and only its errorCode reaches the message.
            rData.Set(Code.ReturnTitle, eCode, null, null, null, null);
            instance.popupReturnTitle(rData);
        }
    }

    /// <summary>
    /// Lazy singleton: a GameObject named PopupRetryMenu is created only while instance is null, so
    /// later calls reuse it.
    /// </summary>
    private static void createInstance()
    {
        if (instance == null)
        {
            var obj = new GameObject("PopupRetryMenu");
            if (obj != null)
            {
                instance = obj.AddComponent<PopupRetryMenu>();
            }
        }
    }

    private void OnDestroy()
    {
        // Only the registered singleton clears the queue and the static reference; destroying any
        // other copy of the component leaves them alone.
        if (this == instance)
        {
            clear();

            instance = null;
        }
    }

    private void Update()
    {
        // ダイアログ表示中は処理しない
        if (popupMenu != null)
        {
            return;
        }


        // リトライ情報が無ければ剪定
        if (retryQue.Count <= 0)
        {
            return;
        }

        // リトライ通信結果を待つ
        foreach (var value in retryQue.Keys)
        {
            List<RetryData> retryDataList = retryQue[value];
            if (retryDataList == null)
            {
                continue;
            }

            foreach (var data in retryDataList)
            {
                Log.i(data.path + ", " + data.fConnection);
                // fConnection is true from the moment RetryData.Retry sends until push reports a
                // new failure or pop removes the entry. Any entry still in flight therefore holds
                // back every dialog and resend for this frame.
                if (data.fConnection == true)
                {
                    return;
                }
            }
        }


        // ReturnTitle comes first and OnRetry never resends its entries; closing its dialog runs
        // OnReturnTitle.
        if (retryQue.ContainsKey(Code.ReturnTitle) && (retryQue[Code.ReturnTitle].Count > 0))
        {
            // タイトル戻りをポップ
            popupReturnTitle(retryQue[Code.ReturnTitle][0]);
            return;
        }


        RetryData rData = null;
        string message = null;

        // The no-connection dialog is shown directly, so it is not capped by RETRY_MAX.
        if (retryQue.ContainsKey(Code.NoConnect) && (retryQue[Code.NoConnect].Count > 0))
        {
            // 通信不可ダイアログ
            popupRetry(ERROR_MESSAGE_NO_CONNECT);
            return;
        }
        else if (retryQue.ContainsKey(Code.RetryConfirm) && (retryQue[Code.RetryConfirm].Count > 0))
        {
            // リトライ確認
            rData = retryQue[Code.RetryConfirm][0];
            popupRetryConfirm(rData, string.Format(ERROR_MESSAGE_RETRY, rData.errorCode));
            return;
        }
        else if (retryQue.ContainsKey(Code.RetryNoDialog) && (retryQue[Code.RetryNoDialog].Count > 0))
        {
            // ダイアログ無しのリトライ
            if (retryCount >= RETRY_MAX)
            {
                // リトライ回数超過
                rData = retryQue[Code.RetryNoDialog][0];
                popupReturnTitle(rData);
                return;
            }

            OnRetry();
            return;
        }
    }

    /// <summary>
    /// タイトルに戻るダイアログをポップ
    /// </summary>
    /// <param name="rData"></param>
    private void popupReturnTitle(RetryData rData)
    {
        // The close callback names OnReturnTitle as a string, so that method's name must match it.
        // If no menu is created, setPopupMenu does nothing; when called from Update, the entry
        // stays queued and the next frame tries again.
        var obj = PopupOkMenu.createInstance();
        if (obj != null)
        {
            obj.setBodyText(string.Format(ERROR_MESSAGE_RETURN_TITLE, rData.errorCode));
            obj.callBackClose.set(gameObject, "OnReturnTitle");
            obj.setFrameSize(PopupMenuFrame.SizeType.Small);
        }

        setPopupMenu(obj);
    }

    /// <summary>
    /// リトライ確認ダイアログをポップ
    /// </summary>
    /// <param name="rData"></param>
    /// <param name="message"></param>
    private void popupRetryConfirm(RetryData rData, string message)
    {
        // The cap is checked when the dialog would open. Example: confirmations appear at
        // retryCount 0, 1 and 2, and the failure after the third round shows the return-title
        // dialog instead.
        if (retryCount >= RETRY_MAX)
        {
            // リトライ回数超過
            popupReturnTitle(rData);
            return;
        }

        popupRetry(message);
    }

    /// <summary>
    /// リトライダイアログをポップ
    /// </summary>
    /// <param name="message"></param>
    private void popupRetry(string message)
    {
        var obj = PopupOkMenu.createInstance();
        if (obj != null)
        {
            obj.setBodyText(message);
            // Closing this dialog calls OnRetry by name, which resends every queued request.
            obj.callBackClose.set(gameObject, "OnRetry");
            obj.setFrameSize(PopupMenuFrame.SizeType.Small);
        }

        setPopupMenu(obj);
    }

    /// <summary>
    /// ポップアップを表示
    /// </summary>
    /// <param name="menu"></param>
    private void setPopupMenu(PopupMenu menu)
    {
        if (menu == null)
        {
            return;
        }

        // 現在表示中のポップアップは削除
        if (popupMenu != null)
        {
            // Only one dialog is kept, so an open one is destroyed before the new one takes its
            // place.
            UnityEngine.Object.Destroy(popupMenu.gameObject);
        }

        popupMenu = menu;
        popupMenu.SetPriority(200);
        // Parents the dialog under the first entry of UIRoot.list, so at least one UIRoot must
        // exist.
        MyUtils.setRelationShip(UIRoot.list[0].gameObject.transform, popupMenu.gameObject.transform, true);
    }

    /// <summary>
    /// リトライ情報を検索
    /// </summary>
    /// <param name="broker"></param>
    /// <param name="_path"></param>
    /// <returns></returns>
    protected RetryData search(ApiBroker broker, string _path)
    {
        // Linear scan over every list, matching both broker and path with Equals. Returns the
        // first hit, or null, which push treats as a first failure.
        foreach (var value in retryQue.Keys)
        {
            List<RetryData> retryDataList = retryQue[value];
            if (retryDataList == null)
            {
                continue;
            }

            foreach (var data in retryDataList)
            {
                if (data.apiBroker.Equals(broker) && data.path.Equals(_path))
                {
                    return data;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// リトライ情報を削除
    /// </summary>
    /// <param name="broker"></param>
    /// <param name="_path"></param>
    protected void pop(ApiBroker broker, string _path)
    {
        RetryData data = search(broker, _path);
        if (data != null)
        {
            // The entry sits in the list for its retryCode, because push moves it whenever the
            // code changes.
            retryQue[data.retryCode].Remove(data);
        }

        // すべて成功で、リトライ回数を初期化
        foreach (var value in retryQue.Keys)
        {
            List<RetryData> retryDataList = retryQue[value];
            if (retryDataList == null)
            {
                continue;
            }

            if (retryDataList.Count > 0)
            {
                // リトライ情報が1つでも残っていれば終了
                return;
            }
        }

        // Reached only when every list is empty or null, so one lingering failure keeps the round
        // count. Example: two entries at retryCount 2; after the first succeeds the count stays 2,
        // after the second it becomes 0.
        retryCount = 0;
    }

    /// <summary>
    /// リトライ情報を登録
    /// </summary>
    /// <param name="code"></param>
    /// <param name="broker"></param>
    /// <param name="_path"></param>
    /// <param name="cb"></param>
    /// <param name="query"></param>
    protected void push(Code code, long eCode, ApiBroker broker, string _path, Action<string> cb, IDictionary<string, string> query)
    {
        // A repeat failure for the same broker and path reuses its entry and moves it if the code
        // changed, so search finds a single entry per request.
        RetryData rData = search(broker, _path);
        if (rData == null)
        {
            // 初回のみ生成
            rData = new RetryData();
            rData.Set(code, eCode, broker, _path, cb, query);

            if (!retryQue.ContainsKey(code))
            {
                retryQue.Add(code, new List<RetryData>());
            }
            retryQue[code].Add(rData);
        }
        else if (rData.retryCode != code)
        {
            // リトライコードが変更された時は、棲み分けを行う
            retryQue[rData.retryCode].Remove(rData);
            rData.retryCode = code;

            if (!retryQue.ContainsKey(code))
            {
                retryQue.Add(code, new List<RetryData>());
            }
            retryQue[code].Add(rData);
        }

        // Clearing fConnection marks the resend as finished. Example: a RetryNoDialog resend fails
        // again, fConnection goes from true to false, and with retryCount 1 the next Update
        // resends once more.
        rData.errorCode = eCode;
        rData.fConnection = false;
    }

    /// <summary>
    /// リソソースをクリア
    /// </summary>
    protected void clear()
    {
        // 現在表示中のポップアップは削除
        if (popupMenu != null)
        {
            // Used by OnDestroy and OnReturnTitle: queued entries are dropped without being
            // resent, and the round count resets.
            UnityEngine.Object.Destroy(popupMenu.gameObject);
            popupMenu = null;
        }
        if (retryQue != null)
        {
            retryQue.Clear();
        }
        retryCount = 0;
    }

    private void OnReturnTitle()
    {
        // タイトルに戻る
        Log.i(" ++ PopupRetryMenu : OnReturnTitle");
        clear();

        MemoryChecker.returnTitle();
    }

    /// <summary>
    /// Called from Update for RetryNoDialog, and by name when a retry dialog closes. It resends
    /// NoConnect, RetryConfirm and RetryNoDialog entries and leaves ReturnTitle entries alone.
    /// </summary>
    private void OnRetry()
    {
        List<RetryData> retryDataList = null;       // リトライ対象のリスト

        // リトライ処理
        if (retryQue.ContainsKey(Code.NoConnect))
        {
            retryDataList = retryQue[Code.NoConnect];
            foreach (var item in retryDataList)
            {
                item.Retry();
            }
        }
        if (retryQue.ContainsKey(Code.RetryConfirm))
        {
            retryDataList = retryQue[Code.RetryConfirm];
            foreach (var item in retryDataList)
            {
                item.Retry();
            }
        }
        if (retryQue.ContainsKey(Code.RetryNoDialog))
        {
            retryDataList = retryQue[Code.RetryNoDialog];
            foreach (var item in retryDataList)
            {
                item.Retry();
            }
        }

        // One increment per call, however many entries were resent, so retryCount counts rounds,
        // not requests.
        retryCount++;

        // 現在表示中のポップアップは削除
        if (popupMenu != null)
        {
            // Removing the dialog lets Update, which skips while popupMenu is set, act again once
            // the resends finish.
            UnityEngine.Object.Destroy(popupMenu.gameObject);
            popupMenu = null;
        }
    }


    /// <summary>
    /// One queued request: what is needed to resend it (broker, path, callback, query), its current
    /// retry code, its last error code, and fConnection, which is true while a resend is in flight.
    /// </summary>
    protected class RetryData
    {
        public Code retryCode;
        public long errorCode;
        public bool fConnection;
        public ApiBroker apiBroker;
        public string path;
        public Action<string> callback;
        public IDictionary<string, string> queryDictionary;

        public RetryData()
        {
        }

        public void Set(Code code, long eCode, ApiBroker broker, string _path, Action<string> cb, IDictionary<string, string> query)
        {
            // A request without a broker or path cannot be resent, so its code is forced to
            // ReturnTitle. Example: Set(RetryConfirm, 500, null, ...) stores ReturnTitle.
            if ((broker == null) || (_path == null))
            {
                code = Code.ReturnTitle;
            }

            this.retryCode = code;
            this.errorCode = eCode;
            this.fConnection = false;

            this.apiBroker = broker;
            this.path = _path;
            this.callback = cb;
            this.queryDictionary = query;
        }

        public void Retry()
        {
            // Such entries return here with fConnection still false, so they never hold up Update.
            if ((apiBroker == null) || (path == null))
            {
                return;
            }

            // fConnectionのダイヤログ表示を抑制するため、apiBroker.Retryの処理前に取得・設定
            fConnection = true;

            apiBroker.Retry(path, callback, queryDictionary);
        }
    }
}
