/*
 * Sends API requests as coroutines and turns the server's JSON envelope into either a callback
 * with the api_return payload or one of several failure paths. GetJSON attaches four identifying
 * headers from GetAppId1 to GetAppId4, which are built from a cached device identifier, the push
 * id, the OS version and the app version. It posts any form fields, then reads the user id,
 * versions, server time, stamina and error fields before branching on the error code. Subclasses
 * pass their own callback to GetJSON and read apiException when that callback receives null.
 * IsConnecting keeps a per-instance count and a shared static count of open requests, which drive
 * the NowConnect overlay and IsAnyConnecting, so each exit from GetJSON must set it back to false.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using MiniJSON;

namespace Sugoroku.Api {
	public class ApiBroker : MonoBehaviour {
		protected const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";
		private const string SEPARATOR = "/";

		private const string RELEASE_SERVER_HOST = "https://app.game-server.example";

		//復号化・暗号化キー
		public static string secretKey1 = "YOUR_KEY";
		//ハッシュ化キー
		public static string secretKey2 = "YOUR_KEY_2";

		//ハッシュ化補助キー
		public static string secretString = "YOUR_SECRET_STRING";

		//ランダム値
		public static string randomNumber = "00000000";

		// 通信中の人数
		private static uint connectingCount = 0;

		// 通信中フラグ
		private bool nowConnecting;
		// 自分が通信しているか？
		private uint localConnectingCount = 0;
		// 最後のAPIエラー(リトライ付きリクエストでは発生しない)
		protected ApiException apiException;

		public static string getHost() {
			return RELEASE_SERVER_HOST;
		}

		/// <summary>
		/// Joins the host and a relative path with one slash, so "auth/version.json" gives
		/// getHost() + "/auth/version.json"; a null or empty path yields the bare host with no
		/// trailing slash.
		/// </summary>
		public static string getAccessURL(string path) {
			if (string.IsNullOrEmpty(path)) {
				return getHost ();
			}

			return getHost() + SEPARATOR + path;
		}

		/// <summary>
		/// Encrypts the string with DES and PKCS7 padding and returns null for null or empty input.
		/// The key is the UTF-8 bytes of secretKey1, which DES requires to be exactly 8 bytes, or
		/// the Key setter throws.
		/// </summary>
		public static IDictionary<string, string> encryptSendData(string sendString)
		{
			if (string.IsNullOrEmpty(sendString)) {
				return null;
			}
			Log.i(" >>> ApiBroker encryptSendData(" + sendString + ")");
			// The IV is not assigned, so the provider's own generated IV is used and must be sent
			// along for the receiver to decrypt.
			DESCryptoServiceProvider des = new DESCryptoServiceProvider();
			des.Padding = PaddingMode.PKCS7;

			//キー
			des.Key = System.Text.Encoding.UTF8.GetBytes(secretKey1);

			//初期化ベクトルを設定する
			byte[] iv = des.IV;

			//メッセージをバイト型配列にする
			byte[] sendBytes = System.Text.Encoding.UTF8.GetBytes(sendString);

			//一括変換の暗号化コンテキスト取得
			ICryptoTransform icTransform = des.CreateEncryptor();
			//TransformFinalBlockで一括暗号化
			byte[] cipher = icTransform.TransformFinalBlock(sendBytes, 0, sendBytes.Length);
			//ICryptoTransformオブジェクトを破棄
			icTransform.Dispose();
			// The result holds exactly two entries: the Base64 IV under "iv" and the Base64 cipher
			// text under "json".
			IDictionary<string, string> sendData = new Dictionary<string, string>();
			sendData.Add ("iv", Convert.ToBase64String(iv));
			sendData.Add ("json", Convert.ToBase64String(cipher));
			return sendData;
		}

		/// <summary>
		/// connectingCount is static, so this is true while any broker instance still has a request
		/// open.
		/// </summary>
		public static bool IsAnyConnecting {
			get {
				return connectingCount != 0;
			}
		}

		private bool IsConnecting {
			get {
				return this.nowConnecting; 
			}
			// Every true increments both counters. A false decrements them only while this
			// instance has a count left, so repeated false sets cannot push the shared unsigned
			// counter below this instance's share.
			set {
				nowConnecting = value;
				if (nowConnecting) {
					connectingCount++;
					localConnectingCount++;
				} else {
					if (localConnectingCount > 0) {
						localConnectingCount--;
						connectingCount--;
					}
				}
			}
		}

		// 最後にサーバから受け取った時刻
		public static DateTime LastServerDatetime { get; private set; }

		// 最後にサーバから受け取ったバージョンの文字列
		public static string LatestVersion { get; private set; }

		protected void Start () {
		}
		
		private void Update () {
		}

		/// <summary>
		/// Gives back whatever this instance still holds, so a broker destroyed mid-request does
		/// not leave IsAnyConnecting stuck at true.
		/// </summary>
		protected virtual void OnDestroy() {
			if (localConnectingCount > 0) {
				connectingCount -= localConnectingCount;
				localConnectingCount = 0;
			}
		}

		/// <summary>
		/// The shorter overloads fill the missing query dictionary and cancelRetryErrorCode with
		/// null.
		/// </summary>
		protected IEnumerator GetJSON (string path, Action<string> callback) {
			return GetJSON(path, callback, null);
		}

		protected IEnumerator GetJSON (string path, Action<string> callback, IDictionary<string, string> queryDictionary) {
			return GetJSON(path, callback, queryDictionary, null);
		}

		protected IEnumerator GetJSON (string path, Action<string> callback, IDictionary<string, string> queryDictionary, long[] cancelRetryErrorCode) {
			// Cleared first so that a null callback from this request reports only this request's
			// error.
			apiException = null;

			// The flag must be raised before NowConnect starts, because the overlay loop ends as
			// soon as it sees IsConnecting false.
			IsConnecting = true;
			StartCoroutine(NowConnect());

			var url = getHost();
			url = url + "/" + path;

			Log.i("url = " + url);

			var app_id_1 = GetAppId1();
			var app_id_2 = GetAppId2();
			var app_id_3 = GetAppId3();
			var app_id_4 = GetAppId4();

			// Every request carries the same four app_id headers, each recomputed on this call.
			Hashtable headers = new Hashtable();
			headers.Add("User-Agent", "VALTANOR");
			headers.Add("app_id_1", app_id_1);
			headers.Add("app_id_2", app_id_2);
			headers.Add("app_id_3", app_id_3);
			headers.Add("app_id_4", app_id_4);

			// Without a query dictionary the body is a single zero byte; with one, the encoded
			// form fields replace it.
			byte[] postData = new byte[1];
			if (queryDictionary != null) {
				var form = new WWWForm();
				foreach (var queryPair in queryDictionary) {
					form.AddField(queryPair.Key, queryPair.Value);

					Log.i("Key = " + queryPair.Key + " Value = " + queryPair.Value);
				}
				postData = form.data;
			}

			// ネットワークが接続しているか？
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				// With no network the request is never sent: the retry popup gets NoConnect, error
				// code 0 and the original arguments, and the callback is not called on this path.
				PopupRetryMenu.retry(
					PopupRetryMenu.Code.NoConnect,
					0L,
					this,
					path,
					callback,
					queryDictionary,
					cancelRetryErrorCode
				);

				IsConnecting = false;

				yield break;
			}

			IDictionary result = null;
			// Passing a body makes WWW send a POST; the using block disposes it once the response
			// text has been parsed.
			using (var www = new WWW(url, postData, headers)) {
				// サーバーレスポンスが終わるまで待つ
				yield return www;

				// Transport failures take the same NoConnect retry path as the offline case, again
				// without calling the callback.
				if (!string.IsNullOrEmpty(www.error)) {
					Debug.LogError(string.Format("Fail Whale!\n{0}", www.error));

					Log.i("json = " + www.text);

					PopupRetryMenu.retry(
						PopupRetryMenu.Code.NoConnect,
						0L,
						this,
						path,
						callback,
						queryDictionary,
						cancelRetryErrorCode
					);

					IsConnecting = false;

					yield break;
				}
         
         		// 結果の参照
				Log.i("json = " + www.text);
				result = (IDictionary)Json.Deserialize(www.text);
			}
			// A null result, or one without user_id, ends the request quietly: the overlay is
			// released, but the callback is never called and apiException stays null.
			if ((result == null) || (!result.Contains("user_id"))) {
				IsConnecting = false;
				yield break;
			}
			var userId = (string)result["user_id"];

			Log.i("userId = " + userId);

			string lastestVersion = null;
			// Android-specific keys take precedence over the generic ones; if neither is present,
			// LatestVersion becomes null.
			if (result.Contains("latest_version_android")) {
				lastestVersion = (string)result["latest_version_android"];
			} else if (result.Contains("latest_version")) {
				lastestVersion = (string)result["latest_version"];
			}
			Log.i("latest_version = " + lastestVersion);

			LatestVersion = lastestVersion;

			string requestVersion = null;
			if (result.Contains("request_version_android")) {
				requestVersion = (string)result["request_version_android"];
			} else if (result.Contains("request_version")) {
				requestVersion = (string)result["request_version"];
			}
			Log.i("requestVersion = " + requestVersion);

			// server_datetime, error_code, error_message and retry are read without a Contains
			// check, so the envelope must carry them; error_code must deserialize as a long for
			// the cast to succeed.
			var serverDatetime = (string)result["server_datetime"];
			Log.i("serverDatetime = " + serverDatetime);
			LastServerDatetime = DateTime.Parse(serverDatetime);

			var errorCode = (long)result["error_code"];
			Log.i("errorCode = " + errorCode);
			var errorMessage = (string)result["error_message"];
			Log.i("errorMessage = " + errorMessage);
			// Convert.ToInt32 accepts a number or numeric string here, and the value later selects
			// the PopupRetryMenu.Code.
			var retryCode = Convert.ToInt32(result["retry"]);
			Log.i("retryCode = " + retryCode);

			if (result.Contains("current_stamina")) {
				var currentStaminaStr = (string)result["current_stamina"];
				if (!string.IsNullOrEmpty(currentStaminaStr)) {
					// Empty stamina text is skipped above; non-numeric text would make int.Parse
					// throw.
					int currentStamina = int.Parse(currentStaminaStr);

					Log.i("currentStamina = " + currentStamina);

					//エラーの有無に関わらず、ここでスタミナ回復量をセットして、ヘッダを更新する。
					RecoverStamina(currentStamina);
				}
			}


			string lastStaminaRecover = null;
			if (result.Contains("current_stamina")) {
				lastStaminaRecover = (string)result["last_stamina_recover"];
			}
			DateTime LastStaminaRecoverDatetime;
			// With no recovery time, a far-future date of 1 January 9999 is passed on in its
			// place.
			if (string.IsNullOrEmpty(lastStaminaRecover)) {
				LastStaminaRecoverDatetime = new DateTime(9999, 1, 1);
			} else {
				LastStaminaRecoverDatetime = DateTime.Parse(lastStaminaRecover);
			}

			// Server time is recorded before the error code is examined, so even failed responses
			// update DateManager.
			DateManager.Instance.updateServerTime(LastServerDatetime, LastStaminaRecoverDatetime);

			// A failed version check turns into error 99997 only when isForcedError() is also
			// true; otherwise an outdated client carries on normally.
			if ((AppVersionChecker.check(lastestVersion, requestVersion) == false) && (AppVersionChecker.isForcedError() == true)) {
				// バージョンが古い場合はAPIエラー扱いにする。
				errorCode = 99997;
			}

			// 10000 is the success code throughout; any other value, including 99997, cancels
			// CheckAuth.
			if (errorCode != 10000) {
				CheckAuth.cancel();
			}


			// These five codes end the request without calling the callback or setting
			// apiException, and they never reach the retry popup.
			if (errorCode == ApiException.ERROR_CODE_MAINTENANCE) {

				MaintenanceWindow.createInstance();

				IsConnecting = false;
				yield break;

			} else if (errorCode == ApiException.ERROR_CODE_MAINTENANCE_EMERGENCY) {

				MaintenanceWindow.createInstance();

				IsConnecting = false;
				yield break;

			} else if (errorCode == ApiException.ERROR_CODE_ALREADY_DEVICE_CHANGE) {

				OpenDeviceChangeDialog("この端末は機種変更手続済みです。\n新しい端末として使用しますか？");

				IsConnecting = false;
				yield break;

			} else if (errorCode == ApiException.ERROR_CODE_ACCOUNT_NOT_AVAILABLE) {

				// アカウント凍結
				OpenApiErrorDialog("このアカウントは凍結されています。");

				IsConnecting = false;
				yield break;

			} else if (errorCode == ApiException.ERROR_CODE_ACCOUNT_NOT_AVAILABLE_TEMP) {

				// アカウント凍結
				OpenApiErrorDialog("このアカウントは凍結されています。");

				IsConnecting = false;
				yield break;

			}

			// リトライ処理
			var fRetry = PopupRetryMenu.retry((PopupRetryMenu.Code)retryCode,
						errorCode,
						this, path, callback, queryDictionary, cancelRetryErrorCode);
			// PopupRetryMenu.retry runs for every response that gets this far, success included,
			// and reports whether it took over. Only an error with no retry stores apiException
			// and calls callback(null).
			if (errorCode != 10000) {

				if (!fRetry) {

					apiException = new ApiException(errorCode, errorMessage);
					callback(null);
					IsConnecting = false;
				} else {

					IsConnecting = false;
				}

				yield break;
			}

			// On success, only api_return is passed on, re-serialized to a JSON string, so
			// callbacks parse it again and never see the envelope fields.
			var apiReturn = result["api_return"];
			var json = Json.Serialize(apiReturn);
			Log.i("apiReturn = " + json);
			
			// The callback runs while IsConnecting is still true, so the overlay stays up until it
			// returns.
			callback(json);
			IsConnecting = false;

		}

		private IEnumerator CheckRequestTimeOut(WWW www, float timeout) {
			var requestTime = Time.time;

			while (!www.isDone) {
		 		if (Time.time - requestTime < timeout) {
					yield return null;
				} else {
					Debug.LogWarning("TimeOut");
			 		break;
				}
			}
			yield return null;
		}

		/// <summary>
		/// Polls every 0.1 seconds while this instance is connecting, recreates the "Connecting"
		/// object if something removed it, and calls Run on the instance it holds.
		/// </summary>
		protected IEnumerator NowConnect() {
			Connecting connect = null;
			if (GameObject.Find("Connecting") == null) {
				connect = Connecting.createInstance();
			}

			// 通信中フラグが下りるまで通信Pを表示
			while(IsConnecting) {

				if (GameObject.Find("Connecting") == null) {
					connect = Connecting.createInstance();
				}

				if (connect != null) {
					connect.Run();
				}
				yield return new WaitForSeconds(0.1f);
			}

			// Destroys the instance it created, or else any existing "Connecting" object found by
			// name.
			if (connect != null) {
				Destroy(connect.gameObject);
			} else {
				Destroy(GameObject.Find("Connecting"));
			}

			yield return null;
		}
 
		private static string deviceIdentifier = null;

		/// <summary>
		/// Cached in a static field after the first call. On the first run,
		/// SystemInfo.deviceUniqueIdentifier is encrypted and stored under "d_uuid", and later
		/// launches read that stored value back.
		/// </summary>
		public static string GetDeviceIdentifier() {
			if (deviceIdentifier==null) {
				var encryptedDeviceIdentifier = PlayerPrefs.GetString("d_uuid");
				if(string.IsNullOrEmpty(encryptedDeviceIdentifier)){
					deviceIdentifier = SystemInfo.deviceUniqueIdentifier;
					encryptedDeviceIdentifier = CryptographicProtection.EncryptText(deviceIdentifier, secretKey1);
					PlayerPrefs.SetString("d_uuid", encryptedDeviceIdentifier);
				}
				// Even right after storing, the value is decrypted from the stored copy, so each
				// launch returns the same round-tripped identifier.
				deviceIdentifier = CryptographicProtection.DecryptText(encryptedDeviceIdentifier, secretKey1);
			}
			return deviceIdentifier;
		}

		public static string GetOSVersion() {
			var osVersion = string.Empty;
			var remove = "Android OS ";
			if (5 <= SystemInfo.operatingSystem.Length-remove.Length) {
				osVersion = "2." + SystemInfo.operatingSystem.Substring(remove.Length, 5);
            } else {
				osVersion = "2." + SystemInfo.operatingSystem.Substring(remove.Length);
            }
			Log.i(SystemInfo.operatingSystem);
			return osVersion;
		}

		/// <summary>
		/// Returns an empty string when no "PushHandler" object exists.
		/// </summary>
		public static string GetPushId() {
			var pushId = string.Empty;
			if (GameObject.Find("PushHandler")) {
				var pushIdScript = GameObject.Find("PushHandler").GetComponent<PushHandler>();
				pushId = pushIdScript.pushId;
			}
			Log.i("pushId = " + pushId);
			return pushId;
		}

		/// <summary>
		/// The identifier is encrypted again on each call, and the result is sent as the app_id_1
		/// header.
		/// </summary>
		public static string GetAppId1() {
			var deviceIdentifier = GetDeviceIdentifier();

			var encryptedIdentifier = CryptographicProtection.EncryptText(deviceIdentifier, secretKey1);

			Log.i("app_id_1 = " + encryptedIdentifier);

			return encryptedIdentifier;
		}

		/// <summary>
		/// Produces "hash,osVersion,appVersion,randomNumber", where the hash is the Base64 of
		/// HashText over secretString followed by the device identifier.
		/// </summary>
		public static string GetAppId2() {
			//OSバージョンを取得
			var osVersion = GetOSVersion();

			//アプリバージョンを取得
			var appVersion = UtilsPlugin.GetAppVersion();
			Log.i("appVersion = " + appVersion);

			//デバイスシリアルを取得
			var deviceIdentifier = GetDeviceIdentifier();

			//ハッシュ化する文字列を生成
			var seedString = secretString + deviceIdentifier;

			//ハッシュ化する文字列を、 byte配列の形式に変換する
			byte[] inBytes = System.Text.Encoding.UTF8.GetBytes(seedString);

			//ハッシュ化する
			byte[] hashedBytes = CryptographicProtection.HashText(inBytes);

			var hashedString = Convert.ToBase64String(hashedBytes);
			Log.i("hashedString = " + hashedString);


			//送る文字列を組み立てる
			var app_id2 = hashedString + "," + osVersion + "," + appVersion + "," + randomNumber;
			Log.i("app_id_2 = " + app_id2);

			return app_id2;
		}

		/// <summary>
		/// Encrypts the push id, which may be empty, with the same key used for app_id_1.
		/// </summary>
		public static string GetAppId3() {
			//プッシュIDを取得
			var pushId = GetPushId();

			var encryptedIdentifier = CryptographicProtection.EncryptText(pushId, secretKey1);

			Log.i("app_id_3 = " + encryptedIdentifier);

			return encryptedIdentifier;
		}


		/// <summary>
		/// Same layout as app_id_2, but the hash is taken over secretString followed by the push
		/// id.
		/// </summary>
		public static string GetAppId4() {
			//OSバージョンを取得
			var osVersion = GetOSVersion();

			//アプリバージョンを取得
			var appVersion = UtilsPlugin.GetAppVersion();
			Log.i("appVersion = " + appVersion);

			//プッシュIDを取得
			var pushId = GetPushId();

			//ハッシュ化する文字列を生成
			var seedString = secretString + pushId;

			//ハッシュ化する文字列を、 byte配列の形式に変換する
			byte[] inBytes = System.Text.Encoding.UTF8.GetBytes(seedString);

			//ハッシュ化する
			byte[] hashedBytes = CryptographicProtection.HashText(inBytes);

			var hashedString = Convert.ToBase64String(hashedBytes);
			Log.i("hashedString_3 = " + hashedString);

			//送る文字列を組み立てる
			var app_id4 = hashedString + "," + osVersion + "," + appVersion + "," + randomNumber;
			Log.i("app_id_4 = " + app_id4);

			return app_id4;
		}

		/// <summary>
		/// Does nothing unless all three named objects exist and both entities are loaded.
		/// </summary>
		private void RecoverStamina(int stamina) {

			var userBroker = GameObject.Find("User Api Broker");
			var userStoneBroker = GameObject.Find("User Api Stone");
			var header = GameObject.Find("MainHeader");

			if ((userBroker != null) && (userStoneBroker != null) && (header != null)) {
				var userScript = userBroker.GetComponent<UserApiBroker>();
				var userEntity = userScript.userStatusTableEntity;
				var userStoneScript = userStoneBroker.GetComponent<UserStoneApiBroker>();
				var userStoneEntity = userStoneScript.userStoneTableEntity;

				if ((userEntity != null) && (userStoneEntity != null)) {
					// The server value is capped at StaminaMax, so 130 with a maximum of 120
					// stores 120; the header is then refreshed from the entity.
					if (stamina > userEntity.StaminaMax) {
						userEntity.Stamina = userEntity.StaminaMax;
					} else {
						userEntity.Stamina = stamina;
					}
					var headParameter = header.GetComponent<HeaderConfig>();
					headParameter.SetParameter();
				}
			}
		}

		/// <summary>
		/// Restarts GetJSON with the same path, callback and query, but cancelRetryErrorCode falls
		/// back to null through the three-argument overload.
		/// </summary>
		public void Retry(string path, Action<string> callback, IDictionary<string, string> queryDictionary) {
			StartCoroutine(GetJSON(path, callback, queryDictionary));
		}

		/// <summary>
		/// The dialog is parented under "UI Root" at local z of -10 with unit scale, and its name
		/// must match the lookup in OnApiErrorDialogOKClicked.
		/// </summary>
		protected void OpenApiErrorDialog(string message) {
			var dialog = PopupOkMenu.createInstance();
			dialog.gameObject.name = "ApiErrorDialog";

			dialog.gameObject.transform.parent = GameObject.Find("UI Root").transform;
			dialog.gameObject.transform.localPosition = new Vector3(0, 0, -10);
			dialog.gameObject.transform.localScale = new Vector3(1, 1, 1);

			dialog.setBodyText(message);
			dialog.setButtonText("OK", 0);
			// Both the OK button and closing the dialog lead to the same handler, so either way
			// the player returns to the title.
			dialog.setCallBack("OnApiErrorDialogOKClicked", gameObject);
			dialog.callBackClose.set(gameObject, "OnApiErrorDialogOKClicked");
			dialog.SetPriority(30);
		}

		public void OnApiErrorDialogOKClicked() {
			Log.i(" ===============>>>> 000000");
			Destroy(GameObject.Find("ApiErrorDialog"));
			Log.i(" ===============>>>> 000001");
			MemoryChecker.returnTitle();
		}

		private void OpenDeviceChangeDialog(string message) {
			var dialog = PopupYNMenu.createInstance();
			dialog.gameObject.name = "DeviceChangeDialog";

			dialog.gameObject.transform.parent = GameObject.Find("UI Root").transform;
			dialog.gameObject.transform.localPosition = new Vector3(0, 0, -10);
			dialog.gameObject.transform.localScale = new Vector3(1, 1, 1);

			dialog.setBodyText(message);

			// Yes starts a registration refresh, while No and closing both return to the title.
			dialog.setCallBack("OnDeviceChangeDialogOKClicked", "OnDeviceChangeDialogNOClicked", gameObject);
			dialog.callBackClose.set(gameObject, "OnDeviceChangeDialogNOClicked");
			dialog.SetPriority(30);
		}

		public void OnDeviceChangeDialogOKClicked() {
			Destroy(GameObject.Find("DeviceChangeDialog"));

			// The registration broker and its strategy are added as components on "UI Root", so
			// they outlive this dialog.
			var registrationApiBroker = GameObject.Find("UI Root").AddComponent<Sugoroku.Api.Registration.RegistrationApiBroker>();
			var strategy = GameObject.Find("UI Root").AddComponent<RegistrationRefleshStrategy> ();
			registrationApiBroker.RequestReflesh (strategy);
		}

		public void OnDeviceChangeDialogNOClicked() {
			Destroy(GameObject.Find("DeviceChangeDialog"));

			MemoryChecker.returnTitle();
		}
	}
}
