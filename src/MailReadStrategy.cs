using UnityEngine;
using Sugoroku;
using Sugoroku.Api.Mail;


public class MailReadStrategy : MonoBehaviour, IMailReadStrategy
{

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}
	
	#region IMailReadStrategy implementation
	/// <summary>
	/// Reading produces no follow-up message.
	/// </summary>
	public void Execute(bool result)
	{
	}
	#endregion
	
	#region IApiStrategy implementation
	public void Fail(Sugoroku.Api.ApiException apiException)
	{
	}
	#endregion
}
