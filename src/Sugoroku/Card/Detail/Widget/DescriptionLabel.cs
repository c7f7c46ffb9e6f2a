/*
 * Fills the description label with a card's text from the card service. It then decides whether
 * the text needs dragging and a scroll bar. Both overloads run the same steps and share the
 * baseHeight field. When the new text makes the label taller than the baseline, the box collider
 * is enabled and resized to the full text and "Description Scroll Bar" is activated. Otherwise
 * both are turned off.
 */
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
using UnityEngine;

namespace Sugoroku.Card.Detail.Widget {
public class DescriptionLabel : MonoBehaviour {

	/// <summary>
	/// -1 means not yet captured. The first call of either overload stores the label's height, and
	/// every later text is measured against that height, not the previous text's.
	/// </summary>
	private int baseHeight = -1;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The label height after setting the text is compared with its height before any text was set.
	/// Only text that makes the label taller than that enables dragging and the scroll bar.
	/// </summary>
	public void SetDescription(UserCardTableEntity userCard) {
		var gameObject1 = GameObject.Find("Card Application Context");
		var context     = gameObject1.GetComponent<CardApplicationContext>();

		var service     = new CardApplicationService(context.MasterCardDictionary);
		var description = service.GetDescription(userCard);
        var label = gameObject.GetComponent<UILabel>();

        // Read before the text is assigned, so on the first call it is the label's height before
        // any text was set.
        if (baseHeight < 0) baseHeight = label.height;
        var beforeHeight = baseHeight;
        label.text = description;

        var boxCollider  = gameObject.GetComponent<BoxCollider>();
        var scrollBar    = GameObject.Find("Description Scroll Bar");

        if (label.height > beforeHeight) {
            boxCollider.enabled = true;
            // The collider's height follows the text. Its centre is moved down by half of it: for
            // a height of 400 the centre is at y -200, so the box spans 0 to -400.
            boxCollider.size    = new Vector2(boxCollider.size.x, label.height);
            boxCollider.center  = new Vector2(boxCollider.center.x, label.height / 2f * -1f);
            scrollBar.SetActive(true);
        }
        else {
            boxCollider.enabled = false;
            scrollBar.SetActive(false);
        }

        Debug.Log("Description --> " + label.text);
	}
	public void SetDescription(MasterCardTableEntity masterCard) {
		var gameObject1 = GameObject.Find("Card Application Context");
		var context     = gameObject1.GetComponent<CardApplicationContext>();

		var service     = new CardApplicationService(context.MasterCardDictionary);
		var description = service.GetDescription(masterCard);
        var label = gameObject.GetComponent<UILabel>();

        // Same baseline logic as the user-card overload, using the shared baseHeight.
        if (baseHeight < 0) baseHeight = label.height;
        var beforeHeight = baseHeight;
        label.text = description;

        var boxCollider  = gameObject.GetComponent<BoxCollider>();
        var scrollBar    = GameObject.Find("Description Scroll Bar");

        if (label.height > beforeHeight) {
            boxCollider.enabled = true;
            boxCollider.size    = new Vector2(boxCollider.size.x, label.height);
            boxCollider.center  = new Vector2(boxCollider.center.x, label.height / 2f * -1f);
            scrollBar.SetActive(true);
        }
        else {
            boxCollider.enabled = false;
            scrollBar.SetActive(false);
        }

        Debug.Log("Description --> " + label.text);
	}
}

}
