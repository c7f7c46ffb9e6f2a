/*
 * Requests the mail list when the scene starts and turns the unread count into two badges. Start
 * adds a MailApiBroker and a MailListStrategy to this GameObject and asks for the list. The
 * strategy sends OnMailListReceived back to this object, which counts entries with status 1. The
 * two scene buttons play a sound and fade to the send or receive scene.
 */
using UnityEngine;
using Sugoroku.Api.Mail;

public class MailListManager : MonoBehaviour
{
	MailApiBroker mailApiBroker = null;

	GameObject goBadge;

	// Use this for initialization
	void Awake()
	{
		// The badge stays hidden and transparent until a count arrives; a missing path makes this
		// lookup throw.
		goBadge = GameObject.Find( "UI Root/ReceiveListButton/Badge" );
		goBadge.gameObject.GetComponent<UI2DSprite> ().alpha = 0;
		goBadge.SetActive( false );
	}

	void Start()
	{
		// メール一覧を取得する
		mailApiBroker = gameObject.AddComponent<MailApiBroker>();
		IMailListStrategy mailListStrategy = gameObject.AddComponent<MailListStrategy>();
		mailApiBroker.RequestMailList( mailListStrategy );

	}
	
	// Update is called once per frame
	void Update()
	{
	
	}


	public void OnSendMailClicked()
	{
		SoundPlayer.playSoundSE(SoundDefine.SE.SE_SYS_DECIDE, true);
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel ("mail_send", ConstManager.FADE_INOUT_SPD );
	}

	public void OnReceiveListClicked()
	{
		SoundPlayer.playSoundSE(SoundDefine.SE.SE_SYS_DECIDE, true);
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel ("mail_receive", ConstManager.FADE_INOUT_SPD );
	}

	#region OnMailListReceived
	public void OnMailListReceived()
	{
		MailListStrategy mailListStrategy = gameObject.GetComponent<MailListStrategy>();
		
		// バッジ
		int cnt = 0;
		foreach ( UserMailJSONEntity mailEntity in mailListStrategy.mailList.Values )
		{
			// 未読
			if ( mailEntity.UserMail.Status == 1 )
			{
				++cnt;
			}
		}

		// The footer badge is reached through the persistent UnDestroyObjects branch under UI
		// Root, and it stays transparent unless unread mail exists.
		GameObject optionBadge = GameObject.Find( "UI Root" ).transform.Find( "UnDestroyObjects/MainFooter/Base/Option/Badge" ).gameObject;
		UILabel optionBadgeLb = optionBadge.transform.Find("Value").GetComponent<UILabel>();
		optionBadge.gameObject.GetComponent<UI2DSprite> ().alpha = 0;

		if ( cnt == 0 )
		{
			// 未読無し時は非表示
			goBadge.SetActive( false );
			optionBadge.SetActive (false);
		}
		else
		{
			UILabel cLbValue = goBadge.transform.Find( "ValueLabel" ).GetComponent<UILabel>();

			goBadge.SetActive( true );
			optionBadge.SetActive (true);
			// Counts above 50 are capped in text, so 51 shows "50+" and 50 shows "50". Both badges
			// get the same text and become opaque together.
			if ( 50 < cnt )
			{
				optionBadgeLb.text = "50+";
				cLbValue.text = "50+";
			}
			else
			{
				optionBadgeLb.text = cnt.ToString();
				cLbValue.text = cnt.ToString();
			}

			goBadge.gameObject.GetComponent<UI2DSprite> ().alpha = 255;
			optionBadge.gameObject.GetComponent<UI2DSprite> ().alpha = 255;
		}
	}
	#endregion OnMailListReceived

}
