/*
 * Fetches point-reward data for the current event category: the reward list, parsed one entry per
 * frame in a coroutine, and the single next reward. Awake sets the Point endpoints and Start
 * switches to the first active category. Callers start a request and poll IsRewardListFinish or
 * IsNextRewardFinish, which the response handlers set once results are stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api;
using Sugoroku.Api.Db.Master;
using MiniJSON;
using UnityEngine;

public class EventRewardApiBroker : ApiBroker
{
	private const string PATH_LIST_RANKING = "event/rewardlistranking";
	private const string PATH_LIST_POINT = "rewardlistpoint";
	private const string PATH_NEXT_REWARD = "nextreward";

	private string apiListPoint;
	private string apiNextReward;

	public EventRewardApiBroker()
	{
	}

	// ポイント報酬一覧
	public List<PointRewardEntity> PointRewardList { get; set; }
	public bool IsRewardListFinish { get; set; }

	// 次の報酬
	public PointRewardEntity NextReward { get; set; }				// 報酬データ
	public bool IsNextRewardFinish { get; set; }					// 取得完了フラグ

    public void SetEventCategory(AppEventDefine.Category cat)
    {
		// Any category besides the three listed uses the Point endpoints.
		switch (cat) {
			case AppEventDefine.Category.Point:
				this.apiListPoint = "event/point/rewardlistpoint";
				this.apiNextReward = "event/point/nextreward";
				break;
			case AppEventDefine.Category.StageUp:
				this.apiListPoint = "event/stagerank/rewardlistpoint";
				this.apiNextReward = "event/stagerank/nextreward";
				break;
			case AppEventDefine.Category.Battle:
				this.apiListPoint = "event/hunt/rewardlistpoint";
				this.apiNextReward = "event/hunt/nextreward";
				break;
			default:
				this.apiListPoint = "event/point/rewardlistpoint";
				this.apiNextReward = "event/point/nextreward";
				break;
		}
    }

	IEnumerator ListPointCoroutine(string json)
	{
		// An empty or null body skips parsing but still sets the flag, leaving PointRewardList
		// null.
		if (json != string.Empty && json != null) {
			IList result = (IList)Json.Deserialize(json);
			if (result != null) 
            {
				PointRewardList = new List<PointRewardEntity>();
				foreach (IDictionary reward in result) 
                {
					PointRewardList.Add(PointRewardEntity.Set(reward));
					// Yields after every entry, so a list of 20 rewards takes 20 frames before
					// IsRewardListFinish turns true.
					yield return null;
				}
			}
		}	
		IsRewardListFinish = true;
    }
	
	void RespondGetListPoint(string json)
	{
		// The list is nulled only when the reply arrives, not when the request is sent; the
		// flag is cleared at both.
		this.PointRewardList = null;
		this.IsRewardListFinish = false;
		StartCoroutine(ListPointCoroutine(json));
	}

	void RespondGetListRanking(string json)
	{
	}

	void RespondGetNextReward(string json)
	{
		if (json != null) 
        {
			IDictionary result = Json.Deserialize(json) as IDictionary;
			if (result != null && result.Contains("next_reward")) 
            {
				// NextReward is cleared only when next_reward is present, so a reply without that
				// key keeps the previous reward; only the first list element is used.
				IList rewards = (IList)result["next_reward"];
				this.NextReward = null;
				if(rewards != null) 
                {
					this.NextReward = PointRewardEntity.Set((IDictionary)rewards[0]);
				}
			}
		}	

		// Set on every reply, including a null body, so the flag marks an answered request, not a
		// found reward.
		IsNextRewardFinish = true;
    }

    // Use this for initialization
    void Awake()
	{
		// イベントカテゴリにポイントを設定
		SetEventCategory(AppEventDefine.Category.Point);
	}
	/// <summary>
	/// Picks the first of categories 0 to 3 that EventBaseEntity.isActive reports active, keeping
	/// the Point paths from Awake otherwise.
	/// </summary>
	void Start()
	{
		// カテゴリ毎のループ処理
		for (int i = 0; i < 4; ++i)
		{
			// イベントが開催されているかを取得
			if (EventBaseEntity.isActive((AppEventDefine.Category)i, false) == true)
			{
				// 認識するイベントのカテゴリ情報をセット
				SetEventCategory((AppEventDefine.Category)i);
				break;
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void RequestListPointGet()
	{
		this.IsRewardListFinish = false;
		StartCoroutine(GetJSON(apiListPoint, RespondGetListPoint));
	}

	public void RequestListRankingGet()
	{
		StartCoroutine(GetJSON(PATH_LIST_RANKING, RespondGetListRanking));
	}

	public void RequestNextRewardGet()
	{
		this.IsNextRewardFinish = false;
        StartCoroutine(GetJSON(apiNextReward, RespondGetNextReward));
	}

	//===============================================================================
	//	PUBLIC FUNCTIONS
	//===============================================================================
	public ApiException getException() { return this.apiException; }

}
