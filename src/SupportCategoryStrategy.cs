/*
 * Handles the support category API reply. It copies each string in param["category"] into
 * categoryList in order, then sends OnSupportCategoryReceived to the same game object. There
 * ContactView fills its category popup.
 */
using Sugoroku.Api;
using Sugoroku.Api.Support;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class SupportCategoryStrategy : MonoBehaviour, ISupportCategoryStrategy
{
		public List<string> categoryList;

	void Start()
	{
	}

	void Update()
	{
	}

	public void Execute(IDictionary param)
	{
		this.categoryList = new List<string>();

		IList category = (IList)param["category"];
		for (int i = 0; i < category.Count; i++) {
			this.categoryList.Add((string)category[i]);
		}
		this.gameObject.SendMessage("OnSupportCategoryReceived");
	}

	public void Fail(ApiException apiException)
	{
		if (apiException.GetErrorCode() == ApiException.ERROR_CODE_NO_USER_ID)
		{
		}
	}
}
