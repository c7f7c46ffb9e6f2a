/*
 * Sends user registration, account-change request, account-change accept and device refresh
 * requests. Each request stores its strategy and starts GetJSON. On success, the response hands
 * parsed fields to that strategy. Registration errors open a PopupOkMenu chosen by error code. The
 * other three responses pass errors to OpenApiErrorDialog with the exception's common message.
 */
namespace Sugoroku.Api.Registration
{
    using System.Collections;
    using System.Collections.Generic;
    using MiniJSON;
    using Sugoroku.Api;
    using UnityEngine;

    public class RegistrationApiBroker : ApiBroker
    {
        private const string PATH_NEW_USER = "regist/newuser";
        private const string PATH_CHANGE_REQUEST = "regist/changerequest";
        private const string PATH_CHANGE_ACCEPT = "regist/changeaccept";
        private const string PATH_DEVICE_REFLESH = "regist/refresh";

        private const string QUERY_NAME = "name";
        private const string QUERY_CODE = "friend_code";

        private IRegistrationNewUserStrategy registrationNewUserStrategy;
        private IRegistrationChangeRequestStrategy registrationChangeRequestStrategy;
        private IRegistrationChangeAcceptStrategy registrationChangeAcceptStrategy;
        private IRegistrationRefleshStrategy registrationRefleshStrategy;

        public RegistrationApiBroker()
        {
        }

        void Start()
        {
        }

        void Update()
        {
        }


        public void RequestRegistrationNewUser(IRegistrationNewUserStrategy registrationNewUserStrategy, string name, string friend_code = "")
        {
            this.registrationNewUserStrategy = registrationNewUserStrategy;


            Debug.Log("name = " + name);


            var queryDictionary = new Dictionary<string, string>();
            queryDictionary.Add(QUERY_NAME, name);
            // friend_code defaults to an empty string, and it is always sent, so an empty value
            // goes out when none is given.
            queryDictionary.Add(QUERY_CODE, friend_code);


            StartCoroutine(GetJSON(PATH_NEW_USER, this.RespondRegistrationNewUser, queryDictionary));
        }

        /// <summary>
        /// ユーザー登録レスポンス
        /// </summary>
        /// <param name="json"></param>
        public void RespondRegistrationNewUser(string json)
        {
            if (apiException != default(ApiException))
            {
                // 50301 shows that the name contains characters that cannot be used. 50101 shows
                // that the name cannot be registered. Any other code is shown in a general error
                // message.
                if (apiException.GetErrorCode() == 50301)
                {
                    var popup = PopupOkMenu.createInstance();
                    popup.gameObject.name = "PopupOkMenu";
                    // GameObject.Find only finds active objects, so an active object named UI Root
                    // must exist when an error arrives.
                    popup.gameObject.transform.parent = GameObject.Find("UI Root").transform;
                    popup.gameObject.transform.localScale = new Vector3(1, 1, 1);

                    popup.setBodyText("使用できない文字が含まれています。");
                    popup.setButtonText("OK", 0);

                    popup.SetPriority(100);
                }
                else if (apiException.GetErrorCode() == 50101)
                {
                    var popup = PopupOkMenu.createInstance();
                    popup.gameObject.name = "PopupOkMenu";
                    popup.gameObject.transform.parent = GameObject.Find("UI Root").transform;
                    popup.gameObject.transform.localScale = new Vector3(1, 1, 1); ;
                    popup.setBodyText("登録できない名前です");
                    popup.setButtonText("OK", 0);

                    popup.SetPriority(100);
                }
                else
                {
                    var popup = PopupOkMenu.createInstance();
                    popup.gameObject.name = "PopupOkMenu";
                    popup.gameObject.transform.parent = GameObject.Find("UI Root").transform;
                    popup.gameObject.transform.localScale = new Vector3(1, 1, 1); ;
                    popup.setBodyText("エラーが発生しました。\nエラーコード：" + apiException.GetErrorCode());
                    popup.setButtonText("OK", 0);

                    popup.SetPriority(100);
                }

                // After any error the strategy is not called.
                return;
            }


            Debug.Log("RespondRegistrationNewUser JSON = " + json);

            IDictionary jsonIDictionary = (IDictionary)Json.Deserialize(json);

            string userId = (string)jsonIDictionary["user_id"];

            // user_id arrives as a JSON string and is parsed, so "123" becomes 123.
            registrationNewUserStrategy.Execute(int.Parse(userId));
        }


        public void RequestChangeRequest(IRegistrationChangeRequestStrategy registrationChangeRequestStrategy)
        {
            this.registrationChangeRequestStrategy = registrationChangeRequestStrategy;

            StartCoroutine(GetJSON(PATH_CHANGE_REQUEST, this.RespondChangeRequest));
        }

        /// <summary>
        /// RespondChangeRequest(交換申請)レスポンス
        /// </summary>
        /// <param name="json"></param>
        public void RespondChangeRequest(string json)
        {
            Debug.Log("RespondChangeRequest JSON = " + json);

            if (apiException != default(ApiException))
            {
                OpenApiErrorDialog(apiException.GetCommonErrorMessage);
                return;
            }


            IDictionary jsonIDictionary = (IDictionary)Json.Deserialize(json);

            // user_id is parsed to int here, while transaction_code stays a string.
            int userId = int.Parse((string)jsonIDictionary["user_id"]);
            string code = (string)jsonIDictionary["transaction_code"];

            registrationChangeRequestStrategy.Execute(userId, code);
        }


        public void RequestChangeAccept(string userId, string code, IRegistrationChangeAcceptStrategy registrationChangeAcceptStrategy)
        {
            this.registrationChangeAcceptStrategy = registrationChangeAcceptStrategy;

            var queryDictionary = new Dictionary<string, string>();
            queryDictionary.Add("user_id", userId);
            // These keys match the fields that RespondChangeRequest reads, so its values can be
            // passed straight back.
            queryDictionary.Add("transaction_code", code);

            StartCoroutine(GetJSON(PATH_CHANGE_ACCEPT, this.RespondChangeAccept, queryDictionary));
        }

        /// <summary>
        /// RespondChangeRequest(交換承認)レスポンス
        /// </summary>
        /// <param name="json"></param>
        public void RespondChangeAccept(string json)
        {
            if (apiException != default(ApiException))
            {
                OpenApiErrorDialog(apiException.GetCommonErrorMessage);
                return;
            }

            // An empty result with no error ends here without calling the strategy.
            if (json == null)
            {
                return;
            }


            Debug.Log("RespondChangeAccept JSON = " + json);


            IDictionary jsonIDictionary = (IDictionary)Json.Deserialize(json);

            // The user_id value goes to the strategy as a string, without being parsed.
            string code = (string)jsonIDictionary["user_id"];

            registrationChangeAcceptStrategy.Execute(code);
        }


        /// <summary>
        /// デバイス更新(バックグラウンドから復帰したときにサーバー通信)
        /// </summary>
        /// <param name="registrationRefleshStrategy"></param>
        public void RequestReflesh(IRegistrationRefleshStrategy registrationRefleshStrategy)
        {
            this.registrationRefleshStrategy = registrationRefleshStrategy;

            StartCoroutine(GetJSON(PATH_DEVICE_REFLESH, this.RespondReflesh));
        }

        /// <summary>
        /// デバイス更新レスポンス
        /// </summary>
        /// <param name="json"></param>
        public void RespondReflesh(string json)
        {
            if (apiException != default(ApiException))
            {
                OpenApiErrorDialog(apiException.GetCommonErrorMessage);
                return;
            }

            Debug.Log("RespondReflesh JSON = " + json);

            // Nothing is read from the body, so only the absence of an error decides that Execute
            // runs.
            registrationRefleshStrategy.Execute();
        }

    }
}
