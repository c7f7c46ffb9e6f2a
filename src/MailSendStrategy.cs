/*
 * Reports mail send results to its GameObject. Success sends OnMailSendReceived; failure shows an
 * OK popup with an error text, and closing it destroys the popup and sends OnMailSendFailed.
 */
using UnityEngine;
using Sugoroku;
using Sugoroku.Api.Mail;

public class MailSendStrategy : MonoBehaviour, IMailSendStrategy
{
	PopupOkMenu popupOkMenu = null;


	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}
	
	#region IMailSendStrategy implementation
	public void Execute(bool result)
	{
		gameObject.SendMessage( "OnMailSendReceived" );
	}
	#endregion
	
	#region IApiStrategy implementation
	public void Fail(Sugoroku.Api.ApiException apiException)
	{
		// A second failure before the popup closes reuses and rewrites the same popup.
		if ( popupOkMenu == null )
		{
			popupOkMenu = PopupOkMenu.createInstance();
		}
		popupOkMenu.gameObject.name = "PopupOkMenu";
		popupOkMenu.gameObject.transform.parent = GameObject.Find( "UI Root" ).transform;
		popupOkMenu.gameObject.transform.localScale = new Vector3( 1f, 1f, 1f );
		popupOkMenu.setButtonText("OK", 0);
		popupOkMenu.SetPriority(100);
		// Code 50301 gets a fixed invalid-character message; any other code, for example 500, is
		// appended as "(エラーコード=500)".
		if (apiException.GetErrorCode() == 50301)
		{
			popupOkMenu.setBodyText("使用できない文字が含まれています。");
		}
		else
		{
			popupOkMenu.setBodyText("送信に失敗しました。\n(エラーコード=" + apiException.GetErrorCode() + ")" );
		}
		popupOkMenu.setCallBack( "OnCloseFailedPopup", gameObject );
	}
	#endregion

	void OnCloseFailedPopup()
	{
		if ( popupOkMenu != null )
		{
			GameObject.Destroy( popupOkMenu.gameObject );
			popupOkMenu = null;
		}
		gameObject.SendMessage( "OnMailSendFailed" );
	}
}
