/*
 * Button handler that reads the code from the label of the object named "SerialInput". Codes that
 * are not exactly 16 characters get a popup. Any other code is sent through a broker and
 * SerialUseStrategy added to the button's own object.
 */
using UnityEngine;

namespace Sugoroku.Serial.Widget
{
	public class OKButton : MonoBehaviour
	{
		// Use this for initialization
		void Start ()
		{
			
		}
		
		// Update is called once per frame
		void Update ()
		{
			
		}
		
		private void OnClick()
		{
			SoundPlayer.playSoundSE ((short)SoundDefine.SE.SYS_SE_DECIDE, true, false, false);
			// Requires an object named exactly "SerialInput" with a "CodeInput/Label" child.
			UILabel label = GameObject.Find("SerialInput").transform.Find("CodeInput/Label").GetComponent<UILabel>();
			if (label.text.Length != 16)
			{
				PopupOkMenu popup = PopupOkMenu.createInstance();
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
			
			Sugoroku.Api.Serial.ISerialUseStrategy use_strategy = gameObject.AddComponent<SerialUseStrategy>();
			
			// Always sends campaign id 1000, whatever SerialInput.campaignId holds.
			serial_broker.RequestSerialUse(label.text, 1000, use_strategy);

		}
		
		public void OnPopupClicked()
		{
			GameObject.Destroy(GameObject.Find("PopupOkMenu"));
		}
		/// <summary>
		/// The strategy's success message reaches this empty handler, so pressing this button shows
		/// no confirmation.
		/// </summary>
		public void OnSerialUseReceived()
		{
		}
		
	}
}
