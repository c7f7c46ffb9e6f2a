/*
 * A single campaign row: it shows caption on its "Caption" label and, when clicked, plays a sound
 * and sends OnSerialAdItemClicked with its own object to callbackObject.
 */
using UnityEngine;

namespace Sugoroku.Serial.Widget
{
	public class SerialAdItem : MonoBehaviour
	{
		public int campaignId;	// キャンペーンＩＤ
		public GameObject callbackObject;	// コールバックを受け取るオブジェクト
		
		/// <summary>
		/// Read only once in Start, so it must be set before the first frame; later changes do not
		/// update the label.
		/// </summary>
		public string caption = string.Empty;
		
		// Use this for initialization
		void Start ()
		{
			UILabel label = gameObject.transform.Find("Caption").GetComponent<UILabel>();
			label.text = this.caption;
		}
		// Update is called once per frame
		void Update ()
		{
			
		}
		
		private void OnClick()
		{
			SoundPlayer.playSoundSE ((short)SoundDefine.SE.SYS_SE_DECIDE, true, false, false);
			if (callbackObject != null) {
				// Passes its own GameObject so the receiver can read campaignId from it.
				callbackObject.SendMessage("OnSerialAdItemClicked", gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		public static SerialAdItem createInstance(GameObject parent)
		{
			GameObject obj = MyUtils.loadResourcePrefab("Serial/SerialAdItem", "Prefab");
			obj.transform.parent = parent.transform;
			obj.transform.localScale = new Vector3(1, 1,1);
			obj.transform.localPosition = new Vector3(0, 0, 0);
			
			return obj.GetComponent<SerialAdItem>();
		}
		
		
	}
}
