/*
 * Shows a device-change window built from a prefab, collects a user ID and transfer code, and
 * sends them through a RegistrationApiBroker it adds to itself. The window is also that broker's
 * callback, so Execute closes it and returns to the title once the server accepts. Awake must find
 * both input children before OK is pressed.
 */
using UnityEngine;
using Sugoroku.Api.Registration;

namespace Sugoroku.Registration
{
	/// <summary>
	/// 機種変更 (データ引き継ぎ) ウィンドウ。前の端末のユーザー ID と引き継ぎコードを入力して送り、
	/// 承認されたらこの端末をそのユーザーとしてタイトルからやり直す。
	/// </summary>
	public class DeviceChangeWindow : MonoBehaviour, IRegistrationChangeAcceptStrategy
	{
		private UIInput userIdInput;
		private UIInput codeInput;
		private RegistrationApiBroker registrationApiBroker;

		/// <summary>ウィンドウを作って UI Root の下に置く (プレハブが無ければ null)</summary>
		public static DeviceChangeWindow createInstance()
		{
			GameObject obj = MyUtils.loadResourcePrefab("Registration/DeviceChangeWindow");
			if (obj == null)
			{
				return null;
			}
			// Without a UI Root, the window stays unparented with the prefab's transform.
			GameObject root = GameObject.Find("UI Root");
			if (root != null)
			{
				obj.transform.parent = root.transform;
				obj.transform.localPosition = new Vector3(0, 0, -10);
				obj.transform.localScale = new Vector3(1, 1, 1);
			}
			return obj.GetComponent<DeviceChangeWindow>();
		}

		void Awake()
		{
			userIdInput = transform.FindChild("UserIdInput").GetComponent<UIInput>();
			codeInput = transform.FindChild("CodeInput").GetComponent<UIInput>();
			// The broker lives on the window's object, so it is destroyed together with the
			// window.
			registrationApiBroker = gameObject.AddComponent<RegistrationApiBroker>();
		}

		/// <summary>OK ボタン: 入力したユーザー ID と引き継ぎコードで承認を求める</summary>
		public void OnOkButtonClicked()
		{
			// An empty field makes the click do nothing, with no sound or message.
			if (string.IsNullOrEmpty(userIdInput.value) || string.IsNullOrEmpty(codeInput.value))
			{
				return;
			}
			SoundPlayer.playSoundSE(SoundDefine.SE.ShortDeterm);
			registrationApiBroker.RequestChangeAccept(userIdInput.value, codeInput.value, this);
		}

		/// <summary>閉じるボタン</summary>
		public void OnCloseButtonClicked()
		{
			SoundPlayer.playSoundSE(SoundDefine.SE.Cancel);
			Destroy(gameObject);
		}

		/// <summary>IRegistrationChangeAcceptStrategy.Execute の実装: 引き継いだユーザーでタイトルからやり直す</summary>
		public void Execute(string userId)
		{
			Debug.Log("device change accepted. userId = " + userId);
			Destroy(gameObject);
			MemoryChecker.returnTitle();
		}
	}
}
