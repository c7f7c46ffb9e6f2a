using UnityEngine;
using Sugoroku;
using Sugoroku.Api.Mail;


public class MailDeleteStrategy : MonoBehaviour, IMailDeleteStrategy
{

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}
	
	#region IMailDeleteStrategy implementation
	public void Execute(bool result)
	{
		// The result flag is ignored; receivers are notified whether it is true or false.
		gameObject.SendMessage( "OnMailDeleteReceived" );
	}
	#endregion
	
	#region IApiStrategy implementation
	public void Fail(Sugoroku.Api.ApiException apiException)
	{
	}
	#endregion
}
