/*
 * Sends the present list, count, single-receive and receive-all requests through one helper. That
 * helper adds at most one query pair and routes every response to ResponsePresent with a flag
 * marking count requests. Count requests report to presentStrategy and all others to
 * presentListStrategy. On an error, the strategy's Fail can supply replacement JSON or return null
 * to stop. A strategy is cleared after it executes.
 */
namespace Sugoroku.Api.PresentBox
{
    using System.Collections;
    using System.Collections.Generic;
    using MiniJSON;
    using Sugoroku.Api;
    using UnityEngine;

    // プレゼントボックス
    public class PresentBoxApiBroker : ApiBroker
    {
        /// <summary>
		/// リクエストパス
		/// </summary>
        private const string PATH_GET_LIST = "present/list";
        private const string PATH_GET_COUNT = "present/count";
        private const string PATH_GET_ALL = "present/receiveall";
        private const string PATH_GET_ALL_TUTO = "tutorial/present";
        private const string PATH_GET_ONE = "present/receive";

        private const string QUERY_MASTER = "master";
        private const string QUERY_GET_ONE = "present_id";

        private IPresentStrategy presentStrategy;
        private IPresentListStrategy presentListStrategy;

        public PresentBoxApiBroker()
        {
        }

        void OnDestroy()
        {
            PresentCountStrategy.deleteConnectPresentCount(this);
        }

        // プレゼント一覧を取得
        public void RequestPresentList(IPresentListStrategy _presentListStrategy, bool fMaster)
        {
            presentListStrategy = _presentListStrategy;

            // fMaster adds the query pair master=1.
            if (fMaster)
            {
                RequestPresent(PATH_GET_LIST, QUERY_MASTER, "1");
                return;
            }

            RequestPresent(PATH_GET_LIST, null, null);
        }

        // プレゼント件数を取得
        public void RequestPresentCount(IPresentStrategy _presentCountStrategy, bool fMaster)
        {
            presentStrategy = _presentCountStrategy;

            if (fMaster)
            {
                RequestPresent(PATH_GET_COUNT, QUERY_MASTER, "1");
                return;
            }

            RequestPresent(PATH_GET_COUNT, null, null);
        }

        // 指定したプレゼントを受け取る
        public void RequestOnePresentReceive(IPresentListStrategy _presentListStrategy, uint presentId)
        {
            presentListStrategy = _presentListStrategy;

            // presentId is sent in decimal, for example 42 as "42".
            RequestPresent(PATH_GET_ONE, QUERY_GET_ONE, presentId.ToString());
        }

        // プレゼントを一括受取り
        public void RequestAllPresentReceive(IPresentListStrategy _presentListStrategy, bool fTutorial)
        {
            presentListStrategy = _presentListStrategy;

            if (fTutorial)
            {
                // チュートリアル用の一括受取り
                RequestPresent(PATH_GET_ALL_TUTO, null, null);
                return;
            }
            RequestPresent(PATH_GET_ALL, null, null);
        }

        private void RequestPresent(string path, string queryKey, string queryValue)
        {
            // With no query key the dictionary stays null, and GetJSON receives no query.
            var queryDictionary = default(Dictionary<string, string>);
            if (queryKey != null)
            {
                queryDictionary = new Dictionary<string, string>();
                queryDictionary.Add(queryKey, queryValue);
            }
            // fCount is computed here, so the lambda carries the kind of this particular request
            // into ResponsePresent.
            var fCount = path == PATH_GET_COUNT;
            StartCoroutine(GetJSON(path, json => ResponsePresent(json, fCount), queryDictionary));
        }

        /// <summary>
        /// Count and list requests share this handler; each response is given only to the strategy
        /// of its own kind.
        /// </summary>
        private void ResponsePresent(string json, bool fCount)
        {
            Log.i("ResponsePresentList JSON = " + json);

            if (apiException != default(ApiException))
            {
                if (fCount && presentStrategy != null)
                {
                    // Only the strategy matching fCount is asked. If it is null, json stays as
                    // received and parsing still goes ahead.
                    json = presentStrategy.Fail(apiException);
                }
                if (!fCount && presentListStrategy != null)
                {
                    json = presentListStrategy.Fail(apiException);
                }

                // Null means the strategy handles the failure itself, for example by retrying, so
                // nothing is parsed.
                if (json == null)
                {
                    // 再試行中なら終了
                    return;
                }
            }

            IDictionary jsonIDictionary = (IDictionary)Json.Deserialize(json);

            if (fCount && presentStrategy != null)
            {
                presentStrategy.Execute(jsonIDictionary);
                // Clearing the strategy means a later response of the same kind, with no new
                // request, reaches no strategy.
                presentStrategy = null;
            }

            if (!fCount && presentListStrategy != null)
            {
                presentListStrategy.Execute(jsonIDictionary, DATE_FORMAT);
                presentListStrategy = null;
            }
        }
    }
}
