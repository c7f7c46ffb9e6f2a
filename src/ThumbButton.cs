using UnityEngine;
using Sugoroku.Card;
using Sugoroku.Api;

public class ThumbButton : MonoBehaviour
{
	/* DataSource UserCardTableEntity. */
	public Sugoroku.Api.Db.User.UserCardTableEntity cardData;

	// Use this for initialization
	void Awake()
	{
		cardData = new Sugoroku.Api.Db.User.UserCardTableEntity();
	}

	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	/* Called on click from Unity. */
	public void OnClick()
	{

		SoundPlayer.playSoundSE(SoundDefine.SE.TOUCH_DECIDE, true, false, false);
		CardApplicationController
			cardController = GameObject.Find("Card Application Controller").GetComponent<CardApplicationController>();

		// Shows the detail of whatever card was assigned to cardData, which starts out empty from
		// Awake.
		cardController.LoadCardDetail(cardData);
	}
}
