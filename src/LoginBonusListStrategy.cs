/*
 * Sorts the login bonus list returned by the API into per-category reward tables and then notifies
 * the owning GameObject. Execute rebuilds all three tables from scratch, matches each entry's
 * category number against LoginBonus.BONUS_TYPE, and sends OnLoginBonusListReceived so a listener
 * can read the public dictionaries. Each table is keyed by day, which matches the shape
 * SetRewardItem takes.
 */
using UnityEngine;
using System.Collections;

using Sugoroku;
using Sugoroku.Api.Login;
using System.Collections.Generic;

public class LoginBonusListStrategy : MonoBehaviour, ILoginBonusListStrategy
{
	public Dictionary<int, LoginBonus.BONUS_INFO> newRewards;	// 初回ログインボーナス
	public Dictionary<int, LoginBonus.BONUS_INFO> normalRewards;	// 増加型ログインボーナス
	/// <summary>
	/// Outer key is the campaign id and inner key is the day.
	/// </summary>
	public Dictionary<int, Dictionary<int, LoginBonus.BONUS_INFO>> eventRewards;	// 指定日数ログインボーナス

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}


	#region ILoginBonusListStrategy implementation

	public void Execute( IList param )
	{
		Debug.Log( param.Count );

		newRewards = new Dictionary<int, LoginBonus.BONUS_INFO>();
		normalRewards = new Dictionary<int, LoginBonus.BONUS_INFO>();
		eventRewards = new Dictionary<int, Dictionary<int, LoginBonus.BONUS_INFO>>();

		// 一度全部を取得して、カテゴリごとに分ける
		foreach ( IDictionary eachItem in param )
		{
			int category = int.Parse(eachItem["category"].ToString());
			int days = int.Parse(eachItem["days"].ToString());
			LoginBonus.BONUS_INFO info;

			// カテゴリ
			info = new LoginBonus.BONUS_INFO();
			info.type = int.Parse(eachItem["type"].ToString());
			// value_1 and value_2 are optional and stay 0 when absent.
			if (eachItem["value_1"] != null)
			{
				info.value1 = int.Parse(eachItem["value_1"].ToString());
			}
			if (eachItem["value_2"] != null)
			{
				info.value2 = int.Parse(eachItem["value_2"].ToString());
			}

			// Category 0 goes to new, 1 to normal and 3 to event; 2 and unknown numbers are
			// dropped. Indexer assignment means a repeated day overwrites the earlier entry.
			if (category == (int)LoginBonus.BONUS_TYPE.NEW_COMMER)
			{
				// 新規ボーナス
				newRewards [days] = info;
			}
			else if (category == (int)LoginBonus.BONUS_TYPE.NORMAL)
			{
				// 通常ボーナス
				normalRewards [days] = info;
			}
			else if (category == (int)LoginBonus.BONUS_TYPE.TOTAL) {
				// 累積ログインボーナスは廃止
				continue;
			}
			else if (category == (int)LoginBonus.BONUS_TYPE.EVENT)
			{
				int campaignId = int.Parse(eachItem["campaign_id"].ToString());
				// イベントボーナス
				if (!eventRewards.ContainsKey(campaignId))
				{
					eventRewards.Add(campaignId, new Dictionary<int, LoginBonus.BONUS_INFO>());
				}
				eventRewards[campaignId][days] = info;
			}
		}
		
		gameObject.SendMessage( "OnLoginBonusListReceived" );
	}

	#endregion


	#region IApiStrategy implementation

	public void Fail(Sugoroku.Api.ApiException apiException)
	{
	}

	#endregion
}
