/*
 * Requests the serial campaign list on start, using a SerialCampaignStrategy on the same object.
 * When OnSerialCampaignReceived arrives, one SerialAdItem per campaign is stacked downward in
 * "SerialGrid", and item clicks route back here to open SerialInput. If the scene parameter names
 * a campaign in the list, the input dialog opens immediately.
 */
using UnityEngine;

namespace Sugoroku.Serial
{
	public class SerialMenuManager : MonoBehaviour
	{
		public const int ITEM_TOP = 0;
		/// <summary>
		/// Vertical spacing between items: they are placed at y = 0, -120, -240, and so on.
		/// </summary>
		public const int ITEM_HEIGHT = 120;

		private string campId;
		private bool Coll_flag; //征服キャンペーン以外から来た場合
		private Sugoroku.Serial.SerialCampaignStrategy serialCampaignStrategy;
		// Use this for initialization
		void Start ()
		{
			Sugoroku.Api.Serial.SerialApiBroker serial_broker = gameObject.AddComponent<Sugoroku.Api.Serial.SerialApiBroker>();
			
			serialCampaignStrategy = gameObject.AddComponent<SerialCampaignStrategy>();
			
			serial_broker.RequestSerialCampaign(serialCampaignStrategy);
		}
		
		// Update is called once per frame
		void Update ()
		{
		
		}
		
		public void OnSerialCampaignReceived()
		{
			GameObject grid = GameObject.Find("SerialGrid");
			int pos_y = ITEM_TOP;
			// The scene parameter is cleared after it is read, so the requested campaign applies
			// only once; a value that is not an integer makes int.Parse throw.
			campId = SceneTransit.GetSceneParam();
			// -1 marks that no campaign was requested.
			int nCampId = -1;
			if( string.IsNullOrEmpty(campId) == false) {
				SceneTransit.SetSceneParam("");
				nCampId = int.Parse(campId);
			}

			Coll_flag = false;
			foreach (SerialCampaignStrategy.CAMPAIGN_INFO item_info in serialCampaignStrategy.campaignList) {
				Sugoroku.Serial.Widget.SerialAdItem item = Sugoroku.Serial.Widget.SerialAdItem.createInstance(grid);
				item.transform.localPosition = new Vector3(0, pos_y,0);
				item.campaignId = item_info.id;
				item.caption = item_info.name;
				item.callbackObject = this.gameObject;
				if(item_info.id == nCampId){
					Coll_flag = true;
				}
				pos_y -= ITEM_HEIGHT;
			}
			UIAnchor anchor = grid.GetComponent<UIAnchor>();
			anchor.runOnlyOnce = true;
			//征服IDがあった場合　キャンペーン入力画面を自動的に表示
			if(Coll_flag){
				SerialInput serialInput;
				serialInput = SerialInput.createInstance();
				serialInput.campaignId = nCampId;
				Debug.Log ("Coll_flag----------------------------------->"+Coll_flag);
			}
		}
		
		public void OnSerialAdItemClicked(GameObject item)
		{
			Sugoroku.Serial.Widget.SerialAdItem serial_item = item.GetComponent<Sugoroku.Serial.Widget.SerialAdItem>();
			SerialInput serialInput;
			serialInput = SerialInput.createInstance();
			// Opens the dialog for the campaign stored on the clicked row.
			serialInput.campaignId = serial_item.campaignId;
		}
	}
}
