/*
 * Parses a login API response into public day counters for the first-time, normal and event
 * bonuses. It then waits for stage loading before notifying components on the same GameObject.
 * Execute starts DoPlay as a coroutine, and DoPlay fills the fields, polls MainStageOpen.IsLoadEnd
 * once per frame, and then sends OnLoginBonusCheckReceived.
 */
using UnityEngine;
using System.Collections;
using Sugoroku;
using Sugoroku.Api.Login;
using System.Collections.Generic;

public class LoginBonusCheckStrategy : MonoBehaviour, ILoginBonusCheckStrategy
{
	public int isLogin;
	public int firstDay;
	public int normalDay;
	public Dictionary<int, int>eventDay;

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}


	IEnumerator	DoPlay( IDictionary param )
	{
		isLogin = int.Parse( param["login_success"].ToString() );
		Debug.Log( "login_success[" + isLogin + "]" );

		// Any value other than 1 skips all bonus parsing and leaves the earlier field values in
		// place.
		if ( isLogin == 1 )
		{
			IDictionary bonusItem = (IDictionary)param["bonus_item"];

			// 初回ログインボーナス
			if ( bonusItem["first"] != null )
			{
				IDictionary firstEntry = (IDictionary)bonusItem["first"];
				firstDay = int.Parse( firstEntry["days"].ToString() );
			}
			// 通常ログインボーナス
			if ( bonusItem["normal"] != null )
			{
				IDictionary normalEntry = (IDictionary)bonusItem["normal"];
				normalDay = int.Parse( normalEntry["days"].ToString() );
			}
			// イベントログインボーナス
			if ( bonusItem["event"] != null )
			{
				// eventDay is replaced only when an event array is present; it maps campaign_id to
				// days, and a duplicate campaign_id makes Add throw.
				eventDay = new Dictionary<int,int>();
				IList eventEntryList = (IList)bonusItem["event"];
				foreach ( IDictionary eventEntry in eventEntryList )
				{
					int eventId = int.Parse( eventEntry["campaign_id"].ToString() );
					int days = int.Parse( eventEntry["days"].ToString() );
					eventDay.Add( eventId, days );
				}
			}
		}

		// ロード待ち
		while ( !MainStageOpen.IsLoadEnd )
		{
			yield return null;
		}
		
		gameObject.SendMessage( "OnLoginBonusCheckReceived" );
	}


	#region ILoginBonusCheckStrategy implementation
	public void Execute(IDictionary param)
	{
		StartCoroutine( DoPlay(param) );
	}
	#endregion


	#region IApiStrategy implementation

	public void Fail(Sugoroku.Api.ApiException apiException)
	{
	}
	#endregion
}
