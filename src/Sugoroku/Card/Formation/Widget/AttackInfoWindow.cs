using UnityEngine;
using System.Collections.Generic;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Formation.Widget {
/// <summary>
/// Lists the attack and element of each card of a deck on the lines "AttackList/0" to "AttackList/5".
/// The helper (FriendMenu.FriendData) takes the first empty line, as in the battle.
/// </summary>
public class AttackInfoWindow : MonoBehaviour {
	// Element codes 1–5 as sprite names; any other value leaves the sprite name empty.
	static readonly string[] ELEMENT_SPRITE = { "", "boss_el_f", "boss_el_w", "boss_el_t", "boss_el_l", "boss_el_d" };

	public void SetDeckInfo (int deckId)
	{
		CardApplicationContext cardContext = GameObject.Find ("Card Application Context").GetComponent<CardApplicationContext> ();
		DeckTableEntity deck = null;
		cardContext.DeckDictionary.TryGetValue (deckId, out deck);
		CardFormationService service = new CardFormationService (cardContext.MasterCardDictionary);
		bool friendShown = FriendMenu.FriendData == null;
		IList<UserCardTableEntity> cards = cardContext.GetUserCardListInDeck (deck);
		for (int i = 0; i < cards.Count; i++) {
			GameObject element = transform.Find ("AttackList/" + i + "/Element").gameObject;
			if (cards [i].UniqueCardId == 0 && !friendShown) {
				friendShown = true;
				SetFriendInfo (i);
				continue;
			}
			bool exist = cards [i].UniqueCardId != 0;
			transform.Find ("AttackList/" + i + "/Value").GetComponent<UILabel> ().text = exist ? service.GetCurrentAttack (cards [i]).ToString ("#,0") : "-";
			element.SetActive (exist);
			if (exist) {
				long at = service.GetElement (cards [i]);
				element.GetComponent<UISprite> ().spriteName = (at > 0 && at < ELEMENT_SPRITE.Length) ? ELEMENT_SPRITE [at] : string.Empty;
			}
		}
	}

	// Shows the window in the middle of the screen; Close parks it off screen again.
	public void Open ()
	{
		gameObject.transform.localPosition = Vector3.zero;
	}

	public virtual void Close ()
	{
		gameObject.transform.localPosition = new Vector3 (700, 0, 0);
	}

	// The helper's line; the window of each screen fills it from the helper it holds.
	protected virtual void SetFriendInfo (int index)
	{
	}
}
}
