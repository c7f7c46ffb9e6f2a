/*
 * Fetches event ranking data from the server for one event category and exposes each result
 * through a property paired with a completion flag that callers poll. SetEventCategory picks the
 * endpoint paths; Awake sets the Point paths and Start then switches to the first active category.
 * Each Request method clears its flag and result, then starts the base class's GetJSON coroutine
 * with the matching Respond handler, which stores the result and sets the flag. The ranking list
 * is parsed in a coroutine a few entries per frame, so IsListConnectFinish turns true when the
 * reply arrives and IsListFinish only when parsing ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using Sugoroku.Api;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
using UnityEngine;


public class EventRankingApiBroker : ApiBroker
{
	private const string PATH_POINT_INIT = "event/point/init";
	private const string PATH_RANKING_LIST = "rankinglist";
	private const string PATH_MY_RANK = "myrank";
	private const string PATH_MY_STATUS = "status";

	private string apiRankingList;
	private string apiMyRank;
	private string apiMyStatus;

	public EventRankingApiBroker()
	{
	}
	
	public ApiException GetException
	{
		get { return apiException; }
	}

	// イベントランキング一覧取得データ用、API取得後にフラグブレイクすることで取得完了扱いとする
	public bool IsListFinish { get; set; }
	// 通信開始フラグ
	public bool IsListConnectFinish { get; set; }
	public List<RankingListEntity> RankingList { get; set; }       // データ格納用

	// イベントランキングMYRANK取得データ用、API取得後にフラグブレイクすることで取得完了扱いとする
	public bool IsMyRankFinish { get; set; }
	public int MyRank { get; set; }                             // データ格納用

	// イベントランキングMYSTATUS取得データ用、API取得後にフラグブレイクすることで取得完了扱いとする
	public bool IsMyInitFinish { get; set; }
	public bool IsMyStatusFinish { get; set; }
	public EventMyEntity MyStatus { get; set; }                   // MyStatus型でデータ格納用

	// イベントカテゴリのセットを行う
	public void SetEventCategory( AppEventDefine.Category cat)
	{
		// Each case sets all three request paths together, so a category switch never mixes the
		// endpoints of two events.
		switch (cat)
		{
			case AppEventDefine.Category.Point:
				this.apiRankingList = "event/point/rankinglist";
				this.apiMyRank = "event/point/myrank";
				this.apiMyStatus = "event/point/status";
				break;
			case AppEventDefine.Category.StageUp:
				this.apiRankingList = "event/stagerank/rankinglist";
				this.apiMyRank = "event/stagerank/myrank";
				this.apiMyStatus = "event/stagerank/status";
				break;
			case AppEventDefine.Category.Battle:
				this.apiRankingList = "event/hunt/rankinglist";
				this.apiMyRank = "event/hunt/myrank";
				this.apiMyStatus = "event/hunt/status";
				break;
			default:
				// ポイントを設定
				this.apiRankingList = "event/point/rankinglist";
				this.apiMyRank = "event/point/myrank";
				this.apiMyStatus = "event/point/status";
				break;
		}
	}
	

	// 取得した文字列をキー毎に分割格納する処理(コルーチンでの実装)
	IEnumerator OnReadList(string json)
	{
		IDictionary result = (IDictionary)Json.Deserialize(json);
		if (result != null)
		{
			RankingList = new List<RankingListEntity>();

			int count = 0;
			// Each top-level key is one ranking entry; empty keys are skipped and entries are
			// appended in the dictionary's key order.
			foreach (string rankingindex in result.Keys)
			{
				if(string.IsNullOrEmpty(rankingindex)) { continue; }

				IDictionary Ranking = (IDictionary)result[rankingindex];		// [rankingindex]内データ
				RankingListEntity rank = new RankingListEntity();
				rank.EventUser = EventUserEntity.Set(Ranking);

				// user_info and its leader_card_info are optional: without them the entry has no
				// UserStatus or UserCard but is still added.
				IDictionary user = (IDictionary)Ranking["user_info"];
				if (user != null) 
				{
					rank.UserStatus = UserApiBroker.GetUserStatus(user);
					IDictionary card = (IDictionary)user["leader_card_info"];
					if(card != null) 
					{
						rank.UserCard = new UserCardTableEntity();
						rank.UserCard.CardId           = Convert.ToInt32 (card["card_id"    ]);
						rank.UserCard.Exp              = Convert.ToUInt32(card["exp"        ]);
						rank.UserCard.FlagDelete       = Convert.ToSByte (card["flag_delete"]);
						rank.UserCard.isFriend         = Convert.ToBoolean(card["is_friend"]);
						rank.UserCard.UserId           = Convert.ToInt32 (card["user_id"    ]);
						rank.UserCard.UniqueCardId     = Convert.ToUInt32(card["unique_card_id"]);
						rank.UserCard.Level            = Convert.ToUInt32(card["level"          ]);
					}
				}
				RankingList.Add(rank);

				// Yields one frame after every fifth entry, e.g. 12 entries are parsed as 5, 5 and
				// 2 across three frames.
				if ((++count % 5) == 0)
					yield return null;
			}
		}

		// Also set when the reply is not a dictionary, in which case RankingList stays null as
		// RequestListGet left it.
		IsListFinish = true;
	}

	// 取得した文字列からイベントランキング一覧情報をクラスにセットする	
	void RespondListGet(string json)
	{
		IsListConnectFinish = true;
		if(string.IsNullOrEmpty(json)) {
			RankingList = null;
			IsListFinish = true;
			return;
		}
		// Started by name so that StopCoroutine("OnReadList") in RequestListGet can cancel a parse
		// still running from an earlier reply.
		StartCoroutine("OnReadList", json);
	}

	// 取得した文字列からイベントランキングMYRANK情報をクラスにセットする
	void RespondMyRankGet(string json)
	{
		// Expects the body to be a JSON string holding the rank, e.g. "12" in quotes gives MyRank
		// 12; a null result gives 0.
		string result = (string)Json.Deserialize(json);
		if(result != null) {
			MyRank = int.Parse(result);
		}
		else {
			MyRank = 0;
		}

		IsMyRankFinish = true;
	}

	// 取得した文字列からイベントランキングMYSTATUS情報をクラスにセットする
	void RespondMyStatusGet(string json)
	{
		IDictionary result = (IDictionary)Json.Deserialize(json);
		if (result != null) {
			// Shared by RequestPointInit and RequestMyStatusGet, so every reply sets both flags;
			// MyStatus stays null, as the request left it, when the body is not a dictionary.
			MyStatus = EventMyEntity.Set(result);
		}
		IsMyStatusFinish = true;
		IsMyInitFinish = true;
	}

	// イベントランキングMYRANK取得処理
	public void RequestMyRankGet()
	{
		IsMyRankFinish = false;
		MyRank         = 0;
		StartCoroutine(GetJSON(apiMyRank, RespondMyRankGet));
	}

	// イベントランキング一覧取得処理
	public void RequestListGet( IDictionary<string, string> dic = null )
	{
		IsListFinish = false;
		IsListConnectFinish = false;
		if (null != RankingList)
		{
			RankingList.Clear();
			RankingList = null;
		}

		// Stops a parse of an earlier reply so it cannot keep adding entries or set IsListFinish
		// for the new request.
		StopCoroutine("OnReadList");
		
		if (null == dic)
		{ 
			StartCoroutine(GetJSON(apiRankingList, RespondListGet));
		}
		else
		{ 
			StartCoroutine(GetJSON(apiRankingList, RespondListGet, dic));
		}
	}

	// イベントポイント初期化
	public void RequestPointInit()
	{
		IsMyInitFinish = false;
		MyStatus       = null;
		// Uses the fixed Point init path whatever category is set, and clears only IsMyInitFinish,
		// not IsMyStatusFinish.
		StartCoroutine(GetJSON(PATH_POINT_INIT, RespondMyStatusGet));
	}

	// イベントMYSTATUS取得処理
	public void RequestMyStatusGet()
	{
		IsMyStatusFinish = false;
		MyStatus         = null;
		StartCoroutine(GetJSON(apiMyStatus, RespondMyStatusGet));
	}

	// Use this for initialization
    void Awake()
	{
		// イベントカテゴリにポイントを設定
		SetEventCategory(AppEventDefine.Category.Point);
	}
	/// <summary>
	/// Runs after Awake; casts each of 0 to 3 to a category and keeps the first that
	/// EventBaseEntity.isActive reports active, otherwise the Point paths from Awake stay.
	/// </summary>
	void Start()
	{
		// カテゴリ毎のループ処理
		for (int i = 0; i < 4; i++)
		{
			// イベントが開催されているかを取得
			if (EventBaseEntity.isActive((AppEventDefine.Category)i, false) == true)
			{
				SetEventCategory((AppEventDefine.Category)i);
				break;
			}
		}
	}

	// メイン受け取り
	public void UpdateMyStatus(IDictionary dic)
	{
		// Replaces MyStatus from caller-supplied data without touching any completion flag; null
		// input keeps the current status.
		if (dic == null) { return; }

		this.MyStatus = EventMyEntity.Set(dic);
	}
}
