/*
 * Sends debug requests through the ApiBroker base's GetJSON coroutine. RequestDebugStoneAdd passes
 * the stone amount as stone_num to debug/stoneadd and keeps the caller's strategy in a field. When
 * the reply arrives, it is parsed with MiniJSON and handed to that strategy.
 * RequestDebugRetryError sends the retry code as the status parameter to debug/retry.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Sugoroku.Api.Debugging
{
    public class DebugApiBroker : ApiBroker
    {
        private const String PATH_STONE_ADD = "debug/stoneadd";
        private const String QUERY_STONE_NUM = "stone_num";

        private const String PATH_RETRY_ERROR = "debug/retry";
        private const String QUERY_RETRY_CODE = "status";

        /// <summary>
        /// The broker holds only one strategy, so if a second stone request starts before the first
        /// reply arrives, both replies go to the second strategy.
        /// </summary>
        private IDebugStoneAddStrategy debugStoneAddStrategy = null;

        public DebugApiBroker()
        {
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void RequestDebugStoneAdd(IDebugStoneAddStrategy debugStoneAddStrategy , UInt32 stoneAmount)
        {
            this.debugStoneAddStrategy = debugStoneAddStrategy;

            IDictionary<string, string> param = new Dictionary<string, string>();
            param.Add(QUERY_STONE_NUM, stoneAmount.ToString());

            StartCoroutine(GetJSON(PATH_STONE_ADD, new Action<string>(RespondDebugStoneAdd), param));
        }

        public void RespondDebugStoneAdd(String json)
        {
            UnityEngine.Debug.Log("RespondDebugStoneAdd JSON = " + json);

            IDictionary jsonRoot = ( IDictionary )MiniJSON.Json.Deserialize(json);

            // The parsed root is passed on even when MiniJSON returns null, so the strategy
            // receives whatever the parse produced.
            debugStoneAddStrategy.Execute(jsonRoot);
        }

        public void RequestDebugRetryError(Byte retryCode)
        {
            IDictionary<string, string> param = new Dictionary<string, string>();
            param.Add(QUERY_RETRY_CODE, retryCode.ToString());

            StartCoroutine(GetJSON(PATH_RETRY_ERROR, new Action<string>(RespondDebugRetryError), param));
        }
        public void RespondDebugRetryError(String json)
        {
        }
    }
}
