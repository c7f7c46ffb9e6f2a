/*
 * Receives the serial-use result. On success it forwards OnSerialUseReceived to components on the
 * same object. On failure it logs the error code and shows an invalid-code popup, which its own
 * OnPopupClicked closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api;

namespace Sugoroku.Serial {
	public class SerialUseStrategy : MonoBehaviour, Sugoroku.Api.Serial.ISerialUseStrategy {
		public void Execute(IDictionary param) {
			// The response contents are not read; any successful reply triggers the message.
			this.gameObject.SendMessage("OnSerialUseReceived", SendMessageOptions.DontRequireReceiver);
		}

		public void Fail(ApiException apiException)
		{
			Debug.Log("SerialUseStrategy is error.[" + apiException.GetErrorCode() + "]");
			PopupOkMenu popup = PopupOkMenu.createInstance();
			// OnPopupClicked finds and destroys the popup by this name.
			popup.name = "PopupOkMenu";
			popup.transform.parent = GameObject.Find("UI Root").transform;
			popup.transform.localScale = new Vector3(1, 1, 1);
			
			popup.setBodyText("シリアルコードが違います。\n正しいシリアルコードを\n入力してください。");
			popup.setCallBack("OnPopupClicked", this.gameObject);
			popup.callBackClose.set(this.gameObject, "OnPopupClicked");
			popup.SetPriority(50);
		}
		
		public void OnPopupClicked()
		{
			GameObject.Destroy(GameObject.Find("PopupOkMenu"));
		}
	}
}
