/*
 * Turns the album API result, a list of maps with string "card_id" and "date" entries, into a
 * dictionary of owned cards keyed by card id. It then notifies components on the same GameObject
 * through an OnAlbumGetReceived message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Card;

namespace Sugoroku.Card.Book {
	public class AlbumGetStrategy : MonoBehaviour, IAlbumGetStrategy {

		public Dictionary<int, AlbumListInfo> albumList;
		
		public struct AlbumListInfo
		{
			public int cardId;
			public System.DateTime getDate;
		}


		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		}
		
		public void Execute(IList param) {

			this.albumList = new Dictionary<int, AlbumListInfo>();
			foreach(IDictionary cardMap in param) {
				AlbumListInfo albumListInfo = new AlbumListInfo();
				albumListInfo.cardId	 = int.Parse( (string)cardMap["card_id"] );
				albumListInfo.getDate    = System.DateTime.Parse( (string)cardMap["date"] );
				// Dictionary.Add throws on a repeated card id, and the parses throw on malformed
				// text, so a bad entry stops the loop before the message is sent.
				this.albumList.Add(albumListInfo.cardId, albumListInfo);
			}
		
			gameObject.SendMessage("OnAlbumGetReceived", SendMessageOptions.DontRequireReceiver);
		}
	}
}
