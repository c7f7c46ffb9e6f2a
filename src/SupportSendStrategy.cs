/*
 * Handles the support send API reply. When param["result"] is null, support_id is parsed into
 * supportId. Otherwise supportId becomes -1 and result holds the message. Either way it then sends
 * OnSupportSendReceived to the same game object.
 */
using Sugoroku.Api;
using Sugoroku.Api.Support;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class SupportSendStrategy : MonoBehaviour, ISupportSendStrategy
{
		public int supportId;
		public string result;

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void Execute (IDictionary param)
	{
		if(param["result"] == null)
		{
			this.supportId = int.Parse((string)param["support_id"]);
		}
		else
		{
			this.supportId = -1;
			this.result = (string)param["result"];
		}
		this.gameObject.SendMessage("OnSupportSendReceived");
	}
	
	public void Fail(ApiException apiException)
	{
		if (apiException.GetErrorCode() == ApiException.ERROR_CODE_NO_USER_ID)
		{
		}
	}

}
