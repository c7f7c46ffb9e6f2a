/*
 * Sends the noah/getid and noah/setid requests through the inherited GetJSON coroutine. Each
 * request stores its strategy, and the matching Respond method uses it. A set apiException goes to
 * the strategy's Fail and skips parsing. The set response is read as a boolean.
 */
namespace Sugoroku.Api.Noah
{
    using System.Collections.Generic;
    using MiniJSON;
    using Sugoroku.Api;
    using UnityEngine;

    // ノア連携
    public class NoahApiBroker : ApiBroker
    {
        private const string PATH_NOAH_GET = "noah/getid";
        private const string PATH_NOAH_SET = "noah/setid";

        /// <summary>
        /// One field per request kind, so a second request of the same kind before its response
        /// replaces the strategy that will receive it.
        /// </summary>
        private INoahGetStrategy noahGetStrategy;
        private INoahSetStrategy noahSetStrategy;

        public NoahApiBroker()
        {
        }

        private void Start()
        {
        }

        private void Update()
        {
        }

        public void RequestNoahGet(INoahGetStrategy noahGetStrategy)
        {
            this.noahGetStrategy = noahGetStrategy;
            StartCoroutine(GetJSON(PATH_NOAH_GET, this.RespondNoahGet));
        }

        /// <summary>
        /// ノア可否レスポンス
        /// </summary>
        /// <param name="json"></param>
        public void RespondNoahGet(string json)
        {
            if (apiException != default(ApiException))
            {
                noahGetStrategy.Fail(apiException);
                return;
            }

            Debug.Log("RespondNoahGet JSON = " + json);
            noahGetStrategy.Execute(json);
        }

        public void RequestNoahSet(string id, INoahSetStrategy noahSetStrategy)
        {
            this.noahSetStrategy = noahSetStrategy;

            var queryDictionary = new Dictionary<string, string>();
            queryDictionary.Add("noah_id", id);

            StartCoroutine(GetJSON(PATH_NOAH_SET, this.RespondNoahSet, queryDictionary));
        }

        /// <summary>
        /// ノア連携レスポンス
        /// </summary>
        /// <param name="json"></param>
        public void RespondNoahSet(string json)
        {
            if (apiException != default(ApiException))
            {
                noahSetStrategy.Fail(apiException);
                return;
            }

            Debug.Log("RespondNoahSet JSON = " + json);
            // bool.Parse accepts "true" or "false" in any letter case and throws FormatException
            // for any other body.
            bool result = bool.Parse(json);

            noahSetStrategy.Execute(result);
        }

    }
}
