/*
 * Fetches the stage review list. RequestGetReview stores the strategy and starts the GET
 * coroutine. RespondGetReview then either passes the broker's recorded error to the strategy's
 * Fail, or parses the JSON into a dictionary and hands it to Execute.
 */
using UnityEngine;
using System.Collections;

namespace Sugoroku.Api.AdvList
{
	public class AdvListApiBroker : ApiBroker {
		
		private IStageReviewStrategy stageReviewStrategy;
		
		const string PATH_GET_REVIEW = "stage/review";	
		
		// Use this for initialization
		void Start () {
			
		}
		
		// Update is called once per frame
		void Update () {
		
	}
	
	/// <summary>
	/// シーン一覧のリクエスト
	/// </summary>
	public void RequestGetReview(IStageReviewStrategy stageReviewStrategy)
	{
		// Stored before the request starts, because the response callback reads it.
		this.stageReviewStrategy = stageReviewStrategy;
		StartCoroutine( GetJSON( PATH_GET_REVIEW, RespondGetReview ) );
	}
	
	/// <summary>
	/// シーン一覧の応答処理
	/// </summary>
	/// <param name="json">JSON.</param>
	public void RespondGetReview(string json)
	{

		if( apiException != null ){
			stageReviewStrategy.Fail( apiException );
			return;
		}

		Debug.Log("RespondGetReview JSON = " + json );
		System.Collections.IDictionary dic = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(json);
		
		// 解析が終わったタイミングで、実行をStagereviewStrategyに委ねる
		stageReviewStrategy.Execute(dic);
		
	}

	}
}
