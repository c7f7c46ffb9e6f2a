/*
 * Sends serial code use and serial campaign requests through the base GetJSON coroutine. Each
 * request stores the caller's strategy, and its response passes the deserialized dictionary to
 * that strategy's Execute. Only the serial use response sends apiException to Fail; the campaign
 * response always calls Execute.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Sugoroku.Api.Serial
{
    public class SerialApiBroker : ApiBroker
    {
        private const string PATH_SERIAL_USE = "serial/use";
        private const string PATH_SERIAL_CAMPAIGN = "serial/campaign";

        private ISerialUseStrategy serialUseStrategy;
        private ISerialCampaignStrategy campaignStrategy;

        private void Start()
        {

        }

        private void Update()
        {

        }

        public void RequestSerialUse(string code, int campaignId, ISerialUseStrategy serialUseStrategy)
        {
            // One field per request type, so a repeated call before its reply replaces the
            // strategy that will receive it.
            this.serialUseStrategy = serialUseStrategy;
            IDictionary<string, string> query = new Dictionary<string, string>();
            query.Add("code", code);
            // The campaign id is sent as a decimal string next to the code.
            query.Add("campaign_id", campaignId.ToString());
            StartCoroutine(GetJSON(
                PATH_SERIAL_USE,
                RespondSerialUse,
                query
                ));
        }

        public void RespondSerialUse(string json)
        {
            // Logging comes before the error check, so failed responses are logged too.
            Debug.Log("RespondSerialUse JSON = " + json);

            if (apiException != null)
            {
                serialUseStrategy.Fail(apiException);
                return;
            }

            IDictionary jsonDictionary = (IDictionary)MiniJSON.Json.Deserialize(json);

            serialUseStrategy.Execute(jsonDictionary);
        }

        public void RequestSerialCampaign(ISerialCampaignStrategy campaignStrategy)
        {
            this.campaignStrategy = campaignStrategy;
            StartCoroutine(GetJSON(
                PATH_SERIAL_CAMPAIGN,
                RespondSerialCampaign
                ));
        }

        public void RespondSerialCampaign(string json)
        {
            Debug.Log("RespondSerialCampaign JSON = " + json);
            // Execute gets whatever Deserialize yields, null included.
            IDictionary jsonDictionary = (IDictionary)MiniJSON.Json.Deserialize(json);

            campaignStrategy.Execute(jsonDictionary);
        }
    }
}
