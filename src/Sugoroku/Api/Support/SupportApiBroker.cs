/*
 * Fetches support categories and sends a support message through the base GetJSON coroutine. Each
 * request stores the caller's strategy. Its response calls Fail with apiException when that is
 * set, otherwise Execute with the deserialized dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Sugoroku.Api.Support
{
    public class SupportApiBroker : ApiBroker
    {
        private const string PATH_SUPPORT_LIST = "support/list";
        private const string PATH_SUPPORT_SEND = "support/send";

        private ISupportCategoryStrategy supportCategoryStrategy;
        private ISupportSendStrategy supportSendStrategy;

        private void Start()
        {

        }

        private void Update()
        {

        }

        public void RequestCategoryList(ISupportCategoryStrategy supportCategoryStrategy)
        {
            // A repeated call before the reply replaces the stored strategy, so only the latest
            // one is answered.
            this.supportCategoryStrategy = supportCategoryStrategy;
            StartCoroutine(GetJSON(
                PATH_SUPPORT_LIST,
                RespondCategoryList
                ));
        }

        public void RespondCategoryList(string json)
        {
            if (apiException != null)
            {
                supportCategoryStrategy.Fail(apiException);
                return;
            }
            // Logging happens only on the success path, after the error check.
            Debug.Log("RespondCategoryList JSON = " + json);
            IDictionary jsonDictionary = (IDictionary)MiniJSON.Json.Deserialize(json);

            supportCategoryStrategy.Execute(jsonDictionary);
        }

        public void RequestSend(ISupportSendStrategy supportSendStrategy, string mail, int category, string body, string model)
        {
            this.supportSendStrategy = supportSendStrategy;
            Dictionary<string, string> query = new Dictionary<string, string>();
            // The mail address, body and model are sent as given. The category is sent as a
            // decimal string.
            query.Add("mail_address", mail);
            query.Add("category", category.ToString());
            query.Add("body", body);
            query.Add("model", model);
            // Casting to IDictionary selects the GetJSON overload that takes a query dictionary.
            StartCoroutine(GetJSON(
                PATH_SUPPORT_SEND,
                RespondSend,
                (IDictionary<string, string>)query
                ));
        }

        public void RespondSend(string json)
        {
            if (apiException != null)
            {
                supportSendStrategy.Fail(apiException);
                return;
            }

            Debug.Log("RespondSend JSON = " + json);
            IDictionary jsonDictionary = (IDictionary)MiniJSON.Json.Deserialize(json);

            // Execute receives null if the reply body does not deserialize to a dictionary.
            supportSendStrategy.Execute(jsonDictionary);
        }
    }
}
