/*
 * Stores a master card dictionary passed in by its caller and announces it to components on the
 * same GameObject with an OnCardMasterListReceived message; the overload taking JSON entities does
 * nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Card;
using Sugoroku.Api.Db.Master;

namespace Sugoroku.Card.Book
{
	public class CardMasterListStrategy : MonoBehaviour, ICardMasterListStrategy {
		
		public IDictionary<int, MasterCardTableEntity> masterCard;
		
		
		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {	
		}
		
		public void Execute(IDictionary<int, CardMasterListJSONEntity> masterCardDictionary) {
		}
		
		public void Execute(IDictionary<int, MasterCardTableEntity> masterCardDictionary) {
			this.masterCard = masterCardDictionary;
			gameObject.SendMessage("OnCardMasterListReceived", SendMessageOptions.DontRequireReceiver);
		}
	}
}
