/*
 * Serial code entry dialog. createInstance places the prefab under the UI root. The OK handler
 * checks the code length, then adds a broker and a SerialUseStrategy to this same object and sends
 * the code with campaignId. Because the strategy is on this object, its OnSerialUseReceived
 * reaches this component, which shows a confirmation popup; that popup's button closes both the
 * popup and the dialog.
 */
using UnityEngine;

namespace Sugoroku.Serial
{
	public class SerialInput : MonoBehaviour
	{
		/// <summary>
		/// Set by the caller after createInstance; stays 0 until then.
		/// </summary>
		public int campaignId = 0;
		// Use this for initialization
		void Start ()
		{
		
		}
		
		// Update is called once per frame
		void Update ()
		{
		
		}

		public static SerialInput createInstance()
		{
			// The prefab must carry a SerialInput component, otherwise this returns null.
			GameObject obj = MyUtils.loadResourcePrefab("Serial/SerialInput", "Prefab");
			obj.transform.parent = GameObject.Find("UI Root").transform;
			obj.transform.localScale = new Vector3(1, 1,1);
			obj.transform.localPosition = new Vector3(0, 0, 0);

			return obj.GetComponent<SerialInput>();
		}
		
		public void OnOkButtonClicked()
		{
			SoundPlayer.playSoundSE ((short)SoundDefine.SE.SYS_SE_DECIDE, true, false, false);
			UILabel label = gameObject.transform.Find("CodeInput/Label").GetComponent<UILabel>();
			// Only the length is checked here; whether the code is valid is decided by the API
			// response.
			if (label.text.Length != 16)
			{
				PopupOkMenu popup = PopupOkMenu.createInstance();
				// OnPopupClicked finds the popup by this name to destroy it.
				popup.name = "PopupOkMenu";
				popup.transform.parent = GameObject.Find("UI Root").transform;
				popup.transform.localScale = new Vector3(1, 1, 1);
				
				popup.setBodyText("シリアルコードが違います。\n正しいシリアルコードを\n入力してください。");
				popup.setCallBack("OnPopupClicked", this.gameObject);
				popup.callBackClose.set(this.gameObject, "OnPopupClicked");
				popup.SetPriority(50);
				return;
			}
			
			// 送信
			Sugoroku.Api.Serial.SerialApiBroker serial_broker = gameObject.AddComponent<Sugoroku.Api.Serial.SerialApiBroker>();
			
			// Each accepted press adds another broker and strategy component to this object.
			Sugoroku.Api.Serial.ISerialUseStrategy use_strategy = gameObject.AddComponent<SerialUseStrategy>();
			
			serial_broker.RequestSerialUse(label.text, campaignId, use_strategy);
			
		}
		
		public void OnCloseButtonClicked()
		{
			SoundPlayer.playSoundSE ((short)SoundDefine.SE.SYS_SE_DECIDE, true, false, false);
			GameObject.Destroy(this.gameObject);
		}
		
		public void OnPopupClicked()
		{
			// Lookup is by name, so it destroys the first object named PopupOkMenu that Find
			// returns.
			GameObject.Destroy(GameObject.Find("PopupOkMenu"));
		}
		public void OnSerialOKClicked()
		{
			GameObject.Destroy(GameObject.Find("PopupOkMenu"));
			GameObject.Destroy(this.gameObject);
		}
		
		public void OnSerialUseReceived()
		{
			PopupOkMenu popup = PopupOkMenu.createInstance();
			popup.name = "PopupOkMenu";
			popup.transform.parent = GameObject.Find("UI Root").transform;
			popup.transform.localScale = new Vector3(1, 1, 1);
			
			popup.setBodyText("シリアルコードを受け付けました。\nプレゼントボックスへ送られました。");
			popup.setCallBack("OnSerialOKClicked", this.gameObject);
			popup.callBackClose.set(this.gameObject, "OnSerialOKClicked");
			popup.SetPriority(50);
		}
	}
}
