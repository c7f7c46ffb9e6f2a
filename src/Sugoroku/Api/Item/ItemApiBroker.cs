/*
 * Sends the item requests and hands each reply on. The master and user list replies go to the
 * strategy kept from the request: on success it gets the parsed dictionary, on error it gets the
 * exception. Item use and orb sync build an ItemUseResponseData from the target, the method names,
 * the instance code and the orb, then pass it the raw JSON and the error. Each kind of request
 * keeps only the handler of its latest request in a field. The broker is a lazily created
 * singleton on its own GameObject that outlives scene loads.
 */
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

		private IItemMListStrategy itemMListStrategy;
		private IItemUListStrategy itemUListStrategy;
		private ItemUseResponseData itemUseResponse;
		private ItemUseResponseData userOrbResponse;

		private static ItemApiBroker instance;
		public static ItemApiBroker Instance
		{
			get
			{
				if (instance == null)
				{
					GameObject obj = new GameObject("ItemApiBroker");
					// Keeps the broker, and the coroutines it runs, alive across scene changes.
					DontDestroyOnLoad(obj);
					instance = obj.AddComponent<ItemApiBroker>();
				}
				return instance;
			}
		}

		public void RequestItemMList(IItemMListStrategy strategy)
		{
			this.itemMListStrategy = strategy;
			StartCoroutine(GetJSON(PATH_MLIST, RespondItemMList));
		}

		private void RespondItemMList(string json)
		{
			// An error from the request goes to Fail, and the JSON is then not parsed.
			if (apiException != null)
			{
				itemMListStrategy.Fail(apiException);
				return;
			}
			itemMListStrategy.Execute((IDictionary)Json.Deserialize(json));
		}

		public void RequestItemUList(IItemUListStrategy strategy)
		{
			this.itemUListStrategy = strategy;
			StartCoroutine(GetJSON(PATH_ULIST, RespondItemUList));
		}

		private void RespondItemUList(string json)
		{
			if (apiException != null)
			{
				itemUListStrategy.Fail(apiException);
				return;
			}
			itemUListStrategy.Execute((IDictionary)Json.Deserialize(json));
		}

		public void RequestItemUse(GameObject target, string success, string fail, int itemId, int num, int orb, string instanceCode)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("orb", orb.ToString());
			parameters.Add("instance_code", instanceCode);
			parameters.Add("item_id", itemId.ToString());
			parameters.Add("num", num.ToString());
			// The orb and instance code are stored with the target so the reply handler can use
			// them together with the answer.
			this.itemUseResponse = new ItemUseResponseData(target, success, fail, instanceCode, orb);
			StartCoroutine(GetJSON(PATH_USE, RespondItemUse, parameters));
		}

		private void RespondItemUse(string json)
		{
			// The last argument marks this as an item use reply; the orb reply passes false.
			this.itemUseResponse.SetResponse(json, apiException, true);
		}

		public void RequestUserOrb(GameObject target, string success, string fail, int orb, string instanceCode)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("orb", orb.ToString());
			parameters.Add("instance_code", instanceCode);
			this.userOrbResponse = new ItemUseResponseData(target, success, fail, instanceCode, orb);
			StartCoroutine(GetJSON(PATH_ORB, RespondUserOrb, parameters));
		}

		private void RespondUserOrb(string json)
		{
			this.userOrbResponse.SetResponse(json, apiException, false);
		}
	}
}
