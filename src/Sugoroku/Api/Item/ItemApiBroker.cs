using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

namespace Sugoroku.Api.Item
{
	/// <summary>
	/// Broker for items: the item master ("item/mlist"), the user's items ("item/ulist"), using an
	/// item such as a slot ticket ("item/use") and syncing the orbs ("user/orb"). Use and orb
	/// replies go to the target through ItemUseResponseData (success or fail method).
	/// </summary>
	public class ItemApiBroker : ApiBroker
	{
		private const string PATH_MLIST = "item/mlist";
		private const string PATH_ULIST = "item/ulist";
		private const string PATH_USE = "item/use";
		private const string PATH_ORB = "user/orb";

		private static ItemApiBroker instance;
		public static ItemApiBroker Instance
		{
			get
			{
				if (instance == null)
				{
					GameObject obj = new GameObject("ItemApiBroker");
					DontDestroyOnLoad(obj);
					instance = obj.AddComponent<ItemApiBroker>();
				}
				return instance;
			}
		}

		public void RequestItemMList(IItemMListStrategy strategy)
		{
			StartCoroutine(GetJSON(PATH_MLIST, json => {
				if (apiException != null) strategy.Fail(apiException);
				else strategy.Execute((IDictionary)Json.Deserialize(json));
			}));
		}

		public void RequestItemUList(IItemUListStrategy strategy)
		{
			StartCoroutine(GetJSON(PATH_ULIST, json => {
				if (apiException != null) strategy.Fail(apiException);
				else strategy.Execute((IDictionary)Json.Deserialize(json));
			}));
		}

		public void RequestItemUse(GameObject target, string success, string fail, int itemId, int num, int orb, string instanceCode)
		{
			Dictionary<string, string> parameters = OrbParameters(orb, instanceCode);
			parameters.Add("item_id", itemId.ToString());
			parameters.Add("num", num.ToString());
			ItemUseResponseData response = new ItemUseResponseData(target, success, fail, instanceCode, orb);
			StartCoroutine(GetJSON(PATH_USE, json => response.SetResponse(json, apiException, true), parameters));
		}

		public void RequestUserOrb(GameObject target, string success, string fail, int orb, string instanceCode)
		{
			ItemUseResponseData response = new ItemUseResponseData(target, success, fail, instanceCode, orb);
			StartCoroutine(GetJSON(PATH_ORB, json => response.SetResponse(json, apiException, false), OrbParameters(orb, instanceCode)));
		}

		private static Dictionary<string, string> OrbParameters(int orb, string instanceCode)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("orb", orb.ToString());
			parameters.Add("instance_code", instanceCode);
			return parameters;
		}
	}
}
