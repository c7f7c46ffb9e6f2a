/*
 * Builds campaignList from the "campaign_list" field of a response, then sends
 * OnSerialCampaignReceived, where SerialMenuManager reads the list.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api;

namespace Sugoroku.Serial {
	public class SerialCampaignStrategy : MonoBehaviour, Sugoroku.Api.Serial.ISerialCampaignStrategy {
		public struct CAMPAIGN_INFO {
			public int		id;
			public string 	name;
		}
		public List<CAMPAIGN_INFO> campaignList;
		
		public void Execute(IDictionary param) {
			if (param == null) {
				return;
			}
			
			// When the key is absent, the list is left as it was and no message is sent.
			if (param.Contains("campaign_list")) {
				IList list = (IList)(param["campaign_list"]);
				campaignList = new List<CAMPAIGN_INFO>();
				foreach (IDictionary item in list) {
					CAMPAIGN_INFO item_info = new CAMPAIGN_INFO();
					// The id is cast to string before parsing, so it must arrive as a string
					// value.
					item_info.id = int.Parse((string)item["campaign_id"]);
					item_info.name = (string)item["campaign_name"];
					campaignList.Add(item_info);
				}
				gameObject.SendMessage("OnSerialCampaignReceived", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
