/*
 * Wraps two auth endpoints on top of ApiBroker.GetJSON. Each Request method stores the strategy to
 * notify and starts the request coroutine, and the matching Respond method parses the api_return
 * JSON and passes the result to that strategy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System.Security;
using System.Security.Cryptography;

namespace Sugoroku.Api.Auth {
    /// <summary>
    /// 認証API
    /// </summary>
    public class AuthApiBroker : ApiBroker {
        private const string PATH_GET_UID = "auth/getuid.json";
        private const string PATH_VERSION = "auth/version.json";
        
        private IAuthGetUidStrategy authGetUidStrategy;
        private IAuthVersionStrategy authVersionStrategy;
      
        // Use this for initialization
        private void Start () {
        }
        
        // Update is called once per frame
        private void Update () {
        }
        
        /// <summary>
        /// Only one strategy of each kind is kept, so a second request before the first response
        /// changes who is notified; cancelRetryErrorCode is forwarded unchanged.
        /// </summary>
        public void RequestAuthGetUid(IAuthGetUidStrategy authGetUidStrategy, long[] cancelRetryErrorCode = null) {
            this.authGetUidStrategy = authGetUidStrategy;
            
            StartCoroutine(GetJSON(PATH_GET_UID, RespondAuthGetUid, null, cancelRetryErrorCode));
        }
        
        public void RespondAuthGetUid(string json) {

            // GetJSON calls back with null only after setting apiException, so this check must
            // come before any parsing.
            if (apiException != null) {
                authGetUidStrategy.Fail(apiException);
                return;
            }
            
            Debug.Log("RespondAuthGetUid JSON = " + json);

            var val = (IDictionary)Json.Deserialize(json);

            var userId = (string)val["user_id"];

            // user_id arrives as a string inside api_return and is parsed to int; non-numeric text
            // makes int.Parse throw.
            authGetUidStrategy.Execute(int.Parse(userId));
        }

        public void RequestAuthVersion(IAuthVersionStrategy authVersionStrategy) {
            this.authVersionStrategy = authVersionStrategy;
            
            StartCoroutine(GetJSON(PATH_VERSION, RespondAuthVersion));
        }
        
        public void RespondAuthVersion(string json) {
            
            // テスト用
            json = "{\"latest\":\"0.0.3\",\"requirement\":\"0.0.1\"}";
            
            Debug.Log("RespondAuthVersion JSON = " + json);
            
            var versionEntity = new VersionEntity();
            
            var val = (IDictionary)Json.Deserialize(json);
            
            versionEntity.Latest = (string)val["latest"];
            versionEntity.Requirement = (string)val["requirement"];
            
            authVersionStrategy.Execute(versionEntity);
        }
    }
}
