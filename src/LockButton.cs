/*
 * Drives the favourite (lock) button on the card detail panel for one card in the card list
 * controller's sorted list. SetButton(int) stores the card's position and finds the list
 * controller. The parameterless SetButton then sets the caption and background sprite from that
 * card's Lock flag. SetLock disables this button and the panel's Positive Button, then asks the
 * card API broker for the opposite lock state, passing itself. ChangeLock applies a reported flag
 * to the list, the application context and the grid's lock icon, re-enables both buttons and
 * repaints. SetButton(int) must run first, because every other method reads cardListController and
 * selectionCardPosition.
 */
using UnityEngine;
using Sugoroku.Api.Card;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
using Sugoroku.Card;
using Sugoroku.Card.List;

/**
 *	カードのお気に入り（ロック/アンロック）ボタンの表示と、ロック状態の切り替えを管理する。
 */
public class LockButton : MonoBehaviour {
	
	/// <summary>
	/// Unlock is 0 and Lock is 1. These values are compared with the card's uint Lock field and
	/// sent as the requested state.
	/// </summary>
	public enum CARDLOCK{Unlock=0,Lock,Max};
	CardListController cardListController;
	/// <summary>
	/// Zero-based index into cardListController.SortCardList, set by SetButton(int). Grid button
	/// names are one-based, so ChangeLock adds 1.
	/// </summary>
	int selectionCardPosition;
	bool enableButton = true;

	// Use this for initialization
	void Start () {
		Log.i("********** LockButton.Start()");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/**
	 * @param SelectionCardPosition 選択したカードが何番目か
	 */
	public void SetButton(int SelectionCardPosition){
		selectionCardPosition = SelectionCardPosition;
		Log.i("***** LockButton.SetButton(SelectionCardPosition : "+SelectionCardPosition+")");
		// The controller is found by scene object name each time a card is selected. It is kept
		// for SetButton(), SetLock and ChangeLock.
		cardListController = GameObject.Find("Card List Controller").GetComponent<CardListController>();
		Log.i("*** LockButton.SetButton --- cardListController.SortCardList[selectionCardPosition].UniqueCardId : "+cardListController.SortCardList[selectionCardPosition].UniqueCardId);
		Log.i("*** LockButton.ChangeLock --- cardListController.SortCardList[selectionCardPosition].Lock : "+cardListController.SortCardList[selectionCardPosition].Lock);
		SetButton();
	}
	public void SetButton(){
		Log.i("***** LockButton.SetButton()");		
		
		var label = this.gameObject.transform.FindChild("Caption Label").GetComponent<UILabel>();
		var backgroundImage = this.gameObject.transform.FindChild("Background Sprite").GetComponent<UISprite>();
		Log.i("*** LockButton.SetButton --- cardListController.SortCardList[selectionCardPosition].Lock : "+cardListController.SortCardList[selectionCardPosition].Lock);
		// Only 0 counts as unlocked; any other Lock value shows the "remove favourite" caption and
		// the other sprite.
		if(cardListController.SortCardList[selectionCardPosition].Lock == (uint)CARDLOCK.Unlock){
			Log.i("*** LockButton SetButton --- this card is not locked.");
			label.text = "お気に入り登録";
			Log.i("*** LockButton SetButton --- label.text : "+label.text);
			backgroundImage.spriteName = "btn_01r";
		}
		else{
			Log.i("*** LockButton SetButton --- this card is locked.");
			label.text = "お気に入り解除";
			Log.i("*** LockButton SetButton --- label.text : "+label.text);
			backgroundImage.spriteName = "btn_01b";
		}
	}
	/**
	 * カードのロックをする
	 */
	public void SetLock(){
		Log.i("***** LockButton.SetLock()");		
		var cardApiBroker = GameObject.Find("Card Api Broker").GetComponent<CardApiBroker>();
		
		// Both buttons stay disabled until ChangeLock receives the id of the currently selected
		// card.
		GetComponent<UIButton>().isEnabled = false;
		GameObject.Find("UI Root").transform.Find("Card Detail Panel/Button Panel/Positive Button").GetComponent<UIButton>().isEnabled = false;		
		// Requests the opposite state: a card with Lock 0 asks for 1, and any other value asks for
		// 0.
		if(cardListController.SortCardList[selectionCardPosition].Lock == (uint)CARDLOCK.Unlock){
			cardApiBroker.RequestCardLock(this, cardListController.SortCardList[selectionCardPosition].UniqueCardId, (int)CARDLOCK.Lock);
		}
		else{
			cardApiBroker.RequestCardLock(this, cardListController.SortCardList[selectionCardPosition].UniqueCardId, (int)CARDLOCK.Unlock);
		}		
	}
	/**
	 * @param flag_lock ロック状態
	 */
	public void ChangeLock(uint unique_card_id, uint flag_lock){
		Log.i("***** LockButton.ChangeLock(unique_card_id : "+unique_card_id+" / flag_lock : "+flag_lock+")");
		Log.i("*** LockButton.ChangeLock --- cardListController.SortCardList[selectionCardPosition].UniqueCardId : "+cardListController.SortCardList[selectionCardPosition].UniqueCardId);
		Log.i("*** LockButton.ChangeLock --- cardListController.SortCardList[selectionCardPosition].Lock : "+cardListController.SortCardList[selectionCardPosition].Lock);
		// A flag for any card other than the selected one is ignored. Nothing is updated and the
		// buttons stay disabled.
		if(cardListController.SortCardList[selectionCardPosition].UniqueCardId == unique_card_id){
			// The list entry and the application context are both updated, so the two copies
			// agree.
			cardListController.SortCardList[selectionCardPosition].Lock = flag_lock;
			var cardApplicationContext = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();			
			cardApplicationContext.ChangeUserCardLock(unique_card_id, flag_lock);
			
			if(flag_lock == (uint)CARDLOCK.Lock){
				// Position 0 maps to "Card Button1". The Lock sprite is made visible for a locked
				// card and set to alpha 0 otherwise.
				GameObject.Find("UI Root").transform.Find("Card Scroll View/Card Grid/Card Button"+(selectionCardPosition+1)+"/Lock 2D Sprite").GetComponent<UI2DSprite>().alpha=255f;
			}
			else{
				GameObject.Find("UI Root").transform.Find("Card Scroll View/Card Grid/Card Button"+(selectionCardPosition+1)+"/Lock 2D Sprite").GetComponent<UI2DSprite>().alpha=0f;
			}

			GetComponent<UIButton>().isEnabled = true;
			GameObject.Find("UI Root").transform.Find("Card Detail Panel/Button Panel/Positive Button").GetComponent<UIButton>().isEnabled = true;

			// Repaints the caption and sprite from the flag just stored.
			SetButton();
		}
	}
}
