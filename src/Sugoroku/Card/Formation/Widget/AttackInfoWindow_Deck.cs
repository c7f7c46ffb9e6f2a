/*
 * Deck screen variant of the attack info window. Close restores the start button, both arrows and
 * footer touch that MainDeckManager.Click disabled, and moves the window to x 700. SetFriendInfo
 * fills the given AttackList row with the friend card's attack and an element icon.
 */
using UnityEngine;
using Sugoroku.Api.Db.User;
using Sugoroku.Api.Db.Master;
using Sugoroku.Card;
using Sugoroku.Card.Formation;

namespace Sugoroku.Card.Formation.Widget {
public class AttackInfoWindow_Deck : AttackInfoWindow {
public override void Close ()
{
	GameObject.Find ("StartButton").GetComponent<UIButton> ().isEnabled = true;
	GameObject.Find ("YazirushiL").GetComponent<UIButton>().isEnabled = true;
	GameObject.Find ("YazirushiR").GetComponent<UIButton>().isEnabled = true;
	FooterConfig.IsEnableTouch = true;
	gameObject.transform.localPosition = new Vector3 (700, 0, 0);
}

protected override void SetFriendInfo (int index)
{
	// A fresh entity is filled from FriendData before the service computes from it.
	UserCardTableEntity usercard = new UserCardTableEntity ();
	usercard.Copy (FriendMenu.FriendData);
	CardApplicationContext cardContext = GameObject.Find ("Card Application Context").GetComponent<CardApplicationContext> ();
	CardFormationContext context = SingletonMonoBehaviour<CardFormationContext>.Instance;

	CardFormationService service = new CardFormationService (cardContext.MasterCardDictionary);
	long attack = service.GetCurrentAttack (usercard);
	// The "#,0" format adds group separators, so 12345 shows as 12,345 under the current culture.
	gameObject.transform.Find ("AttackList/"+ index +"/Value").GetComponent<UILabel> ().text = attack.ToString ("#,0");

	gameObject.transform.Find("AttackList/"+ index +"/Element").gameObject.SetActive(true);
	string element = string.Empty;
 	long at = service.GetElement (usercard);
	// Element codes 1 to 5 each map to a boss element sprite, and any other value leaves the
	// sprite name empty.
	switch (at) {
	case 1:
		element = "boss_el_f";
		break;

	case 2:
		element = "boss_el_w";
		break;

	case 3:
		element = "boss_el_t";
		break;

	case 4:
		element = "boss_el_l";
		break;

	case 5:
		element = "boss_el_d";
		break;
	default:
		break;
	}
	gameObject.transform.Find("AttackList/"+ index +"/Element").GetComponent<UISprite> ().spriteName = element;
}
}
}
