/*
 * Requests card master data and album data through ApiBroker.GetJSON, and passes the parsed
 * results to a strategy that is stored when the request is made. In the card master response, each
 * value is one card's dictionary. GetCard turns each into a MasterCardTableEntity, and the results
 * are keyed by CardId. The album response is passed on as the deserialized list, without further
 * parsing. Each request overwrites the stored strategy. If two requests of the same kind overlap,
 * both responses go to the later strategy.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Db.Master;

namespace Sugoroku.Api.Card
{
	public class CardBookApiBroker : ApiBroker
	{
		private const string PATH_MASTER_LIST = "card/mlist";
		private const string PATH_ALBUM_GET = "album/get";
		
		private ICardMasterListStrategy cardMasterListStrategy = null;
		private IAlbumGetStrategy albumGetStrategy = null;
		
		// Use this for initialization
		void Start ()
		{
		
		}
	
		// Update is called once per frame
		void Update ()
		{
		
		}
		
		/// <summary>
		/// Every numeric field arrives as a string and is parsed. A null value leaves that field of
		/// the entity as it was. Name, name_kana and description are always copied, even when null.
		/// EvolutionStage is always reset to 0. Text that is not a number makes Parse throw.
		/// </summary>
		public static MasterCardTableEntity GetCard(MasterCardTableEntity cardEntity, IDictionary info)
		{
			if(info["card_id"] != null)
			{
				int card_id = int.Parse((string) info["card_id"]);
				cardEntity.CardId = card_id;
			}

			if(info["character_id"] != null)
			{
				int character_id = int.Parse((string) info["character_id"]);
				cardEntity.CharacterId = character_id;
			}

			cardEntity.Name = (string) info["name"];
			cardEntity.NameKana = (string) info["name_kana"];
			cardEntity.EvolutionStage = 0;
		
			if(info["rare"] != null)
			{
				int rare = int.Parse((string) info["rare"]);
				cardEntity.Rare =  rare;
			}
		
			if(info["rare_sub"] != null)
			{
				int rare_sub = int.Parse((string) info["rare_sub"]);
				cardEntity.RareSub =  rare_sub;
			}
		
			if(info["cost"] != null)
			{
				int cost = int.Parse((string) info["cost"]);
				cardEntity.Cost = cost;
			}
		
			if(info["attribute"] != null)
			{
				// Attribute is parsed as sbyte, so only -128 to 127 fit. A larger value, such as
				// "200", throws an overflow exception.
				sbyte attribute = sbyte.Parse((string) info["attribute"]);
				cardEntity.Attribute = attribute;
			}

			if (info ["type"] != null) {
					int type = int.Parse ((string)info ["type"]);
					cardEntity.Type = type;
			}

			if (info ["type_synthetic"] != null) {
					int type_synthetic = int.Parse ((string)info ["type_synthetic"]);
					cardEntity.TypeSynthetic = type_synthetic;
			}

			if (info ["card_category"] != null) {
					// card_category is parsed as a byte, so it must be 0 to 255.
					byte card_category = byte.Parse ((string)info ["card_category"]);
					cardEntity.CardCategory = card_category;
			}

			if (info ["world_id"] != null) {
					int world_id = int.Parse ((string)info ["world_id"]);
					cardEntity.WorldId = world_id;
			}

			if (info ["synthetic_exp"] != null) {
					int synthetic_exp = int.Parse ((string)info ["synthetic_exp"]);
					cardEntity.SyntheticExp = synthetic_exp;
			}

			if (info ["sell_medal"] != null) {
					int sell_medal = int.Parse ((string)info ["sell_medal"]);
					cardEntity.SellMedal = sell_medal;
			}

			if (info ["sell_ring"] != null) {
					int sell_ring = int.Parse ((string)info ["sell_ring"]);
					cardEntity.SellRing = sell_ring;
			}

			cardEntity.Descrpition = (string)info["description"];
		
			return cardEntity;
		}
		
		public void RequestCardMasterList(ICardMasterListStrategy cardMasterListStrategy)
		{
			this.cardMasterListStrategy = cardMasterListStrategy;
			
			IDictionary<string, string> queryDictionary = new Dictionary<string, string>();
			queryDictionary.Add("skill_info", "0");
			
			// The response arrives later through RespondCardMasterList, which uses the strategy
			// stored above.
			StartCoroutine(GetJSON(CardBookApiBroker.PATH_MASTER_LIST, RespondCardMasterList, queryDictionary));
		}
		
		public void RespondCardMasterList(string json)
		{
			Debug.Log("RespondCardMasterList JSON = " + json);
			
			IDictionary jsonDictionary = (IDictionary) MiniJSON.Json.Deserialize(json);
			
			IDictionary<int, MasterCardTableEntity> cardDictionary = new Dictionary<int, MasterCardTableEntity>();
			
			foreach(IDictionary cardInfo in jsonDictionary.Values)
			{
				MasterCardTableEntity card = GetCard(new MasterCardTableEntity(), cardInfo);
				// Assigning by index means a duplicate CardId keeps the last card instead of
				// throwing.
				cardDictionary[card.CardId] = card;
			}
			
			cardMasterListStrategy.Execute(cardDictionary);
		}

		public void RequestAlbumGet(IAlbumGetStrategy albumGetStrategy)
		{
			this.albumGetStrategy = albumGetStrategy;
			
			StartCoroutine(GetJSON(CardBookApiBroker.PATH_ALBUM_GET, RespondAlbumGet));
		}
		
		public void RespondAlbumGet(string json)
		{
			Debug.Log("RespondAlbumGet JSON = " + json);
			
			// The album response must deserialize to a JSON array. A JSON object fails this cast.
			IList jsonList = (IList) MiniJSON.Json.Deserialize(json);
			albumGetStrategy.Execute(jsonList);
			
		}
	}
}
