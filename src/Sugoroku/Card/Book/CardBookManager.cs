/*
 * Drives the card book screen. Start attaches an AlbumGetStrategy to this same GameObject and
 * hands it to the API broker, so the strategy's OnAlbumGetReceived message reaches this component.
 * That handler builds the grid from the master cards and the album, shows the owned/total count
 * and unlocks sorting. Later popup changes re-sort the grid, and item clicks open the card detail
 * view.
 */
using UnityEngine;
using System;
using Sugoroku;
using Sugoroku.Api.Card;
using Sugoroku.Card.Book.Widget;

namespace Sugoroku.Card.Book {
	public class CardBookManager : MonoBehaviour {

		CardApplicationContext cardContext;
		CardBookApiBroker cardBookApiBroker;
		AlbumGetStrategy albumGetStrategy;
		bool isListReceived = false;
		
		// Use this for initialization
		void Start () {

			cardContext = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
			albumGetStrategy = this.gameObject.AddComponent<AlbumGetStrategy>();
			
			cardBookApiBroker = GameObject.Find("CardBookApiBroker").GetComponent<CardBookApiBroker>();
			// The request must follow AddComponent so that the strategy exists; the reply comes
			// back to this object as OnAlbumGetReceived.
			cardBookApiBroker.RequestAlbumGet(albumGetStrategy);
			
			// sort
			UIPopupList typePopup = GameObject.Find("UI Root").transform.Find("Sort/Type").GetComponent<UIPopupList>();
			// These labels must match CardBookGrid's SORT_TYPE constants, because the popup's
			// value is passed straight to createList as the sort key.
			typePopup.items.Add("ID");
			typePopup.items.Add("レアリティ");
			typePopup.items.Add("属性");
			typePopup.items.Add("入手順");
			
			// order
			UIPopupList orderPopup = GameObject.Find("UI Root").transform.Find("Sort/Order").GetComponent<UIPopupList>();
			orderPopup.items.Add("昇順");
			orderPopup.items.Add("降順");
			
		}
		
		// Update is called once per frame
		void Update () {
		}
		
		public void OnSortButtonClicked()
		{
			SoundPlayer.playSoundSE(SoundDefine.SE.TAP_SYSTEM_SE, true, false, false);
		}
		
		public void OnSortChange()
		{
			// Until the album arrives, albumList is null and the grid has no items, so popup
			// changes before then are ignored.
			if (this.isListReceived == false)
			{
				return;
			}

			UIPopupList typePopup = GameObject.Find("UI Root").transform.Find("Sort/Type").GetComponent<UIPopupList>();
			UIPopupList orderPopup = GameObject.Find("UI Root").transform.Find("Sort/Order").GetComponent<UIPopupList>();
			
			CardBookGrid cardBookGrid = GameObject.Find("UI Root").transform.Find("CardScrollView/Grid").GetComponent<CardBookGrid>();
			cardBookGrid.createList(cardContext.MasterCardDictionary, albumGetStrategy.albumList, typePopup.value, orderPopup.value);
		}
		
		public void OnAlbumGetReceived()
		{
			// カードアルバム獲得
			CardBookGrid cardBookGrid = GameObject.Find("UI Root").transform.Find("CardScrollView/Grid").GetComponent<CardBookGrid>();
			cardBookGrid.createList(cardContext.MasterCardDictionary, albumGetStrategy.albumList, "ID", "昇順");
			
			// カード枚数表示
			UILabel cardCount = GameObject.Find("UI Root").transform.Find("CardCount/Count").GetComponent<UILabel>();
			// For example, 12 owned cards out of 80 master cards shows "12/80".
			cardCount.text = albumGetStrategy.albumList.Count + "/" + cardContext.MasterCardDictionary.Count;
			
			this.isListReceived = true;
		}
		
		public void OnCardBookItemClicked(GameObject item)
		{
			CardBookItem cardBookItem = item.GetComponent<CardBookItem>();
			CardApplicationController cardController = SingletonMonoBehaviour<CardApplicationController>.Instance;
			cardController.LoadCardDetail(cardContext.GetMasterCardWithSkillIdList(cardBookItem.cardId));
		}
	}
}
