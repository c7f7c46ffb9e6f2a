/*
 * Lays out card book items in a five-column grid and re-sorts them. The first createList call
 * copies the id, rarity, attribute and acquisition date of every master card into sortInfo. It
 * then creates one CardBookItem child per card in dictionary order and marks owned cards as open.
 * Each later call with a different sort type or order gives unowned cards a placeholder date,
 * sorts a copy of sortInfo with the matching comparer, and moves the existing children, found by
 * name, to their new slots.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Sugoroku;
using Sugoroku.Api.Card;
using Sugoroku.Card.Book;

namespace Sugoroku.Card.Book.Widget {
	public class CardBookGrid : MonoBehaviour {

		public const string SORT_TYPE_ID 		= "ID";
		public const string SORT_TYPE_RARELITY 	= "レアリティ";
		public const string SORT_TYPE_ATTRIBUTE = "属性";
		public const string SORT_TYPE_GET 		= "入手順";
		
		public const string SORT_ORDER_UP 		= "昇順";
		public const string SORT_ORDER_DOWN 	= "降順";
		
		/** スクロール位置：上 */
		private const int ITEM_TOP = 0;
		/** スクロール位置：左 */
		private const int ITEM_LEFT = 0;
		/** スクロール位置：直下列 */
		private const int ITEM_HEIGHT = 120;
		/** スクロール位置：直横列 */
		private const int ITEM_WIDTH = 120;

		private bool isUpdate;
		/// <summary>
		/// Empty until the first createList; that empty value is what selects the create path over
		/// the re-sort path.
		/// </summary>
		private string sortType = string.Empty;
		private string sortOrder = string.Empty;
		/// <summary>
		/// Keyed by card id and filled only on the first call, so master cards added after that
		/// never appear.
		/// </summary>
		private Dictionary<int, AlbumSortInfo> sortInfo = new Dictionary<int, AlbumSortInfo>();
	
		// Use this for initialization
		void Start () {

		}
		
		// Update is called once per frame
		void Update () {
		    
			if (this.isUpdate == true)
			{
				this.isUpdate = false;
				BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
				boxCollider.enabled = false;
				boxCollider.enabled = true;
			}
		}
		
		public void createList(IDictionary<int, CardMasterListJSONEntity> items, 
								Dictionary<int, AlbumGetStrategy.AlbumListInfo> albumList, 
								string s_type, string s_order)
		{
			Log.i("***** CardBookGrid.createList(items, albumList, s_type, s_order)");
			
			// Repeating the current type and order does nothing, so picking the same popup value
			// again causes no relayout.
			if (sortType == s_type && sortOrder == s_order)
			{
				return;
			}

			string befSortType = sortType;
			Log.i("*** CardBookGrid.createList() --- now sortType : " + this.sortType);
			Log.i("*** CardBookGrid.createList() --- now sortOrder : " + this.sortOrder);
			this.sortOrder = s_order;
			this.sortType = s_type;
			Log.i("*** CardBookGrid.createList() --- change sortType : " + this.sortType);
			Log.i("*** CardBookGrid.createList() --- change sortOrder : " + this.sortOrder);
			
			if (befSortType == string.Empty)
			{
				foreach (int cardId in items.Keys)
				{
					AlbumSortInfo albumSortInfo = new AlbumSortInfo();
					albumSortInfo.CardId = items[cardId].CardId;
					albumSortInfo.Rare = items[cardId].Rare;
					albumSortInfo.Attribute = items[cardId].Attribute;
					if (albumList.ContainsKey(albumSortInfo.CardId) == true)
					{
						albumSortInfo.GetDate = albumList[albumSortInfo.CardId].getDate;
					}
					else
					{
						// The date is set again from the current order before each later sort.
						albumSortInfo.GetDate = GetUnownedDate(this.sortOrder);
					}
					this.sortInfo.Add(albumSortInfo.CardId, albumSortInfo);
				}
			}
			// A copy is sorted, so the dictionary itself is not reordered by the sort.
			List<KeyValuePair<int, AlbumSortInfo>> itemList = new List<KeyValuePair<int,AlbumSortInfo>>(this.sortInfo);

			if (befSortType == string.Empty)
			{
				Log.i("*** CardBookGrid.createList() --- first create");
				// The first build does not sort even though ID ascending is requested; items keep
				// sortInfo's enumeration order.
				this.UpdateList(itemList, albumList, -1);
			}
			else
			{
				Log.i("*** CardBookGrid.createList() --- proc sort");
				for (int i = 0; i < itemList.Count; i++)
				{
					if (albumList.ContainsKey(itemList[i].Key) == false)
					{
						AlbumSortInfo unownedInfo = itemList[i].Value;
						unownedInfo.GetDate = GetUnownedDate(s_order);
						itemList[i] = new KeyValuePair<int, AlbumSortInfo>(itemList[i].Key, unownedInfo);
					}
				}
				// An order or type that matches no constant leaves the list unsorted, but it is
				// still laid out again below.
				if (s_order == SORT_ORDER_UP)
				{
					switch(s_type)
					{
					// List.Sort is not stable, so cards with equal keys, such as two of the same
					// rarity, may come out in any relative order.
					case SORT_TYPE_ID: 			itemList.Sort(this.SortIdUp); break;
					case SORT_TYPE_RARELITY: 	itemList.Sort(this.SortRareUp); break;
					case SORT_TYPE_ATTRIBUTE: 	itemList.Sort(this.SortAttributeUp); break;
					case SORT_TYPE_GET: 		itemList.Sort(this.SortGetUp); break;
					}
				}
				else if(s_order == SORT_ORDER_DOWN)
				{
					switch(s_type)
					{
					case SORT_TYPE_ID: 			itemList.Sort(this.SortIdDown); break;
					case SORT_TYPE_RARELITY: 	itemList.Sort(this.SortRareDown); break;
					case SORT_TYPE_ATTRIBUTE: 	itemList.Sort(this.SortAttributeDown); break;
					case SORT_TYPE_GET: 		itemList.Sort(this.SortGetDown); break;
					}
					
				}
				this.UpdateList(itemList, albumList, 1);
			}
		}
		
		private void UpdateList(List<KeyValuePair<int, AlbumSortInfo>> itemList, Dictionary<int, AlbumGetStrategy.AlbumListInfo> albumList, int type)
		{
			// Positions run left to right in steps of ITEM_WIDTH and down in steps of ITEM_HEIGHT,
			// starting from (0, 0).
			int itemLeft = ITEM_TOP;
			int itemTop  = ITEM_LEFT;
			int itemCount = 0;
			
			if (type == -1)
			{
				// Any existing children are destroyed first; Destroy takes effect at the end of
				// the frame.
				foreach (Transform child in this.gameObject.transform)
				{
					GameObject.Destroy(child.gameObject);
				}
				
				foreach (KeyValuePair<int, AlbumSortInfo> albumSortInfo in itemList)
				{
					AlbumSortInfo albumItem = albumSortInfo.Value;
					
					CardBookItem cardBookItemManager = CardBookItem.createInstance(gameObject);
					cardBookItemManager.transform.localPosition = new Vector3(itemLeft, itemTop, 0);
					cardBookItemManager.cardId = albumItem.CardId;
					cardBookItemManager.callbackObject = GameObject.Find("CardBookManager");
					// Owned cards, those present in albumList, are open; the rest are shown
					// covered and disabled by CardBookItem.
					cardBookItemManager.isOpen = albumList.ContainsKey(cardBookItemManager.cardId);
					itemCount++;
		
					// Five items per row: the 5th item ends the row, so the 6th starts at (0,
					// -120) and the 7th sits at (120, -120).
					if (itemCount % 5 == 0)
					{
						itemLeft = 0;
						itemTop -= ITEM_HEIGHT;
					}
					else
					{
						itemLeft += ITEM_WIDTH;
					}
				}
			
				// Set only on a full build, so the collider toggle in Update runs once per rebuild
				// from scratch.
				this.isUpdate = true;
				UIAnchor anchor = this.gameObject.GetComponent<UIAnchor>();
			    anchor.runOnlyOnce = true;
			}
			else
			{ 
				foreach (KeyValuePair<int, AlbumSortInfo> albumSortInfo in itemList)
				{
					AlbumSortInfo albumItem = albumSortInfo.Value;
					
					// Relies on CardBookItem.Start having renamed each item to "CardBookItem" plus
					// its id; Find searches only the grid's direct children.
					GameObject item = this.gameObject.transform.Find("CardBookItem" + albumItem.CardId).gameObject;
					item.transform.localPosition = new Vector3(itemLeft, itemTop, 0);
					itemCount++;
				
					if (itemCount % 5 == 0)
					{
						itemLeft = 0;
						itemTop -= ITEM_HEIGHT;
					}
					else
					{
						itemLeft += ITEM_WIDTH;
					}
				}
			}
		}
					
		/// <summary>
		/// Comparers return the key difference; for ids 3 and 7, SortIdUp gives -4, which puts 3
		/// first.
		/// </summary>
		private int SortIdUp(KeyValuePair<int, AlbumSortInfo> v1, KeyValuePair<int, AlbumSortInfo> v2)
		{ return v1.Value.CardId - v2.Value.CardId; }
		
		private int SortIdDown(KeyValuePair<int, AlbumSortInfo> v1, KeyValuePair<int, AlbumSortInfo> v2)
		{ return v2.Value.CardId - v1.Value.CardId; }

		private int SortRareUp(KeyValuePair<int, AlbumSortInfo> v1, KeyValuePair<int, AlbumSortInfo> v2)
		{ return v1.Value.Rare - v2.Value.Rare; }
		
		private int SortRareDown(KeyValuePair<int, AlbumSortInfo> v1, KeyValuePair<int, AlbumSortInfo> v2)
		{ return v2.Value.Rare - v1.Value.Rare; }
	
		private int SortAttributeUp(KeyValuePair<int, AlbumSortInfo> v1, KeyValuePair<int, AlbumSortInfo> v2)
		{ return v1.Value.Attribute - v2.Value.Attribute; }

		private int SortAttributeDown(KeyValuePair<int, AlbumSortInfo> v1, KeyValuePair<int, AlbumSortInfo> v2)
		{ return v2.Value.Attribute - v1.Value.Attribute; }
		
		/// <summary>
		/// Unowned cards get a far-future or epoch date so they land at the end of the "入手順" sort.
		/// </summary>
		private static System.DateTime GetUnownedDate(string order)
		{
			return System.DateTime.Parse((order == SORT_ORDER_UP) ? "2100/01/01 00:00:00" : "1970/01/01 00:00:00");
		}

		/// <summary>
		/// Returns 0 for equal dates such as unowned cards.
		/// </summary>
		private int SortGetUp(KeyValuePair<int, AlbumSortInfo> v1, KeyValuePair<int, AlbumSortInfo> v2)
		{ return v1.Value.GetDate.CompareTo(v2.Value.GetDate); }

		private int SortGetDown(KeyValuePair<int, AlbumSortInfo> v1, KeyValuePair<int, AlbumSortInfo> v2)
		{ return v2.Value.GetDate.CompareTo(v1.Value.GetDate); }
	}
}
